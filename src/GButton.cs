/*
 * A clickable GUI texture that swaps textures on hover. When isToggledButton is set, it flips a
 * toggle on release and shows the matching pair of textures. On release it reports an action to d,
 * chosen by clickAction.
 */
using UnityEngine;

public class GButton : MonoBehaviour {
	
	public Texture2D textureUp;
	public Texture2D textureOver;
	public Texture2D textureUpToggle;
	public Texture2D textureOverToggle;
	public bool isToggledButton;
	public AudioClip sndClick;
	
	public string clickAction;
	public string clickActionValue;
	public IUIActionDelegate d;
	
	private bool _isToggle;
	public bool isToggle {
		get {
			return _isToggle;
		}
		// Setting the toggle redraws the texture but sends no action.
		set {
			_isToggle = value;
			updateState();
		}
	}
	
	private bool _isEnabled;
	
	void OnMouseEnter() {
		
		if( !isToggledButton ) {
			this.guiTexture.texture = textureOver;
		}else {
			this.guiTexture.texture = !_isToggle ? textureOver : textureOverToggle;
		}
	}

	void OnMouseExit() {
		if( !isToggledButton ) {
			this.guiTexture.texture = textureUp;
		}else {
			this.guiTexture.texture = !_isToggle ? textureUp : textureUpToggle;
		}
	}
	
	public void updateState() {
		if( !isToggledButton ) {
			this.guiTexture.texture = textureUp;
		}else {
			this.guiTexture.texture = !_isToggle ? textureUp : textureUpToggle;
		}
	}
	
	void OnMouseUp () {
		if(sndClick) {
			audio.PlayOneShot(sndClick);
		}
		if(isToggledButton) {
			_isToggle = !_isToggle;
		}
		
		updateState();
		
		// Any other clickAction only plays the click and redraws.
		if(clickAction == "exit") {
			d.processActionWithValue("backToMain", string.Empty);
		}else if(clickAction == "sound") {
			// A set toggle means off: a click that sets _isToggle sends sound_off.
			d.processActionWithValue(!_isToggle ? "sound_on" : "sound_off", string.Empty);
		}else if(clickAction == "music") {
			d.processActionWithValue(!_isToggle ? "music_on" : "music_off", string.Empty);
		}
	}
}
