/*
 * Shows a one-button notice for clearing every episode: Show scales the panel from uiMgr.initScale
 * up to normalScale over 0.5 s with an overshooting ease, dims the background and fills the label
 * from the text table, and the OK button hides the panel and hands control back to StageManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupEpisodeClearAll : UIPnlView {
    public UIButton btnOk;
    public UILabel lblText;

    string itemCode;

    /// <summary>
    /// Removing the handler before adding it keeps a repeated Awake from registering OnClickOk
    /// twice.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        UIEventListener.Get(btnOk.gameObject).onClick -= OnClickOk;
        UIEventListener.Get(btnOk.gameObject).onClick += OnClickOk;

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

        SetInfo();
    }

    IEnumerator ShowAnimation() {
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", uiMgr.normalScale, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        yield return new WaitForSeconds(0.5f);
    }

    public override void Hide() {
        base.Hide();
        uiMgr.OffBackScreen(false);
        this.gameObject.SetActive(false);
    }

    IEnumerator HideAnimation() {
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", uiMgr.initScale, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
        yield return new WaitForSeconds(0.5f);
        uiMgr.OffBackScreen(false);
        this.gameObject.SetActive(false);
    }


    void SetInfo() {
        lblText.text = TextDatas.GetText(1070003);

    }

    public void OnClickOk(GameObject go) {
        // Clicks are ignored unless this panel is the top view, so a popup opened over it cannot
        // be dismissed through this button.
        if(!uiMgr.IsTopView(viewType) ) { return; }
        SoundManager.instance.Play(Sound.btn_click);
        uiMgr.HidePanel(this.viewType);
        StageManager.instacne.OnCloseEpisodeClearPopup();
    }



}
