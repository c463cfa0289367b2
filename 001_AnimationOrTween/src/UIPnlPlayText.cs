/*
 * Shows a full-screen text image for play events such as start, clear, game over and fever.
 * Callers set the image with SetPopup, call Show, then call PlayAnimation and poll
 * IsPlayAnimation. ShowAnimation pops the text in, holds it, shrinks it and then hides the panel
 * itself, clearing the flag.
 */
using UnityEngine;
using System.Collections;

public class UIPnlPlayText : UIPnlView
{
	private PLAY_POPUP_TEXT _popupText;

    public Texture texStart;    // uiPlayText startTexture
    public Texture texLevelC;   // uiPlayText LevelClearTexture
    public Texture texClear;    // uiPlayText Clear
    public Texture texGameO;    // uiPlayText GameOver
    public Texture texLBonus;   // uiPlayText LastBonus
    public Texture texFever;    // uiPlayText Fever

	public ParticleSystem fxClear;			// particle
	private UITexture _imgText;

	private bool _isPlaying = false;

	/// <summary>
	/// The number of seconds the text stays on screen; the grow and shrink tweens take 70% and 30%
	/// of it.
	/// </summary>
	public float textLifeTime = 1f;
	
	protected override void Awake()
	{
		base.Awake ();

        _imgText = transform.FindChild("imgText").GetComponent<UITexture>();
	}
	
	public void SetPopup(PLAY_POPUP_TEXT text)
	{
		_popupText = text;
        // Looked up again in case SetPopup runs before Awake has cached it.
        if (_imgText == null)
        {
            _imgText = transform.FindChild("imgText").GetComponent<UITexture>();

        }
		_imgText.gameObject.SetActive(true);

		// Any other value keeps the previous texture, which is still resized below.
		if (text == PLAY_POPUP_TEXT.Text_Start)
        {
			_imgText.mainTexture = texStart;
		}
        else if (text == PLAY_POPUP_TEXT.Text_LevelC)
        {
            _imgText.mainTexture = texLevelC;
		}
        else if (text == PLAY_POPUP_TEXT.Text_Clear)
        {
            _imgText.mainTexture = texClear;
		}
        else if (text == PLAY_POPUP_TEXT.Text_GameO)
		{
            _imgText.mainTexture = texGameO;
        }
		else if (text == PLAY_POPUP_TEXT.Text_LBonus)
		{
            _imgText.mainTexture = texLBonus;
        }
		else if (text == PLAY_POPUP_TEXT.Text_Fever)
		{
            _imgText.mainTexture = texFever;
        }

        // The image is resized to the chosen texture.
        _imgText.MakePixelPerfect();
	}
	
	public override void Show(string dataStr, System.Collections.Generic.Dictionary<string, string> options)
	{
		base.Show (dataStr,options);

		// Relies on SetPopup having run first, since only _popupText selects the start sound.
		if (_popupText == PLAY_POPUP_TEXT.Text_Start)
        {
			SoundManager.instance.Play(Sound.start);
		}
	
		gameObject.SetActive (true);
	}

	public void PlayAnimation()
	{
		_isPlaying = true;

		StartCoroutine (ShowAnimation());
	}

	public bool IsPlayAnimation()
	{
		return _isPlaying;
	}
	
	public override void Hide()
	{
		base.Hide();

		gameObject.SetActive (false);

		fxClear.gameObject.SetActive (false);

		CameraMgr.instance.OnCamera(CAMERA_KIND.EFFECT);
	}
	
	IEnumerator ShowAnimation()
	{
		transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);

		yield return null;
		
		gameObject.SetActive (true);

        if ( _popupText == PLAY_POPUP_TEXT.Text_Clear
            || _popupText == PLAY_POPUP_TEXT.Text_LevelC )
        {
            fxClear.gameObject.SetActive(true);
            fxClear.Play (true);
        }

        // With textLifeTime at 1, the text grows over 0.7 s, holds until 1.0 s and shrinks over
        // 0.3 s, so the panel closes about 1.3 s after it starts. All waits use scaled time.
        float showTime = textLifeTime * 0.7f;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", showTime, "easetype", iTween.EaseType.easeOutBack));
		
		yield return new WaitForSeconds(textLifeTime);
		
		float hideTime = textLifeTime * 0.3f;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0.0001f, 0.0001f, 0.0001f), "time", hideTime, "easetype", iTween.EaseType.easeInBack));
		
		yield return new WaitForSeconds(hideTime);
		
		gameObject.SetActive (false);
		// _isPlaying is cleared only after HidePanel, so callers that poll see the end once the
		// panel is already hidden.
		uiMgr.HidePanel (viewType);

		_isPlaying = false;
	}

	void Start () {
	
	} 
	
	void Update()
	{
	
	} 
	
	
	
	
}
