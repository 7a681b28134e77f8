/*
 * Shows the intro for three seconds, then loads scene SceneMM.
 */
using UnityEngine;
using System.Collections;

public class IntroCameraController : MonoBehaviour {

	void Start () {
		StartCoroutine(startLoadMenu());
	}
	
	private IEnumerator startLoadMenu() {
		yield return new WaitForSeconds(3);
		
		Application.LoadLevel("SceneMM");
	}
	
}
