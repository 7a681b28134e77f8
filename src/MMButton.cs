/*
 * Menu button that swaps its GUITexture between the up and over textures on hover and plays
 * optional sounds. On mouse release it acts on the string clickAction. Most actions ask the main
 * camera's MMCameraController to change the shown screen. The three level actions first store the
 * chosen level in SharedModel and then open player selection, and two actions quit or open an
 * external page. All three mouse handlers do nothing while MMModel.isMenuLock is set.
 */
using UnityEngine;

public class MMButton : MonoBehaviour
{
	public Texture2D textureUp;
	public Texture2D textureOver;
	
	public AudioClip sndClick;
	public AudioClip sndOver;
	
	public string clickAction;
	public string clickActionValue;

    private bool _isEnabled;
	
	void OnMouseEnter ()
	{
		if (MMModel.isMenuLock)
		{
			return;
		}
		
		if (sndOver)
		{
			audio.PlayOneShot(sndOver);
		}
		guiTexture.texture = textureOver;
	}
	
	void OnMouseExit ()
	{
		if (MMModel.isMenuLock)
		{
			return;
		}
		
		guiTexture.texture = textureUp;
	}
	
	void OnMouseUp ()
	{
		if (MMModel.isMenuLock)
		{
			return;
		}
		
		if (sndClick)
		{
			audio.PlayOneShot(sndClick);
		}

		// Matching is exact and case-sensitive; a clickAction that matches none of these strings
		// only plays the click sound.
		if (clickAction == "about")
		{
			Camera.main.GetComponent<MMCameraController>().showAbout();
		}
		else if (clickAction == "settings")
		{
			Camera.main.GetComponent<MMCameraController>().showSettings();
		}
		else if (clickAction == "history")
		{
			Camera.main.GetComponent<MMCameraController>().showHistory();
		}
		else if (clickAction == "rules")
		{
			Camera.main.GetComponent<MMCameraController>().showRules();
		}
		else if (clickAction == "play")
		{
			Camera.main.GetComponent<MMCameraController>().selectLevel();
		}
		else if (clickAction == "po_strane")
		{
			// The level must be stored before selectPlayers, because MMCameraController.hidePopup
			// later reads selectedLevel to decide which scene to load.
			SharedModel.me.selectedLevel = SharedModel.GameLevel.PO_STRANE;
			Camera.main.GetComponent<MMCameraController>().selectPlayers();
		}
		else if (clickAction == "vokrug_sveta")
		{
			SharedModel.me.selectedLevel = SharedModel.GameLevel.VOKRUG_SVETA;
			Camera.main.GetComponent<MMCameraController>().selectPlayers();
		}
		else if (clickAction == "v_kosmose")
		{
			SharedModel.me.selectedLevel = SharedModel.GameLevel.V_KOSMOSE;
			Camera.main.GetComponent<MMCameraController>().selectPlayers();
		}
		else if (clickAction == "start_game")
		{
			Camera.main.GetComponent<MMCameraController>().startGame();
		}
		else if (clickAction == "exit")
		{
			Application.Quit();
		}
		else if (clickAction == "site")
		{
			Application.OpenURL("http://www.gamestudio.example");
		}
	}
}
