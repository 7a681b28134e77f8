/*
 * Logs the pointer-aiming Atan2 angle for two opposite vectors: about 36.87 and -143.13 degrees.
 */
using UnityEngine;

public class TestController : MonoBehaviour {

	
	void Start () {
		Vector3 v0 = new Vector3(0.4f, 0, 0.3f);
		Vector3 v1 = new Vector3(-0.4f, 0, -0.3f);
		
		float angle0 = Mathf.Atan2(v0.z, v0.x) * Mathf.Rad2Deg;
		float angle1 = Mathf.Atan2(v1.z, v1.x) * Mathf.Rad2Deg;
		
		Debug.Log("angle0: " + angle0);
		Debug.Log("angle1: " + angle1);
		
	}
}
