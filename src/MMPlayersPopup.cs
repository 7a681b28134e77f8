/*
 * Player-setup popup with three toggles for each of four seats: human, computer and none. Start
 * finds the twelve buttons under its own transform by name and registers itself as their delegate.
 * It then replays the types already stored in SharedModel.me.playersType so the toggles match the
 * model. Each click arrives in processActionWithValue, which clears that seat's three toggles,
 * writes the new type into the model and toggles the chosen button, leaving one choice per seat.
 * show and hide only switch the visibility of the background and the buttons.
 */
using System;
using UnityEngine;

public class MMPlayersPopup : MonoBehaviour, IUIActionDelegate
{
	/// <summary>
	/// Visibility flag that updateViews applies to the background and to every button.
	/// </summary>
	private bool _isShowContent;

    private GUITexture _bg;
    private GameObject _btnClose;
    private GameObject _btnMan0;
    private GameObject _btnMan1;
    private GameObject _btnMan2;
    private GameObject _btnMan3;
    private GameObject _btnPc0;
    private GameObject _btnPc1;
    private GameObject _btnPc2;
    private GameObject _btnPc3;
    private GameObject _btnNoplayer0;
    private GameObject _btnNoplayer1;
    private GameObject _btnNoplayer2;
    private GameObject _btnNoplayer3;

	
	void Start()
	{
        _isShowContent = false;
		
        _btnClose = transform.Find("btn_ok").gameObject;
        _btnMan0 = transform.Find("btn_man0").gameObject;
        _btnMan1 = transform.Find("btn_man1").gameObject;
        _btnMan2 = transform.Find("btn_man2").gameObject;
        _btnMan3 = transform.Find("btn_man3").gameObject;
		// Registering as the delegate routes every click on these toggles into
		// processActionWithValue below.
		_btnMan0.GetComponent<MMToggleButton>().d = this;
		_btnMan1.GetComponent<MMToggleButton>().d = this;
		_btnMan2.GetComponent<MMToggleButton>().d = this;
		_btnMan3.GetComponent<MMToggleButton>().d = this;
		
        _btnNoplayer0 = transform.Find("btn_noplayer0").gameObject;
        _btnNoplayer1 = transform.Find("btn_noplayer1").gameObject;
        _btnNoplayer2 = transform.Find("btn_noplayer2").gameObject;
        _btnNoplayer3 = transform.Find("btn_noplayer3").gameObject;
		_btnNoplayer0.GetComponent<MMToggleButton>().d = this;
		_btnNoplayer1.GetComponent<MMToggleButton>().d = this;
		_btnNoplayer2.GetComponent<MMToggleButton>().d = this;
		_btnNoplayer3.GetComponent<MMToggleButton>().d = this;
		
        _btnPc0 = transform.Find("btn_pc0").gameObject;
        _btnPc1 = transform.Find("btn_pc1").gameObject;
        _btnPc2 = transform.Find("btn_pc2").gameObject;
        _btnPc3 = transform.Find("btn_pc3").gameObject;
		_btnPc0.GetComponent<MMToggleButton>().d = this;
		_btnPc1.GetComponent<MMToggleButton>().d = this;
		_btnPc2.GetComponent<MMToggleButton>().d = this;
		_btnPc3.GetComponent<MMToggleButton>().d = this;
	
        _bg = guiTexture;
		
		// The action is the type string plus the seat index; for a seat 2 type that converts to
		// "pc" it becomes "pc2". Only results that match the action names below have an effect,
		// and indices above 3 match none.
		for (int i = 0; i < SharedModel.me.playersType.Length; i++)
		{
                String action = SharedModel.me.playerType2String(SharedModel.me.playersType[i]) + i;
                this.processActionWithValue(action, String.Empty);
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
	
    /// <summary>
    /// The _bg check skips the update until Start has run. MMCameraController calls show or hide
    /// every frame, so the visibility catches up once Start is done.
    /// </summary>
    public void updateViews()
    {
        if (_bg)
        {
            _bg.enabled = _isShowContent;
            _btnClose.guiTexture.enabled = _isShowContent;
             
            // Chained assignment gives all four buttons in the row the same visibility.
            _btnMan0.guiTexture.enabled =
            _btnMan1.guiTexture.enabled =
                _btnMan2.guiTexture.enabled =
                    _btnMan3.guiTexture.enabled = _isShowContent;
            _btnPc0.guiTexture.enabled =
                _btnPc1.guiTexture.enabled =
                    _btnPc2.guiTexture.enabled =
                        _btnPc3.guiTexture.enabled = _isShowContent;
            _btnNoplayer0.guiTexture.enabled = 
                _btnNoplayer1.guiTexture.enabled =
                    _btnNoplayer2.guiTexture.enabled =
                        _btnNoplayer3.guiTexture.enabled = _isShowContent;
        }
    }
	
	/// <summary>
	/// Called from Start and from toggle clicks; actionValue is not used. A toggle flips its own
	/// state before calling here, so clicking a button that is already chosen first turns it off.
	/// The clear and the final assignment then turn it back on, so a seat never ends with no
	/// choice. Action names that match nothing change nothing.
	/// </summary>
	public void processActionWithValue(string action, string actionValue)
	{
	 	if (action == "man0")
		{
			clear0();
			SharedModel.me.playersType[0] = SharedModel.PlayerType.MAN;
			_btnMan0.GetComponent<MMToggleButton>().isToggled = true;
		}
	 	else if (action == "man1")
		{
			clear1();
			SharedModel.me.playersType[1] = SharedModel.PlayerType.MAN;
			_btnMan1.GetComponent<MMToggleButton>().isToggled = true;
		}
	 	else if (action == "man2")
		{
			clear2();
			SharedModel.me.playersType[2] = SharedModel.PlayerType.MAN;
			_btnMan2.GetComponent<MMToggleButton>().isToggled = true;
		}
	 	else if (action == "man3")
		{
			clear3();
			SharedModel.me.playersType[3] = SharedModel.PlayerType.MAN;
			_btnMan3.GetComponent<MMToggleButton>().isToggled = true;
		}
		
	 	else if (action == "pc0")
		{
			clear0();
			SharedModel.me.playersType[0] = SharedModel.PlayerType.PC;
			_btnPc0.GetComponent<MMToggleButton>().isToggled = true;
		}
	 	else if (action == "pc1")
		{
			clear1();
			SharedModel.me.playersType[1] = SharedModel.PlayerType.PC;
			_btnPc1.GetComponent<MMToggleButton>().isToggled = true;
		}
	 	else if (action == "pc2")
		{
			clear2();
			SharedModel.me.playersType[2] = SharedModel.PlayerType.PC;
			_btnPc2.GetComponent<MMToggleButton>().isToggled = true;
		}
	 	else if (action == "pc3")
		{
			clear3();
			SharedModel.me.playersType[3] = SharedModel.PlayerType.PC;
			_btnPc3.GetComponent<MMToggleButton>().isToggled = true;
		}
		
	 	else if (action == "noplayer0")
		{
			clear0();
			SharedModel.me.playersType[0] = SharedModel.PlayerType.NO_PLAYER;
			_btnNoplayer0.GetComponent<MMToggleButton>().isToggled = true;
		}
	 	else if (action == "noplayer1")
		{
			clear1();
			SharedModel.me.playersType[1] = SharedModel.PlayerType.NO_PLAYER;
			_btnNoplayer1.GetComponent<MMToggleButton>().isToggled = true;
		}
	 	else if (action == "noplayer2")
		{
			clear2();
			SharedModel.me.playersType[2] = SharedModel.PlayerType.NO_PLAYER;
			_btnNoplayer2.GetComponent<MMToggleButton>().isToggled = true;
		}
	 	else if (action == "noplayer3")
		{
			clear3();
			SharedModel.me.playersType[3] = SharedModel.PlayerType.NO_PLAYER;
			_btnNoplayer3.GetComponent<MMToggleButton>().isToggled = true;
		}
	}
	
	/// <summary>
	/// Untoggles all three choices for seat 0; clear1 to clear3 do the same for their seats.
	/// </summary>
	private void clear0()
	{
			_btnMan0.GetComponent<MMToggleButton>().isToggled = false;
			_btnPc0.GetComponent<MMToggleButton>().isToggled = false;
			_btnNoplayer0.GetComponent<MMToggleButton>().isToggled = false;
	}
	private void clear1()
	{
			_btnMan1.GetComponent<MMToggleButton>().isToggled = false;
			_btnPc1.GetComponent<MMToggleButton>().isToggled = false;
			_btnNoplayer1.GetComponent<MMToggleButton>().isToggled = false;
	}
	private void clear2()
	{
			_btnMan2.GetComponent<MMToggleButton>().isToggled = false;
			_btnPc2.GetComponent<MMToggleButton>().isToggled = false;
			_btnNoplayer2.GetComponent<MMToggleButton>().isToggled = false;
	}
	private void clear3()
	{
			_btnMan3.GetComponent<MMToggleButton>().isToggled = false;
			_btnPc3.GetComponent<MMToggleButton>().isToggled = false;
			_btnNoplayer3.GetComponent<MMToggleButton>().isToggled = false;
	}

}
