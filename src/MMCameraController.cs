/*
 * Runs the main menu as a small state machine. Button scripts call the public show and select
 * methods, which only set _currScreen. Every frame, Update hides every popup and the level cards,
 * then shows again the one part that matches _currScreen, together with the blurred background.
 * Start finds all popups and buttons by their object names in the scene and fills the text popups.
 * hidePopup returns to NO_SCREEN and, for the player-selection popup, loads the scene for the
 * level stored in SharedModel.
 */
using UnityEngine;

public class MMCameraController : MonoBehaviour
{
	/// <summary>
	/// Names the single screen Update shows; only one can be active at a time.
	/// </summary>
	private enum ShowScreen
	{
		NO_SCREEN,
		ABOUT,
		SETTINGS,
		HISTORY,
		LEVEL_SELECT,
		PLAYERS_SELECT,
		RULES
	}
	
	private MMPopup aboutPopup;
	private MMSettingsPopup settingsPopup;
	private MMPopup historyPopup;
	private MMPopup rulesPopup;
	private MMPlayersPopup playersPopup;
	
	private GameObject _btnPoStrane;
	private GameObject _btnVokrugSveta;
	private GameObject _btnVKosmose;
    
	private ShowScreen _currScreen;
	
    /// <summary>
    /// Shared background layer that is enabled behind every popup and behind the level cards.
    /// </summary>
    private GUITexture _blurredBg;

	
	void Start ()
	{
		_currScreen = ShowScreen.NO_SCREEN;
		_blurredBg = GameObject.Find("blurred_bg").GetComponent<GUITexture>();
		
		_btnPoStrane = GameObject.Find("btn_po_strane");
		_btnVokrugSveta = GameObject.Find("btn_vokrug");
		_btnVKosmose = GameObject.Find("btn_vkosmose");
		
		aboutPopup = GameObject.Find("about_popup").GetComponent<MMPopup>();
		settingsPopup = GameObject.Find("settings_popup").GetComponent<MMSettingsPopup>();
		rulesPopup = GameObject.Find("rules_popup").GetComponent<MMPopup>();
		// The rules text needs the wider label rectangle; MMPopup creates its rectangles in Awake,
		// which has already run for scene objects by the time this Start runs.
		rulesPopup.setWideContent();
		historyPopup = GameObject.Find("history_popup").GetComponent<MMPopup>();
		playersPopup = GameObject.Find("players_popup").GetComponent<MMPlayersPopup>();
				
		aboutPopup.content = "The computer game “Desktop Journey”\n\nThis game is a digital implementation of soviet board games “The Journey”, “The Big Journey”, “The Space Journey”. In this version we may play with computer opponents or with your friends.\nIn this game used adjusted images from child magazine “Veseliye kartinki”.\nThe game was developed by  Sample Studio in 2012";
		historyPopup.content = "Soviet board games\n\nWhat was a soviet childhood? It was a time with kind tales, unsophisticated cartoons, simple toys and great world of children fantasy that played.  The biggest part of children games was engaged by board games like checkers, checkmates, cards, monopoly and games from children magazines. The unforgotten classic board game was game “The Journey”. It was published in start of 80th. And later was published two addons. Every game is place of great fantasy of soviet children artists. Even today it bring fun to parents and their childrens. ";
		rulesPopup.content = "The rules of the game\nFrom 2 to 4 players may involve to this game. You can choose live player or computer player. The main goal is achieving the finish point on the game field. You move you game chip by drop dices. The game field has several move bonuses that you will get when your chip will placed on point with bonus. \n\nInteraction\n You can move over game filed with cursor arrows or with mouse dragging. You also can zoom in and out with mouse wheel. To drop dices just press on it with mouse and release after. When dices will stop jump then your chip will start to move.";
		
		// Everything starts hidden, matching the NO_SCREEN state set above.
		hideAll();
	}

	void Update ()
	{
		// Releasing Escape cancels a pending application quit.
		if (Input.GetKeyUp(KeyCode.Escape)) {
			Application.CancelQuit();
		}

		// Hiding everything first each frame means switching screens needs no explicit hide of the
		// old one. The matching branch then enables its parts again in the same frame. For
		// example, in ABOUT hideAll turns the blur off and the branch turns it back on.
		hideAll();
		if (_currScreen == ShowScreen.ABOUT)
		{
			_blurredBg.enabled = true;
			aboutPopup.show();
		}
		else if (_currScreen == ShowScreen.HISTORY)
		{
			_blurredBg.enabled = true;
			historyPopup.show();
		}
		else if (_currScreen == ShowScreen.SETTINGS)
		{
			_blurredBg.enabled = true;
			settingsPopup.show();
		}
		else if (_currScreen == ShowScreen.RULES)
		{
			_blurredBg.enabled = true;
			rulesPopup.show();
		}
		else if (_currScreen == ShowScreen.LEVEL_SELECT)
		{
			// This branch needs no separate blur line, since displayTravelSelectionCards enables
			// the blurred background itself.
			displayTravelSelectionCards(true);
		}
		else if (_currScreen == ShowScreen.PLAYERS_SELECT)
		{
			_blurredBg.enabled = true;
			playersPopup.show();
		}
	}

	private void hideAll()
	{
		_blurredBg.enabled = false;
		aboutPopup.hide();
		settingsPopup.hide();
		historyPopup.hide();
		playersPopup.hide();
		rulesPopup.hide();
		displayTravelSelectionCards(false);
	}

	public void showAbout()
	{
		Debug.Log("SHOW ABOUT");
		_currScreen = ShowScreen.ABOUT;
	}

	public void showSettings()
	{
		_currScreen = ShowScreen.SETTINGS;
	}

	public void showHistory()
	{
		_currScreen = ShowScreen.HISTORY;
	}

	public void showRules()
	{
		_currScreen = ShowScreen.RULES;
	}

	/// <summary>
	/// Any name other than "playersSelect" only returns to the bare menu. For "playersSelect" the
	/// scene follows selectedLevel: PO_STRANE loads "Level1", VOKRUG_SVETA loads "Level2" and
	/// V_KOSMOSE loads "Level3"; any other value loads nothing.
	/// </summary>
	public void hidePopup(string popupName)
	{
		Debug.Log("HIDE POPUP");
		_currScreen = ShowScreen.NO_SCREEN;
		if (popupName == "playersSelect")
		{
			if (SharedModel.me.selectedLevel == SharedModel.GameLevel.PO_STRANE)
			{
				Application.LoadLevel("Level1");
			}
			if (SharedModel.me.selectedLevel == SharedModel.GameLevel.VOKRUG_SVETA)
			{
				Application.LoadLevel("Level2");
			}
			if (SharedModel.me.selectedLevel == SharedModel.GameLevel.V_KOSMOSE)
			{
				Application.LoadLevel("Level3");
			}
		}
	}
	
	/// <summary>
	/// Shows or hides the three level cards together with the blurred background.
	/// </summary>
	private void displayTravelSelectionCards(bool visibility)
	{
		_blurredBg.enabled = visibility;
		_btnPoStrane.guiTexture.enabled = visibility;
		_btnVokrugSveta.guiTexture.enabled = visibility;
		_btnVKosmose.guiTexture.enabled = visibility;
	}

	public void selectLevel()
	{
		_currScreen = ShowScreen.LEVEL_SELECT;
	}

	public void selectPlayers()
	{
		_currScreen = ShowScreen.PLAYERS_SELECT;
	}
	
	/// <summary>
	/// Starting the game takes the same path as closing the player popup, so both load the scene
	/// for the chosen level.
	/// </summary>
	public void startGame()
	{
		hidePopup("playersSelect");
	}
}
