/*
 * Plays the intro and the main menu through Play's commands, such as clicks, hovers, key presses
 * and waits. After each, it checks which objects are shown, which texture each button wears, what
 * the GUI labels say and which level the host reports as loaded. Menu brings a test to the main
 * menu, which the intro switches to between 2.9 and 3.1 seconds.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;
using static SharedModel.PlayerType;

/// <summary>The intro, the main menu and its popups, from the host's start.</summary>
public class MenuTests
{
	private static void Menu()
	{
		Start();
		Run("wait 3.1");
	}

	[Fact]
	public void IntroLoadsTheMenuAfterThreeSeconds()
	{
		Start();
		Run("wait 2.9");
		Assert.Equal("Intro", EngineHost.LoadedLevel);
		Run("wait 0.2");
		Assert.Equal("SceneMM", EngineHost.LoadedLevel);
	}

	/// <summary>
	/// Each popup draws one GUI label; left is the x of that label's Rect, and the text is matched
	/// only by its start.
	/// </summary>
	[Theory]
	[InlineData("btn_about", "about_popup", "The computer game", 240f)]
	[InlineData("btn_history", "history_popup", "Soviet board games", 240f)]
	[InlineData("btn_rules", "rules_popup", "The rules of the game", 110f)]
	public void MenuButtonShowsItsPopupAndOkHidesIt(string button, string popup, string text, float left)
	{
		Menu();
		Run("click " + button);
		Assert.True(Shown("blurred_bg") && Shown(popup) && Shown(popup + "/btn_ok"));
		var label = Assert.Single(EngineHost.Labels);
		Assert.StartsWith(text, label.Value);
		Assert.Equal(left, label.Key.x);

		Run("click " + popup + "/btn_ok");
		Assert.False(Shown("blurred_bg") || Shown(popup) || Shown(popup + "/btn_ok"));
		Assert.Empty(EngineHost.Labels);
	}

	[Fact]
	public void SettingsStartFromTheModelAndHoldInALevel()
	{
		Menu();
		Run("click btn_settings");
		Assert.Equal("btn_sound_on", Texture("settings_popup/btn_sound"));
		Assert.Equal("btn_fullscreen", Texture("settings_popup/btn_fullscreen"));

		// Each settings button flips its flag once; fullscreen also sets Screen.fullScreen, and
		// the sound button drops its _on suffix.
		Run("click settings_popup/btn_sound", "click settings_popup/btn_music", "click settings_popup/btn_fullscreen");
		Assert.False(SharedModel.me.isSoundPlaying);
		Assert.False(SharedModel.me.isMusicPlaying);
		Assert.True(SharedModel.me.isFullScreen && Screen.fullScreen);
		Assert.Equal("btn_sound", Texture("settings_popup/btn_sound"));

		// The off settings carry into a level: both level buttons show _off and no music plays.
		Run("click settings_popup/btn_ok", "load Level1", "wait 0.1");
		Assert.False(SharedModel.me.isSoundPlaying || SharedModel.me.isMusicPlaying);
		Assert.Equal("btn_sound_off", Texture("btn_sound"));
		Assert.Equal("btn_music_off", Texture("btn_music"));
		Assert.Null(Playing("MusicPlayer"));
	}

	[Fact]
	public void NewGameStoresMapAndSeatsAndLoadsTheLevel()
	{
		Menu();
		Assert.False(Shown("btn_vokrug"));
		Run("click btn_play");
		Assert.True(Shown("btn_po_strane") && Shown("btn_vokrug") && Shown("btn_vkosmose"));

		Run("click btn_vokrug");
		Assert.Equal(SharedModel.GameLevel.VOKRUG_SVETA, SharedModel.me.selectedLevel);
		Assert.True(Shown("players_popup") && !Shown("btn_vokrug"));
		// By default seat 0 is a human, seat 1 a computer and seat 2 empty.
		Assert.Equal("btn_man0_on", Texture("players_popup/btn_man0"));
		Assert.Equal("btn_pc1_on", Texture("players_popup/btn_pc1"));
		Assert.Equal("btn_noplayer2_on", Texture("players_popup/btn_noplayer2"));

		// Clicking pc2 twice leaves it on, so a second click on the chosen option does not turn it
		// off, and the other options for seat 2 lose _on.
		Run("click players_popup/btn_pc2", "click players_popup/btn_pc2");
		Assert.Equal("btn_pc2_on", Texture("players_popup/btn_pc2"));
		Assert.Equal("btn_noplayer2", Texture("players_popup/btn_noplayer2"));
		Assert.Equal("btn_man2", Texture("players_popup/btn_man2"));
		Assert.Equal(new[] { MAN, PC, PC, NO_PLAYER }, SharedModel.me.playersType);

		// Three filled seats give three chips.
		Run("click players_popup/btn_ok", "wait 6");
		Assert.Equal("Level2", EngineHost.LoadedLevel);
		Assert.Equal(3, Chips.Length);
	}

	[Fact]
	public void StartButtonLoadsTheChosenMapOnlyOnceOneIsChosen()
	{
		Menu();
		// With no map chosen, Start keeps the menu scene.
		Run("click btn_start");
		Assert.Equal("SceneMM", EngineHost.LoadedLevel);

		Run("click btn_play", "click btn_vkosmose", "click btn_start");
		Assert.Equal("Level3", EngineHost.LoadedLevel);
	}

	[Fact]
	public void HoverSwapsTextureAndPlaysSoundExitQuitsSitePrintsAddress()
	{
		Menu();
		Run("hover btn_about");
		Assert.Equal("btn_about_over", Texture("btn_about"));
		// PlayOneShot only lists the clip in EngineHost.OneShots, so a single entry means one
		// hover sound.
		Assert.Equal("snd_over", EngineHost.OneShots.Single().name);
		Run("leave btn_about");
		Assert.Equal("btn_about", Texture("btn_about"));

		// btn_vokrug stays hidden until Play is clicked, so the click is refused with a message in
		// the output.
		Run("click btn_vokrug");
		Assert.Contains("btn_vokrug is not shown", Output.ToString());

		// Neither Escape nor the site button quits; the site button only prints its address
		// through Application.OpenURL, and btn_exit sets QuitRequested.
		Run("key Escape", "click btn_site");
		Assert.False(EngineHost.QuitRequested);
		Assert.Contains("OpenURL http://www.gamestudio.example", Output.ToString());
		Run("click btn_exit");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void TestSceneLogsBothAngles()
	{
		Start();
		Run("load Test", "wait 0.1");
		// The two expected angles differ by 180 degrees: 36.869 − 180 = −143.131.
		Assert.Contains("angle0: 36.869", Output.ToString());
		Assert.Contains("angle1: -143.13", Output.ToString());
	}
}
