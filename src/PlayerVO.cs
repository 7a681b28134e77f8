/*
 * Plain data holder for one player's board cell, chip object, pending cell action, player type and
 * colour index.
 */
using UnityEngine;

public class PlayerVO
{
	public int cellPosition;
	public GameObject chip;
	public SharedModel.CellActions actionAfterMove;
	public SharedModel.PlayerType playerType;
	public int colorIndex;
}
