/*
 * Two-state button. The isToggled setter stores the state and swaps the GUITexture between the up
 * and toggled textures. A mouse release, ignored while MMModel.isMenuLock is set, flips the state
 * and then reports clickAction with "on" or "off" to the delegate d.
 */
using UnityEngine;

public class MMToggleButton : MonoBehaviour
{
	/// <summary>
	/// Must be assigned before the first click; the popups set it in their Start.
	/// </summary>
	public IUIActionDelegate d;
	
	public Texture2D textureUp;
	public Texture2D textureToggled;
	
	public AudioClip sndClick;
	public AudioClip sndOver;
	
	public string clickAction;
	public string clickActionValue;
	
    private bool _isToggled;
	
	public bool isToggled
	{
		get
		{
			return _isToggled;
		}
		set
		{
			_isToggled = value;
			updateView();
		}
	}
	
	void OnMouseEnter ()
	{
		if (sndOver)
		{
			audio.PlayOneShot(sndOver);
		}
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
		// The state flips before the callback, so the delegate sees the new value: going from off
		// to on sends "on".
		_isToggled = !_isToggled;
		updateView();
		d.processActionWithValue(clickAction, !_isToggled ? "off" : "on");
	}

	private void updateView()
	{
		if (!_isToggled)
		{
			guiTexture.texture = textureUp;			
		}
		else
		{
			guiTexture.texture = textureToggled;	
		}
	}
}
