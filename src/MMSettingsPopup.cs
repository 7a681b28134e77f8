/*
 * Settings popup with sound, music and fullscreen toggles. Start finds the buttons under its
 * transform and seeds each toggle from SharedModel or from the current Screen.fullScreen. It also
 * registers itself as their delegate. Each click then lands in processActionWithValue, which
 * writes the new value into SharedModel. show and hide switch the visibility of the background and
 * all four buttons.
 */
using UnityEngine;

public class MMSettingsPopup : MonoBehaviour, IUIActionDelegate
{
	private bool _isShowContent;

    private GUITexture _bg;
    private GUITexture _btnClose;
    private GUITexture _btnSound;
    private GUITexture _btnMusic;
    private GUITexture _btnFullscreen;

    void Start()
    {
        _isShowContent = false;
		
        // This local named gameObject hides the component's own gameObject property for the rest
        // of Start.
        GameObject gameObject = transform.Find("btn_ok").gameObject;
        _btnClose = gameObject.GetComponent<GUITexture>();

		gameObject = transform.Find("btn_sound").gameObject;
		gameObject.GetComponent<MMToggleButton>().isToggled = SharedModel.me.isSoundPlaying;
		gameObject.GetComponent<MMToggleButton>().d = this;
        _btnSound = gameObject.GetComponent<GUITexture>();

		
		gameObject = transform.Find("btn_music").gameObject;
		gameObject.GetComponent<MMToggleButton>().isToggled = SharedModel.me.isMusicPlaying;
		gameObject.GetComponent<MMToggleButton>().d = this;
        _btnMusic = gameObject.GetComponent<GUITexture>();

        gameObject = transform.Find("btn_fullscreen").gameObject;
		gameObject.GetComponent<MMToggleButton>().isToggled = Screen.fullScreen;
		gameObject.GetComponent<MMToggleButton>().d = this;
        _btnFullscreen = gameObject.GetComponent<GUITexture>();

        _bg = guiTexture;
    }

	public void processActionWithValue(string action, string actionValue)
	{
	 	if (action == "sound")
		{
			// Toggles send "on" when toggled and "off" otherwise; any value other than "on" counts
			// as off.
			SharedModel.me.isSoundPlaying = actionValue == "on";
		}
	 	else if (action == "music")
		{
			SharedModel.me.isMusicPlaying = actionValue == "on";
		}
	 	else if (action == "fullscreen")
		{
			SharedModel.me.isFullScreen = actionValue == "on";
			// The screen mode is flipped rather than set from actionValue. It stays in step with
			// the toggle because Start seeded the toggle from Screen.fullScreen.
			Screen.fullScreen = !Screen.fullScreen;
		}
	}
	
    public void show()
    {

        _isShowContent = true;
        updateViews();
    }
	
    public void hide()
    {
        _isShowContent = false;
        updateViews();
    }
	
    public void updateViews()
    {
        // _bg is assigned only at the end of Start, so calls before then change only the flag.
        if (_bg)
        {
            _bg.enabled = _isShowContent;
            _btnClose.enabled = _isShowContent;
            _btnFullscreen.enabled = _isShowContent;
			_btnMusic.enabled = _isShowContent;
			_btnSound.enabled = _isShowContent;
        }
    }
}
