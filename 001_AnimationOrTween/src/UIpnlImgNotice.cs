/*
 * Popup that shows a downloaded image notice. Show reads the image URL and two button settings
 * from options, starts the download, and decides whether the "don't show today" checkbox and the
 * OK button appear. Hide records the URL with PopupManager when that checkbox was shown and
 * ticked. The back handler reports "back" to PopupManager as the popup result.
 */
using UnityEngine;
using System.Collections.Generic;
using Cookie;

public class UIpnlImgNotice : UIPnlView
{
	public GameObject btnOk;
	public GameObject btnBack;
	public UILabel lblToday;
	public UIToggle chkToday;
	public PhotoDownLoader photoContent;
	public string imgurl;

	protected override void Awake()
	{
        base.Awake();

		// Inspector references are looked up by child name only when they are unassigned.
		if (btnOk == null)
			btnOk = transform.FindChild("btnOk").gameObject;
		if (btnBack == null)
			btnBack = transform.FindChild("btnBack").gameObject;
		if (photoContent == null)
			photoContent = transform.FindChild("photoContent").GetComponent<PhotoDownLoader>();
		if (chkToday == null)
			chkToday = transform.FindChild("chkToday").GetComponent<UIToggle>();
		if (lblToday == null)
			lblToday = transform.FindChild("lblToday").GetComponent<UILabel>();

		UIEventListener.Get(btnBack).onClick -= OnClickBack;
		UIEventListener.Get(btnBack).onClick += OnClickBack;
	}

	public void Start(){
		lblToday.text = TextDatas.GetText(1070029);
	}

	public override void Show( string dataStr, Dictionary<string, string> options )
	{
        base.Show( dataStr, options );

        gameObject.SetActive(true);
		uiMgr.OnBackScreen();

		// The "URL", "ButtonType" and "ActionType" keys must all be present in options; the
		// Dictionary indexer throws KeyNotFoundException for a missing key.
		SetContent(options["URL"]);

		string actionType = options["ButtonType"];

		// The checkbox is unticked on every show, so a choice made on an earlier notice does not
		// carry over.
		if (string.IsNullOrEmpty(actionType) == false && actionType == "Notice")
		{
			lblToday.gameObject.SetActive(true);
			chkToday.gameObject.SetActive(true);
			chkToday.value = false;
		}
		else
		{
			chkToday.value = false;
			lblToday.gameObject.SetActive(false);
			chkToday.gameObject.SetActive(false);
		}

		string target = options["ActionType"];
		if (string.IsNullOrEmpty (target))
			btnOk.gameObject.SetActive (false);
		else
			btnOk.gameObject.SetActive (true);
	}

	public void SetContent(string image_url)
	{
		imgurl = image_url;
        photoContent.init(image_url);
		photoContent.down(image_url);
		// The image is always sized to 548 by 769.
		photoContent.SetPhotoSize(new Vector2(548f, 769f));
	}
    public void SetButton(){

    }
	public override void Hide()
	{
        base.Hide();
        OffPnlView ();

		// The checkbox must be both visible and ticked, so a notice shown without it is never
		// added to the don't-show list.
		if (chkToday.gameObject.activeSelf && chkToday.value)
		{
            // popup stop
            PopupManager.instance.AddDontShowPopup(imgurl);
		}
    }

	void OnClickOk(GameObject go)
	{
		SoundManager.instance.Play(Sound.btn_click);
        uiMgr.HidePanel(viewType);

        PopupManager.instance.OnClosePopup("ok");
	}

	void OnClickBack(GameObject go)
	{
		SoundManager.instance.Play(Sound.btn_click);
        uiMgr.HidePanel(viewType);

        PopupManager.instance.OnClosePopup("back");
	}

	public void OnClickToday()
	{
		if (chkToday.value)
		{
			Debug.Log("true");
		}
		else
		{
			Debug.Log("false");
		}
	}
}
