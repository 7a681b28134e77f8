// The host's part of the game (see README.md): it builds the scenes and prefabs that the game's
// scripts look objects up in, by the names they use, with blank named placeholder textures and
// clips, as the engine's editor would have placed them.
using UnityEngine;

/// <summary>
/// Builds each scene's objects under the exact names, tags and child paths that the game's scripts
/// and the tests look up, so renaming any of them breaks a lookup.
/// </summary>
public static class Scenes
{
	/// <summary>The finish cell of each map; every map has anchors 0 to it along one path.</summary>
	public static readonly int[] FINISH_CELL = { 93, 120, 93 };

	public static void Register()
	{
		EngineHost.RegisterScene("Intro", () => MainCamera().AddComponent<IntroCameraController>());
		EngineHost.RegisterScene("Test", () => MainCamera().AddComponent<TestController>());
		EngineHost.RegisterScene("SceneMM", BuildMenu);
		for (int level = 1; level <= 3; level++)
		{
			// Copied on each pass because the lambda runs later. Capturing the loop variable
			// instead would build every level with its final value, 4.
			int levelNumber = level;
			EngineHost.RegisterScene("Level" + level, () => BuildLevel(levelNumber));
		}
		EngineHost.RegisterPrefab("prefabs/prfbPlayerChip", BuildChip);
		EngineHost.RegisterPrefab("prefabs/prfbDice", BuildDice);
		EngineHost.RegisterPrefab("prefabs/prfbDiceShadow", BuildDiceShadow);
	}

	private static GameObject Make(string name, GameObject parent = null)
	{
		GameObject o = new GameObject(name);
		o.transform.parent = parent == null ? null : parent.transform;
		return o;
	}

	/// <summary>
	/// A 1x1 blank texture that carries only a name. The tests tell button states apart by these
	/// names, such as btn_sound_off.
	/// </summary>
	private static Texture2D Tex(string name) => new Texture2D(1, 1) { name = name };

	private static AudioClip Clip(string name) => new AudioClip { name = name };

	private static GameObject MainCamera()
	{
		GameObject o = Make("Main Camera");
		o.tag = "MainCamera";
		o.AddComponent<Camera>();
		return o;
	}

	/// <summary>A GUI texture at a point of the screen (0 to 1 on each side).</summary>
	private static GameObject Gui(string name, float x, float y, GameObject parent = null)
	{
		GameObject o = Make(name, parent);
		o.transform.position = new Vector3(x, y, 0);
		o.AddComponent<GUITexture>().texture = Tex(name);
		return o;
	}

	private static T Button<T>(string name, string action, float x, float y, GameObject parent = null) where T : MMButton
	{
		GameObject o = Gui(name, x, y, parent);
		o.AddComponent<AudioSource>();
		T button = o.AddComponent<T>();
		button.textureUp = o.guiTexture.texture;
		button.textureOver = Tex(name + "_over");
		button.sndClick = Clip("snd_click");
		button.sndOver = Clip("snd_over");
		button.clickAction = action;
		return button;
	}

	private static void Toggle(string name, string action, float x, float y, GameObject parent)
	{
		GameObject o = Gui(name, x, y, parent);
		o.AddComponent<AudioSource>();
		MMToggleButton toggle = o.AddComponent<MMToggleButton>();
		toggle.textureUp = o.guiTexture.texture;
		toggle.textureToggled = Tex(name + "_on");
		toggle.sndClick = Clip("snd_click");
		toggle.sndOver = Clip("snd_over");
		toggle.clickAction = action;
	}

	private static void BuildMenu()
	{
		MainCamera().AddComponent<MMCameraController>();
		Gui("blurred_bg", 0.5f, 0.5f);
		string[] buttons = { "btn_play", "btn_about", "btn_settings", "btn_history", "btn_rules", "btn_start", "btn_exit", "btn_site" };
		string[] actions = { "play", "about", "settings", "history", "rules", "start_game", "exit", "site" };
		for (int i = 0; i < buttons.Length; i++)
		{
			// buttons and actions pair by index. Rows step down 0.1 from 0.9, so the eighth,
			// btn_site, sits at 0.2.
			Button<MMButton>(buttons[i], actions[i], 0.15f, 0.9f - i * 0.1f);
		}
		Button<MMButton>("btn_po_strane", "po_strane", 0.25f, 0.5f);
		Button<MMButton>("btn_vokrug", "vokrug_sveta", 0.5f, 0.5f);
		Button<MMButton>("btn_vkosmose", "v_kosmose", 0.75f, 0.5f);

		foreach (string name in new[] { "about_popup", "history_popup", "rules_popup" })
		{
			GameObject popup = Gui(name, 0.5f, 0.5f);
			popup.AddComponent<MMPopup>().customStyle = new GUIStyle();
			// Every popup gets its own child named btn_ok, so these are told apart only by path,
			// such as about_popup/btn_ok.
			Button<MMPopupCloseButton>("btn_ok", "close", 0.5f, 0.2f, popup);
		}

		GameObject settings = Gui("settings_popup", 0.5f, 0.5f);
		settings.AddComponent<MMSettingsPopup>();
		Button<MMPopupCloseButton>("btn_ok", "close", 0.5f, 0.2f, settings);
		Toggle("btn_sound", "sound", 0.5f, 0.6f, settings);
		Toggle("btn_music", "music", 0.5f, 0.5f, settings);
		Toggle("btn_fullscreen", "fullscreen", 0.5f, 0.4f, settings);

		GameObject players = Gui("players_popup", 0.5f, 0.5f);
		players.AddComponent<MMPlayersPopup>();
		Button<MMPopupCloseButton>("btn_ok", "close_players", 0.5f, 0.2f, players);
		// Seat rows run from 0.7 down to 0.4, with man, pc and noplayer columns at x 0.4, 0.5 and
		// 0.6. The digit in each name and action is the seat index.
		for (int seat = 0; seat < 4; seat++)
		{
			Toggle("btn_man" + seat, "man" + seat, 0.4f, 0.7f - seat * 0.1f, players);
			Toggle("btn_pc" + seat, "pc" + seat, 0.5f, 0.7f - seat * 0.1f, players);
			Toggle("btn_noplayer" + seat, "noplayer" + seat, 0.6f, 0.7f - seat * 0.1f, players);
		}
	}

	private static void BuildLevel(int levelNumber)
	{
		GameObject camera = MainCamera();
		camera.transform.position = new Vector3(0, 10, 0);
		// Tilted 90 degrees about x, the camera looks straight down on the board from height 10.
		camera.transform.rotation = Quaternion.Euler(90, 0, 0);
		camera.AddComponent<GCameraController>();

		// All three maps share Level1Controller; levelNumber tells it which map it runs.
		Make("LevelController").AddComponent<Level1Controller>().levelNumber = levelNumber;

		GameObject musicPlayer = Make("MusicPlayer");
		musicPlayer.AddComponent<AudioSource>();
		MusicPlayerController music = musicPlayer.AddComponent<MusicPlayerController>();
		music.musicWin = Clip("music_win");
		music.musicTravelCountry = Clip("music_country");
		music.musicTravelWorld = Clip("music_world");
		music.musicTravelSpace = Clip("music_space");

		GameObject soundPlayer = Make("SoundPlayer");
		soundPlayer.AddComponent<AudioSource>();
		SoundPlayerController sound = soundPlayer.AddComponent<SoundPlayerController>();
		sound.diceShake = Clip("dice_shake");
		sound.diceDrop = Clip("dice_drop");
		sound.chipMove = Clip("chip_move");
		sound.soundFail = Clip("sound_fail");
		sound.soundStop = Clip("sound_stop");
		sound.soundMove = Clip("sound_move");
		sound.soundWin = Clip("sound_win");
		sound.soundStartCounter = Clip("start_counter");
		sound.bonus0 = Clip("bonus0");
		sound.bonus1 = Clip("bonus1");
		sound.bonus2 = Clip("bonus2");
		sound.bonus3 = Clip("bonus3");
		sound.bonus4 = Clip("bonus4");

		GameObject fireworks = Make("FireworksSet");
		for (int i = 0; i < 3; i++)
		{
			Make("fireworks" + i, fireworks).AddComponent<ParticleEmitter>();
		}

		GameObject tracker = Make("DiceDragTracker");
		tracker.AddComponent<Collider>();
		// It rests at height 40 while no dice is carried. The tests see it at 0.5 only during a
		// carry.
		tracker.transform.position = new Vector3(0, 40, 0);

		int finish = FINISH_CELL[levelNumber - 1];
		for (int i = 0; i <= finish; i++)
		{
			Anchor(i, PathPoint(i, finish));
		}
		if (levelNumber == 2)
		{
			// Only Level 2 has the off-path anchor 666, right of the last path column at x 6.6.
			Anchor(666, new Vector3(7.5f, 0, 0));
		}

		foreach (string name in new[] { "start_game", "start_game_1", "start_game_2", "start_game_3" })
		{
			// These banners are placed outside the 0 to 1 screen, so they start unseen until moved
			// in.
			Gui(name, 0.5f, -0.1f);
		}
		foreach (string colour in new[] { "red", "yellow", "green", "blue" })
		{
			Gui("msg_move_" + colour, 0.5f, 1.5f);
			Gui("bonus_win_" + colour, 0.5f, 0.5f);
		}
		foreach (string name in new[] { "bonus_dop", "bonus_up", "bonus_left", "bonus_right", "bonus_down", "bonus_start", "bonus_stop" })
		{
			Gui(name, 1.5f, 0.5f);
		}
		Gui("msg_drop_dices", 1.5f, 0.8f);

		LevelButton("btn_sound", "sound", true, 0.95f);
		LevelButton("btn_music", "music", true, 0.88f);
		LevelButton("btn_exit", "exit", false, 0.81f);
	}

	private static void Anchor(int index, Vector3 position)
	{
		GameObject anchor = Make(SharedModel.MAP_ANCHOR_NAME + index);
		// The index comes straight after the prefix so the map initializers can parse it back. The
		// bare prefix is the tag, for lookup by tag.
		anchor.tag = SharedModel.MAP_ANCHOR_NAME;
		anchor.transform.position = position;
		anchor.AddComponent<Renderer>();
		anchor.AddComponent<AnchorController>();
	}

	/// <summary>A winding path: rows of twelve cells, 1.2 apart, each row running back.</summary>
	private static Vector3 PathPoint(int index, int finish)
	{
		// Example for finish 93: rows = 8. Index 13 lies in row 1, which runs back, so column 10,
		// x 5.4, z (1 - 3.5) = -2.5. The path is centred, with x spanning -6.6 to 6.6.
		const int PER_ROW = 12;
		int row = index / PER_ROW;
		int column = row % 2 == 0 ? index % PER_ROW : PER_ROW - 1 - index % PER_ROW;
		int rows = finish / PER_ROW + 1;
		return new Vector3(-6.6f + column * 1.2f, 0, (row - (rows - 1) / 2f) * 1.0f);
	}

	private static void LevelButton(string name, string action, bool isToggledButton, float x)
	{
		GameObject o = Gui(name, x, 0.95f);
		o.AddComponent<AudioSource>();
		GButton button = o.AddComponent<GButton>();
		button.textureUp = o.guiTexture.texture;
		button.textureOver = Tex(name + "_over");
		button.textureUpToggle = Tex(name + "_off");
		button.textureOverToggle = Tex(name + "_off_over");
		button.isToggledButton = isToggledButton;
		button.sndClick = Clip("snd_click");
		button.clickAction = action;
	}

	private static GameObject BuildChip()
	{
		GameObject chip = Make("prfbPlayerChip");
		chip.AddComponent<PlayerChipController>();
		Make("playerChip", chip).AddComponent<Renderer>();
		GameObject shadow = Make("playerChipShadow", chip);
		shadow.transform.localPosition = new Vector3(0, 0.015f, 0);
		shadow.AddComponent<Renderer>();
		GameObject pointer = Make("ArrowPointer", chip);
		pointer.transform.localPosition = new Vector3(0, 0.5f, 0);
		pointer.AddComponent<Renderer>();
		GameObject sparkles = Make("PSSparkles", chip);
		foreach (string name in new[] { "SparkleParticles", "SparkleParticlesSecondary" })
		{
			GameObject particles = Make(name, sparkles);
			particles.AddComponent<ParticleEmitter>();
			particles.AddComponent<ParticleAnimator>();
		}
		return chip;
	}

	private static GameObject BuildDice()
	{
		GameObject dice = Make("prfbDice");
		dice.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		dice.AddComponent<Renderer>();
		dice.AddComponent<Rigidbody>();
		dice.AddComponent<Collider>();
		dice.AddComponent<DiceController>();
		return dice;
	}

	private static GameObject BuildDiceShadow()
	{
		GameObject shadow = Make("prfbDiceShadow");
		shadow.transform.localScale = new Vector3(0.8f, 0, 0.8f);
		shadow.AddComponent<Renderer>();
		return shadow;
	}
}
