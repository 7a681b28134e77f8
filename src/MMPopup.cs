/*
 * Text popup whose show and hide switch its background and its btn_ok child's texture. While
 * shown, OnGUI draws content with customStyle inside a rectangle laid out for a 1024×768 screen
 * and centred on the actual screen size. setWideContent swaps in a wider rectangle.
 */
using UnityEngine;

public class MMPopup : MonoBehaviour
{
	public GUIStyle customStyle;
	
	public string content;	
	
	private  bool _isShowContent;
	
    private GUITexture _bg;
    private GUITexture _btnClose;
    private Rect standartContent; 
    private Rect wideContent;
    private Rect currContentRect;
	
	void Awake()
	{
		standartContent = new Rect (240, 180, 520, 360);
		wideContent = new Rect(110, 180, 780, 360);
		currContentRect = standartContent;
		
        _btnClose = transform.Find("btn_ok").GetComponent<GUITexture>();
        _bg = guiTexture;
	}

    void Start()
    {
        _isShowContent = false;
    }
	
	void OnGUI()
	{
		if (_isShowContent == false)
		{
			return;
		}
		
		// Centering example: on a 1280×800 screen the offsets are (1280-1024)/2 = 128 and
		// (800-768)/2 = 16, so the standard rectangle starts at 368,196. Integer division drops
		// half a pixel on odd differences, and smaller screens give negative offsets.
		Rect newPos = new Rect(currContentRect.x + (Screen.width - 1024) / 2 , currContentRect.y + (Screen.height - 768) / 2, currContentRect.width, currContentRect.height);
		
		GUI.Label(newPos, content, customStyle);
	}
	
    public virtual void show()
    {
	 
        _isShowContent = true;
        updateViews();
    }
	
    public virtual void hide()
    {

        _isShowContent = false;
        updateViews();
    }
	
    public void updateViews()
    {
        // Null checks let show or hide run safely if the background or close button is absent.
        if (_bg)
        {
            _bg.enabled = _isShowContent;
        }
        if (_btnClose)
        {
            _btnClose.enabled = _isShowContent;
        }
    }
	
	public void setWideContent()
	{
			currContentRect = wideContent;
	}
}
