/*
 * Lets the player pick the game language from four toggles. Show reads the saved choice, falling
 * back to the language currently in use, and checks the matching toggle. Tapping a toggle opens a
 * Yes/No confirmation in that language's font; "yes" saves the choice and restarts the
 * application, while "no" restores the toggles. When the panel finishes hiding it writes the
 * selection to PlayerInfo and advances LoginManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupLangSetting : UIPnlView {
    public GameObject btnBack;
    public UIToggle chkEnglish;
    public UIToggle chkJapan;
    public UIToggle chkThailand;
    public UIToggle chkTaiwan;



    string selectLang = string.Empty;
    string _checkedLang = string.Empty;

    protected override void Awake() {
        base.Awake();

        // btnBack is looked up again by child name, so the child object named btnBack is wired
        // regardless of what was assigned in the inspector.
        btnBack = transform.FindChild("btnBack").gameObject;
        UIEventListener.Get(btnBack).onClick -= OnBack;
        UIEventListener.Get(btnBack).onClick += OnBack;

        UIEventListener.Get(chkEnglish.gameObject).onClick -= OnClickLangSelect;
        UIEventListener.Get(chkEnglish.gameObject).onClick += OnClickLangSelect;

       
        UIEventListener.Get(chkJapan.gameObject).onClick -= OnClickLangSelect;
        UIEventListener.Get(chkJapan.gameObject).onClick += OnClickLangSelect;

        UIEventListener.Get(chkThailand.gameObject).onClick -= OnClickLangSelect;
        UIEventListener.Get(chkThailand.gameObject).onClick += OnClickLangSelect;

        UIEventListener.Get(chkTaiwan.gameObject).onClick -= OnClickLangSelect;
        UIEventListener.Get(chkTaiwan.gameObject).onClick += OnClickLangSelect;
    }

    // Use this for initialization
    void Start() {

    }



    public override void Show(string dataStr, Dictionary<string, string> options) {
        base.Show(dataStr, options);

        this.transform.localScale = uiMgr.initScale;
        uiMgr.OnBackScreen();
        this.gameObject.SetActive(true);

        StartCoroutine(ShowAnimation());

        selectLang = PlayerInfo.instance.selectedLanguage;
        if(string.IsNullOrEmpty(selectLang)) {
            selectLang = LanguageManager.currentLanguage;
        }

        SetLanguageInfo();
    }

    /// <summary>
    /// Chinese is shown on the Taiwan toggle, and any unrecognised or empty value falls back to
    /// English; for example a stored "Korean" checks the English toggle.
    /// </summary>
    void SetLanguageInfo() {
        if(selectLang == SystemLanguage.English.ToString()) {
            chkEnglish.value = true;
        } else if(selectLang == SystemLanguage.Japanese.ToString()) {
            chkJapan.value = true;
        } else if(selectLang == SystemLanguage.Chinese.ToString()) {
            chkTaiwan.value = true;
        } else if(selectLang == SystemLanguage.Thai.ToString()) {
            chkThailand.value = true;
        } else {
            chkEnglish.value = true;
        }
    }

    IEnumerator ShowAnimation() {
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", uiMgr.normalScale, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        yield return new WaitForSeconds(0.5f);
    }

    public override void Hide() {
        base.Hide();
        StartCoroutine(HideAnimation());
    }

    /// <summary>
    /// The selection is saved and LoginManager.NextStep called only after the 0.5 s tween and
    /// OffPnlView, so the next login step starts once the panel is gone.
    /// </summary>
    IEnumerator HideAnimation() {
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", uiMgr.initScale, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
        yield return new WaitForSeconds(0.5f);
        OffPnlView();

        PlayerInfo.instance.selectedLanguage = selectLang;

        LoginManager.instance.NextStep();
    }

    void Update() {
        
    }


    public void OnClickLangSelect(GameObject go) {
        Debug.Log("test OnClickLangSelect " + go.name);

        // The common popup's font is switched to the tapped language before the confirmation
        // opens, so the prompt is rendered in that language's font; OnChangeLanguage switches it
        // back afterwards.
        UIPnlView pnl = UIMgr.instance.GetpnlView(UI_VIEW.COMMON_POPUP);

        // A toggle with an unexpected name leaves English as the pending choice and opens no
        // confirmation.
        _checkedLang = SystemLanguage.English.ToString();

        if(go.name == "chkEnglish") {
            LanguageManager.instance.ChangeFontByLanguage(pnl.gameObject, LanguageManager.LANG.ENGLISH);
            PopupManager.instance.OpenPopupNow("Normal", "YesNo", string.Empty, TextDatas.LANGUAGE_CHANGE_EN,string.Empty, OnChangeLanguage);
            _checkedLang = SystemLanguage.English.ToString();
        } else if(go.name == "chkJapan") {
            LanguageManager.instance.ChangeFontByLanguage(pnl.gameObject, LanguageManager.LANG.JAPAN);
            PopupManager.instance.OpenPopupNow("Normal", "YesNo", string.Empty, TextDatas.LANGUAGE_CHANGE_JP, string.Empty, OnChangeLanguage);
            _checkedLang = SystemLanguage.Japanese.ToString();
        } else if(go.name == "chkTaiwan") {
            LanguageManager.instance.ChangeFontByLanguage(pnl.gameObject, LanguageManager.LANG.TAIWAN);
            PopupManager.instance.OpenPopupNow("Normal", "YesNo", string.Empty, TextDatas.LANGUAGE_CHANGE_TW, string.Empty, OnChangeLanguage);
            _checkedLang = SystemLanguage.Chinese.ToString();
        } else if(go.name == "chkThailand") {
            LanguageManager.instance.ChangeFontByLanguage(pnl.gameObject, LanguageManager.LANG.THAILAND);
            PopupManager.instance.OpenPopupNow("Normal", "YesNo", string.Empty, TextDatas.LANGUAGE_CHANGE_TH, string.Empty, OnChangeLanguage);
            _checkedLang = SystemLanguage.Thai.ToString();
        }
	}

    /// <summary>
    /// On "yes" each of the four languages saves the choice and restarts through SceneManager; any
    /// other answer rechecks the toggle for the unchanged selectLang. In both cases the common
    /// popup font is then reset to LanguageManager.setLang.
    /// </summary>
    public void OnChangeLanguage(string btnResut) {
        if(btnResut == "yes") {
            selectLang = _checkedLang;
            PlayerInfo.instance.selectedLanguage = selectLang;

            if(selectLang == SystemLanguage.English.ToString()) {
                SceneManager.instance.OnRestartApplication("yes");
            } else if(selectLang == SystemLanguage.Japanese.ToString()) {
                SceneManager.instance.OnRestartApplication("yes");
            } else if(selectLang == SystemLanguage.Thai.ToString()) {
                SceneManager.instance.OnRestartApplication("yes");
            } else if(selectLang == SystemLanguage.Chinese.ToString()) {
                SceneManager.instance.OnRestartApplication("yes");
            }

        } else {
            SetLanguageInfo();
        }

        UIPnlView pnl = UIMgr.instance.GetpnlView(UI_VIEW.COMMON_POPUP);
        LanguageManager.instance.ChangeFontByLanguage(pnl.gameObject, LanguageManager.setLang);

    }

    /// <summary>
    /// In a dev build, backing out forces Korean and restarts; otherwise the panel just hides, and
    /// HideAnimation saves selectLang and advances the login flow.
    /// </summary>
    void OnBack(GameObject go) {
        if(!uiMgr.IsTopView(viewType)) { return; }

        
        SoundManager.instance.Play(Sound.btn_cancel);
        uiMgr.HidePanel(UI_VIEW.POPUP_LANG_SETTING);


        // 다국어 지원. 각 언어 버전에서도 패치 이슈 발생 수가 있어서 한국어 기본으로 잠시 설정. 
        if(LineManager.instance.devbuild) {
            LanguageManager.setLang = LanguageManager.LANG.KOREAN;
            selectLang = SystemLanguage.Korean.ToString();
            SceneManager.instance.OnRestartApplication("yes");
        }


    }
}
