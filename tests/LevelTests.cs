/*
 * Plays whole level scenes through Play. Start or Level sets up the model and loads a map, Run
 * feeds text commands such as load, wait, click, drag, key, mouse and axis, and Until waits on a
 * condition, with a limit as its second argument. Throw and Land fix the dice values, so each
 * expected cell is a sum traced over that map's anchor table. Positions are compared after
 * rounding to three places, or two for the camera, because they come from float motion.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;
using static SharedModel.PlayerType;

/// <summary>Turns on the three maps, through Level1Controller as the level scenes join it.</summary>
public class LevelTests
{
	private static Vector3 Pos(string path) => Find(path).transform.position;

	/// <summary>
	/// Anchors are looked up by the same "anchor" plus cell index names that BoardRulesTests passes
	/// to the initializers.
	/// </summary>
	private static Vector3 AnchorPos(int index) => Pos("anchor" + index);

	[Fact]
	public void LevelStartCountsDownPlacesChipsAndDropsDice()
	{
		Start();
		// Seats are set after Start but before the load, so the level starts with a human red and
		// a computer in the third seat; the two empty seats leave two chips.
		SharedModel.me.playersType = new[] { MAN, NO_PLAYER, PC, NO_PLAYER };
		Run("load Level1", "wait 0.1");
		AudioSource sound = Find("SoundPlayer").GetComponent<AudioSource>();
		foreach (string counter in new[] { "start_game_3", "start_game_2", "start_game_1", "start_game" })
		{
			// The sound is stopped first, so isPlaying turning true again marks this counter's own
			// start_counter play rather than the previous one still running.
			sound.Stop();
			Until(() => sound.isPlaying, 2);
			Assert.Equal("start_counter", sound.clip.name);
			Assert.Equal(0.5f, Pos(counter).y, 3);
		}
		// Red's prompt comes only after the countdown, and by then start_game is hidden again, as
		// checked at the end.
		Until(() => Shown("msg_move_red"), 3);

		Assert.Equal(2, Chips.Length);
		// Both chips share cell 0, 0.4 to its left: red 0.25 ahead in z and green 0.25 behind, so
		// chips on one cell do not overlap.
		Vector3 red = Chips[0].transform.position - AnchorPos(0), green = Chips[1].transform.position - AnchorPos(0);
		Assert.Equal(new[] { -0.4f, 0.25f, -0.4f, -0.25f }, new[] { red.x, red.z, green.x, green.z }.Select(v => (float)System.Math.Round(v, 3)));
		// A red channel of 0 shows that green's chip got its own colour; Renderer.Copy gives every
		// copy its own material.
		Assert.Equal(0f, Chips[1].transform.Find("playerChip").GetComponent<Renderer>().material.color.r);
		Assert.NotNull(Find("dice0").GetComponent<DiceController>());
		Assert.NotNull(Find("dice1").GetComponent<DiceController>());
		Assert.False(Shown("start_game"));
	}

	[Fact]
	public void ComputerThrowsAndChipWalksTheSumWithAStepSoundEach()
	{
		Level(2, PC);
		GameObject chip = Chips.Single();
		Throw(2, 3);
		AudioSource sound = Find("SoundPlayer").GetComponent<AudioSource>();
		// Each chip_move play is counted and then stopped, so the next step shows as a new
		// isPlaying. A throw of 2 plus 3 gives five steps, from cell 0 to cell 5.
		int steps = 0;
		Until(() =>
		{
			if (sound.isPlaying && sound.clip.name == "chip_move")
			{
				steps++;
				sound.Stop();
			}
			return Shown("msg_move_red");
		}, 10);
		Assert.Equal(5, steps);
		Assert.Equal(5, CellOf(chip));
		Assert.Contains("DD:2 3", Output.ToString());
		// Both dice must be at rest: Physics.Step zeroes a body's velocity when its lowest point
		// reaches y = 0.
		Assert.Equal(0f, Find("dice0").rigidbody.velocity.sqrMagnitude + Find("dice1").rigidbody.velocity.sqrMagnitude);
	}

	[Fact]
	public void HumanCarriesTheDiceWithTheMouseAndThrowsThemOnRelease()
	{
		// Red is human and yellow a computer, so once red has moved the prompt passes to yellow.
		Level(2, MAN, PC);
		GameObject chip = Chips[0], dice0 = Find("dice0");
		Run("drag dice0 3 4 0.2");
		// 0.25 is the resting centre height that Physics.Step gives a body with a scale height of
		// 0.5; the drag tracker waits out of the way at 40.
		Assert.Equal(0.25f, dice0.transform.position.y);
		Assert.Equal(40f, Pos("DiceDragTracker").y);

		Until(() => SharedModel.me.cameraControlEnable, 5);
		// With camera control back on, the camera sits 4 above the human's chip and 1 behind it in
		// z.
		Vector3 camera = Camera.main.transform.position - chip.transform.position;
		Assert.Equal(new[] { 0f, 4f, -1f }, new[] { camera.x, camera.y, camera.z }.Select(v => (float)System.Math.Round(v, 2)));
		Assert.True(Shown("msg_drop_dices"));
		Assert.True(Flat(dice0.transform.position - chip.transform.position) < 2.5f);

		// The button is set before OnMouseDown so that Input.GetMouseButton(0) reads it as held;
		// GetMouseButton reports only button 0.
		EngineHost.MouseButton = true;
		dice0.SendMessage("OnMouseDown");
		Vector3 before = Vector3.zero;
		// Each step moves the mouse 20 pixels right and up. before records dice0 after the first
		// step, so the check below measures the movement over the other nine.
		for (int i = 0; i < 10; i++)
		{
			EngineHost.MousePosition += new Vector3(20, 20, 0);
			EngineHost.Step();
			before = i == 0 ? dice0.transform.position : before;
		}
		// While the dice are carried, the tracker drops to 0.5, the shake sound plays, and dice1
		// keeps 1 unit to the right of dice0.
		Assert.Equal(0.5f, Pos("DiceDragTracker").y);
		Assert.Equal("dice_shake", Playing("SoundPlayer"));
		Assert.True(dice0.transform.position.x > before.x + 0.5f && dice0.transform.position.z > before.z + 0.5f);
		Assert.Equal(1f, Pos("dice1").x - dice0.transform.position.x, 3);
		// Carried long enough, the dice touch the board: that drop sound must not loop on from the shake.
		Until(() => { EngineHost.MousePosition += new Vector3(1, 1, 0); return Playing("SoundPlayer") == "dice_drop"; }, 3);
		Assert.False(Find("SoundPlayer").GetComponent<AudioSource>().loop);

		// The button is released first, then OnMouseUp throws. Land(4, 1) makes the throw 5, so
		// red ends on cell 5 and the tracker goes back to 40.
		EngineHost.MouseButton = false;
		dice0.SendMessage("OnMouseUp");
		Land(4, 1);
		Until(() => Shown("msg_move_yellow"), 10);
		Assert.Equal(5, CellOf(chip));
		Assert.Equal(40f, Pos("DiceDragTracker").y);
	}

	[Fact]
	public void CellActionsChainAndHandTheTurnOnSkippingEmptyAndStoppedSeats()
	{
		// Seat two is empty, so the second chip belongs to green in seat three, and the turn goes
		// from red straight to green.
		Level(1, PC, NO_PLAYER, PC);
		GameObject red = Chips[0], green = Chips[1];
		// 2 plus 2 lands red on cell 4, whose up jump carries it to 11 with the bonus_up banner;
		// red's cell is read once bonus_dop has also shown.
		Throw(2, 2);
		Until(() => Shown("bonus_up"), 5);
		Until(() => Shown("bonus_dop"), 10);
		Assert.Equal(11, CellOf(red));

		// 1 plus 2 from cell 11 reaches 14, a stop cell by its banner, and the turn then passes to
		// green.
		Throw(1, 2);
		Until(() => Shown("bonus_stop"), 10);
		Assert.Equal(14, CellOf(red));
		Until(() => Shown("msg_move_green"), 10);

		// Red is stopped, so after green's own 1 plus 2 to cell 3 the prompt comes back to green.
		// Green is alone on cell 3 yet keeps its offset of -0.4 and -0.25, so the offset follows
		// the seat.
		Throw(1, 2);
		Until(() => CellOf(green) == 3 && Shown("msg_move_green"), 15);
		Assert.Equal(14, CellOf(red));
		Vector3 offset = green.transform.position - AnchorPos(3);
		Assert.Equal(new[] { -0.4f, -0.25f }, new[] { offset.x, offset.z }.Select(v => (float)System.Math.Round(v, 3)));
	}

	/// <summary>
	/// Map 1: 4 plus 4 lands on 8, whose left jump ends on 9. Map 3: 1 plus 2 lands on 3, whose
	/// right jump goes to 5 as in BoardRulesTests. Map 3: 6 plus 6 reaches the fail cell 12 and
	/// ends on 0.
	/// </summary>
	[Theory]
	[InlineData(1, 4, 4, "bonus_left", 9)]
	[InlineData(3, 1, 2, "bonus_right", 5)]
	[InlineData(3, 6, 6, "bonus_start", 0)]
	public void JumpAndFailCellsMoveTheChipWithTheirBanner(int map, int dice0, int dice1, string banner, int cell)
	{
		Level(map, PC);
		Throw(dice0, dice1);
		Until(() => Shown(banner), 10);
		Until(() => Shown("msg_move_red"), 10);
		Assert.Equal(cell, CellOf(Chips.Single()));
	}

	[Fact]
	public void ThrowPastTheFinishStopsOnItAndWins()
	{
		Level(1, PC);
		// Dice0 above height 1 means a throw is in the air, and Land(6, 6) makes it 12. The inner
		// Until waits for the dice to come down so one throw is not counted twice. Ten throws,
		// with the map's jumps in between, reach the finish, and the chip must stop on 93 rather
		// than pass it.
		int throws = 0;
		while (!Shown("bonus_win_red"))
		{
			Until(() => Pos("dice0").y > 1 || Shown("bonus_win_red"), 30);
			if (Pos("dice0").y > 1)
			{
				Land(6, 6);
				throws++;
				Until(() => Pos("dice0").y < 1, 5);
			}
		}
		Assert.Equal(10, throws);
		Assert.Equal(93, CellOf(Chips.Single()));
	}

	[Theory]
	[InlineData(1, "music_country")]
	[InlineData(2, "music_world")]
	[InlineData(3, "music_space")]
	public void ComputerAgainstComputerGameReachesTheWin(int map, string music)
	{
		Level(map, PC, PC);
		// Each map starts its own music; a win replaces it with a music_win that does not loop.
		Assert.Equal(music, Playing("MusicPlayer"));
		Until(() => Shown("bonus_win_red") || Shown("bonus_win_yellow"), 1200);
		// FINISH_CELL is indexed from 0, hence map - 1, and exactly one chip may stand on it.
		GameObject winner = Chips.Single(c => CellOf(c) == Scenes.FINISH_CELL[map - 1]);
		Assert.True(Shown(winner == Chips[0] ? "bonus_win_red" : "bonus_win_yellow"));
		Assert.Equal("music_win", Playing("MusicPlayer"));
		Assert.False(Find("MusicPlayer").GetComponent<AudioSource>().loop);
		Assert.Equal("sound_win", Playing("SoundPlayer"));
		Assert.All(Find("FireworksSet").transform.Cast<Transform>(), f => Assert.True(f.GetComponent<ParticleEmitter>().emit));

		// After 1.6 more seconds the camera is over the winner, 4 up and 1 back as over a chip in
		// play; Space then goes back to the menu scene.
		Run("wait 1.6");
		Vector3 camera = Camera.main.transform.position - winner.transform.position;
		Assert.Equal(new[] { 0f, 4f, -1f }, new[] { camera.x, camera.y, camera.z }.Select(v => (float)System.Math.Round(v, 2)));
		Run("key Space", "wait 0.1");
		Assert.Equal("SceneMM", EngineHost.LoadedLevel);
	}

	[Fact]
	public void SoundMusicAndExitButtonsInALevel()
	{
		Start();
		// Sound is turned off in the model before the load, so the level starts with the off
		// texture; 7 seconds covers the countdown.
		SharedModel.me.isSoundPlaying = false;
		SharedModel.me.playersType = new[] { PC, PC, NO_PLAYER, NO_PLAYER };
		Run("load Level3", "wait 7");
		Assert.Equal("btn_sound_off", Texture("btn_sound"));
		Assert.Equal("btn_music", Texture("btn_music"));

		Run("click btn_sound");
		Assert.True(SharedModel.me.isSoundPlaying);
		Run("click btn_music");
		Assert.False(SharedModel.me.isMusicPlaying);
		Assert.Null(Playing("MusicPlayer"));
		Assert.Equal("btn_music_off", Texture("btn_music"));
		Run("click btn_music");
		Assert.Equal("music_space", Playing("MusicPlayer"));

		Run("click btn_exit");
		// exitedAt marks the length of the output at the click, so only text written after leaving
		// is searched for Velocity.
		int exitedAt = Output.ToString().Length;
		Run("wait 5");
		Assert.Equal("SceneMM", EngineHost.LoadedLevel);
		Assert.DoesNotContain("Velocity", Output.ToString().Substring(exitedAt));
	}

	[Fact]
	public void CameraZoomsAndPansOnlyWhileControlIsOn()
	{
		Level(1, MAN);
		// Before camera control is on, Horizontal input leaves the camera at its starting height
		// of 10 and x of 0.
		Run("axis Horizontal 1", "wait 0.5", "axis Horizontal 0");
		Assert.Equal(10f, Camera.main.transform.position.y);
		Assert.Equal(0f, Camera.main.transform.position.x);

		Until(() => SharedModel.me.cameraControlEnable, 5);
		Transform camera = Camera.main.transform;
		Assert.True(camera.position.x < -6.9f);
		// Scrolling -0.1 for one second raises the camera to 10.8; scrolling +0.1 below lowers it
		// to 3.
		Run("axis Mouse ScrollWheel -0.1", "wait 1", "axis Mouse ScrollWheel 0", "wait 1");
		Assert.Equal(10.8f, camera.position.y, 2);
		Assert.True(camera.position.x > -3.37f);

		Run("axis Mouse ScrollWheel 0.1", "wait 1", "axis Mouse ScrollWheel 0", "wait 1");
		Assert.Equal(3f, camera.position.y, 2);

		float x = camera.position.x;
		// x 5 is near the left edge of the 1024-wide screen, so the camera pans left; back at the
		// centre, 512 by 384, the panning stops.
		Run("mouse 5 384", "wait 0.2", "mouse 512 384", "wait 1");
		Assert.True(camera.position.x < x - 2);
		x = camera.position.x;
		Run("axis Horizontal 1", "wait 0.2", "axis Horizontal 0", "wait 1");
		Assert.True(camera.position.x > x + 2);
		x = camera.position.x;
		// Dragging the board to the left moves the camera to the right.
		Run("drag anchor0 -5 0 0.3", "wait 1");
		Assert.True(camera.position.x > x + 1);
	}

	[Fact]
	public void ChipWearsItsColourSparklesAndShadowWhileMovingAndPointsAtItsCell()
	{
		Level(2, PC);
		GameObject chip = Chips.Single();
		Transform pointer = chip.transform.Find("ArrowPointer");
		ParticleAnimator sparkles = chip.transform.Find("PSSparkles/SparkleParticles").GetComponent<ParticleAnimator>();
		Color red = SharedModel.playerChipColors[0];
		Assert.Equal(red, pointer.GetComponent<Renderer>().material.color);
		// The animator starts with five default colours, and the chip colour fills every slot
		// except the middle one.
		Assert.Equal(new[] { red, red, default(Color), red, red }, sparkles.colorAnimation);

		Throw(2, 3);
		Transform diceShadow = EngineHost.Live().First(o => o.name == "prfbDiceShadow(Clone)").transform;
		// The expected shadow scale is 0.8 × (1 − h/12), so a value below 0.8 × (1 − 3.5/12) means
		// the dice are higher than 3.5. After landing at 0.25 it is 0.8 × (1 − 0.25/12) ≈ 0.783,
		// as checked at the end.
		Assert.True(diceShadow.localScale.x < 0.8f * (1 - 3.5f / 12));
		Until(() => chip.transform.position.y > 0.2f, 5);
		Transform shadow = chip.transform.Find("playerChipShadow");
		// While the chip is lifted, the sparkles emit, the pointer hides, and its shadow stays on
		// the board at 0.015, straight below the chip.
		Assert.True(sparkles.GetComponent<ParticleEmitter>().emit);
		Assert.False(pointer.GetComponent<Renderer>().enabled);
		Assert.Equal(0.015f, shadow.position.y, 3);
		Assert.Equal(0f, Flat(shadow.position - chip.transform.position), 3);

		Until(() => Shown("msg_move_red"), 10);
		Assert.False(sparkles.GetComponent<ParticleEmitter>().emit);
		Assert.True(pointer.GetComponent<Renderer>().enabled);
		// The pointer's -right axis must face cell 5, where the chip stands after 2 plus 3.
		Vector3 toCell = (AnchorPos(5) - chip.transform.position).normalized;
		Assert.Equal(1f, Vector3.Dot(-pointer.right, toCell), 3);
		Assert.Equal(0.8f * (1 - 0.25f / 12), diceShadow.localScale.x, 3);
	}
}
