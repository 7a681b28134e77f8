/*
 * Close button for popups, with the same hover sounds and textures as MMButton but without the
 * menu-lock check. A click asks MMCameraController to hide the current popup, passing
 * "playersSelect" for the players popup so the chosen level loads.
 */
using System;
using UnityEngine;

public class MMPopupCloseButton : MMButton
{
	void OnMouseEnter()
	{
		
		if (sndOver)
		{
			audio.PlayOneShot(sndOver);
		}
		guiTexture.texture = textureOver;
	}
	
	void OnMouseExit()
	{
		guiTexture.texture = textureUp;
	}
	
	void OnMouseUp()
	{
		if (sndClick)
		{
			audio.PlayOneShot(sndClick);
		}

		if (clickAction == "close_players")
		{
			Camera.main.GetComponent<MMCameraController>().hidePopup("playersSelect");
		}
		else
		{
            Camera.main.GetComponent<MMCameraController>().hidePopup(String.Empty);	
		}
		
	}
}
