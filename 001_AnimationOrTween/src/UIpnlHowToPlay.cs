/*
 * Paged how-to-play viewer. The left and right buttons step currentPage through maxPage pages,
 * wrapping at both ends. Each step, and each enable, shows that page's texture from howplays and
 * its text from the LoadingTip category at the same index.
 */
using UnityEngine;
using System.Collections.Generic;
using Cookie;

public class UIpnlHowToPlay : UIPnlView {

	private const int maxPage = 5;

	public GameObject btnBack;
	public GameObject btnLeft;
	public GameObject btnRight;
	public UITexture imgContents;
	public UILabel lblDesc;
	public UILabel lblTitle;

	public int currentPage;
	/// <summary>
	/// Indexed by currentPage, so it needs a texture for each of the maxPage pages.
	/// </summary>
	public Texture[] howplays = new Texture[maxPage];
	// Use this for initialization
	protected override void Awake()
	{
		base.Awake();

		UIEventListener.Get(btnBack).onClick -= OnBack;
		UIEventListener.Get(btnBack).onClick += OnBack;

		UIEventListener.Get(btnLeft).onClick -= OnLeft;
		UIEventListener.Get(btnLeft).onClick += OnLeft;

		UIEventListener.Get(btnRight).onClick -= OnRight;
		UIEventListener.Get(btnRight).onClick += OnRight;
	}

	public override void Show( string dataStr, Dictionary<string, string> options )
	{
		base.Show( dataStr, options );

		gameObject.SetActive(true);
		uiMgr.OnBackScreen();
	}

	public override void Hide()
	{
		base.Hide();
		OffPnlView ();
	}

    private void OnEnable()
    {
        // Redraws whenever the panel is enabled, keeping the page it was on when last hidden.
        UpdateInfo();
    }

    void UpdateInfo()
    {
        SetImgContent();
        SetDescription();
    }

    void SetImgContent()
    {
		imgContents.mainTexture = howplays[currentPage];
	}

    void SetDescription()
    {
        lblDesc.text = TextDatas.GetText(TEXT_CATEGORY.LoadingTip,currentPage);
    }

	void OnBack(GameObject go)
	{
		SoundManager.instance.Play(Sound.btn_click);
        UIMgr.instance.HidePanel(viewType);
	}

	void OnLeft(GameObject go)
	{
		SoundManager.instance.Play(Sound.btn_click);
		// Stepping left from page 0 wraps to page 4 (maxPage - 1).
		currentPage--;
		if(currentPage < 0)
		{
			currentPage = maxPage - 1;
		}
        UpdateInfo();
    }

	void OnRight(GameObject go)
	{
		SoundManager.instance.Play(Sound.btn_click);
		currentPage++;
		// Stepping right past page 4 wraps back to page 0.
		if(currentPage == 5)
		{
			currentPage = 0;
		}
        UpdateInfo();
    }
}
