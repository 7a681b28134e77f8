/*
 * Checks the three maps' anchor tables and the seat-name strings without loading a scene. Each
 * table test resets the host, builds bare objects named "anchor" plus an index, puts an
 * AnchorController on each and hands the objects to one of SharedModel's initialize methods. It
 * then reads back each anchor's index, cell action and jump index, so each row of expected values
 * samples its map's table rather than listing all of it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static SharedModel.CellActions;

/// <summary>The rules that need no scene: the three maps' anchor tables and the seat names.</summary>
public class BoardRulesTests
{
	/// <summary>
	/// Reset runs before any object is made, because each GameObject registers itself with
	/// EngineHost in its constructor. Controllers come back in the order of the indices, which the
	/// a[n] positions in the tests rely on.
	/// </summary>
	private static AnchorController[] Anchors(Action<GameObject[]> initialize, params int[] indices)
	{
		EngineHost.Reset();
		GameObject[] anchors = indices.Select(i => new GameObject("anchor" + i)).ToArray();
		AnchorController[] controllers = anchors.Select(a => a.AddComponent<AnchorController>()).ToArray();
		initialize(anchors);
		return controllers;
	}

	/// <summary>
	/// Checks all three fields at once; the expected tables use -1 for a cell with no jump target.
	/// </summary>
	private static void AssertCell(AnchorController anchor, int index, SharedModel.CellActions action, int jumpIndex)
	{
		Assert.Equal(index, anchor.index);
		Assert.Equal(action, anchor.cellAction);
		Assert.Equal(jumpIndex, anchor.jumpIndex);
	}

	[Fact]
	public void TravelMapReadsIndexFromNameAndSetsActionsAndJumps()
	{
		// Cell 4 jumps up to 11 and cell 77 down to 57; LevelTests sees the 4 to 11 jump in play,
		// after a throw of 2 and 2.
		AnchorController[] a = Anchors(SharedModel.initializeTravelMapAnchors, 3, 4, 25, 42, 77, 93);
		AssertCell(a[0], 3, ActionEmpty, -1);
		AssertCell(a[1], 4, ActionUp1, 11);
		AssertCell(a[2], 25, ActionFail, 0);
		AssertCell(a[3], 42, ActionStop, -1);
		AssertCell(a[4], 77, ActionDown2, 57);
		AssertCell(a[5], 93, ActionGameEnd, -1);
	}

	[Fact]
	public void WorldMapJumpsFromCell21ToTheFailCell666()
	{
		// 666 is used here as an ordinary anchor index: cell 21 names it as its jump target, and
		// it is a fail cell itself.
		AnchorController[] a = Anchors(SharedModel.initializeWorldMapAnchors, 21, 666, 68, 120);
		AssertCell(a[0], 21, ActionUp1, 666);
		AssertCell(a[1], 666, ActionFail, 0);
		AssertCell(a[2], 68, ActionLeft2, 55);
		AssertCell(a[3], 120, ActionGameEnd, -1);
	}

	[Fact]
	public void SpaceMapCell12FailsWithNoJumpIndex()
	{
		// Unlike the fail cells 25 and 666 on the other maps, which carry 0, the fail cell 12
		// carries -1.
		AnchorController[] a = Anchors(SharedModel.initializeSpaceMapAnchors, 3, 12, 91, 93);
		AssertCell(a[0], 3, ActionRight2, 5);
		AssertCell(a[1], 12, ActionFail, -1);
		AssertCell(a[2], 91, ActionLeft1, 93);
		AssertCell(a[3], 93, ActionGameEnd, -1);
	}

	[Fact]
	public void AnchorNameWithAnotherSuffixIsRejected()
	{
		EngineHost.Reset();
		// With " (1)" after the number, the name must not be read as index 4; the initializer is
		// expected to throw FormatException instead.
		GameObject copy = new GameObject("anchor4 (1)");
		copy.AddComponent<AnchorController>();
		Assert.Throws<FormatException>(() => SharedModel.initializeTravelMapAnchors(new[] { copy }));
	}

	[Fact]
	public void PlayerTypeNamesMatchThePopupActions()
	{
		EngineHost.Reset();
		Assert.Equal("man", SharedModel.me.playerType2String(SharedModel.PlayerType.MAN));
		Assert.Equal("pc", SharedModel.me.playerType2String(SharedModel.PlayerType.PC));
		Assert.Equal("noplayer", SharedModel.me.playerType2String(SharedModel.PlayerType.NO_PLAYER));
		// Any value outside the three named seats, here 7 cast to PlayerType, falls back to
		// "noplayer".
		Assert.Equal("noplayer", SharedModel.me.playerType2String((SharedModel.PlayerType)7));
	}
}
