/*
 * Data component holding a cell action plus two indexes that default to -1.
 */
using UnityEngine;

public class AnchorController : MonoBehaviour {
	public SharedModel.CellActions cellAction;
	public int jumpIndex = -1;
	public int index = -1;

}
