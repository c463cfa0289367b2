/*
 * Shows the panel announcing an unlocked character. Awake fills any reference left unset in the
 * inspector by looking up a child by name, then subscribes the back button. SetInfos pulls the
 * name, skill text and sprite from CharacterDefine. Show plays the unlock sound and raises the
 * panel above the others, while Hide deactivates it at once with no animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPnlUnLockChara : UIPnlView
{
    public GameObject btnBack;
    public GameObject imgLight;

    public UISprite imgChara;

    public UILabel lblCharaName;
    public UILabel lblCongratulation;
    public UILabel lblSkillName;
    public UILabel lblSkillDesc;

	protected override void Awake()
	{
        base.Awake();

        // FindChild returns null for a missing child, so a renamed child makes the following
        // .gameObject or GetComponent call throw.
        if (btnBack == null)
            btnBack = transform.FindChild("btnBack").gameObject;
        if (imgLight == null)
            imgLight = transform.FindChild("imgLightUnLock").gameObject;

        if (imgChara == null)
            imgChara = transform.FindChild("imgChara").GetComponent<UISprite>();

        if (lblCharaName == null)
            lblCharaName = transform.FindChild("lblCharaName").GetComponent<UILabel>();
        if (lblCongratulation == null)
            lblCongratulation = transform.FindChild("lblCongratulation").GetComponent<UILabel>();
        if (lblSkillName == null)
            lblSkillName = transform.FindChild("lblSkillName").GetComponent<UILabel>();
        if (lblSkillDesc == null)
            lblSkillDesc = transform.FindChild("lblSkillDesc").GetComponent<UILabel>();

        UIEventListener.Get( btnBack ).onClick -= OnBack;
        UIEventListener.Get( btnBack ).onClick += OnBack;
	}

    public override void Show(string dataStr, Dictionary<string, string> options)
    {
        // The base Show shifts the panel depths above the current top before activation.
        base.Show(dataStr, options);

        SoundManager.instance.Play(Sound.unlock_character);

        this.gameObject.SetActive(true);
        uiMgr.OnBackScreen();
    }

    public override void Hide()
    {
        base.Hide();
        // Restores the panel depths, turns the back screen off and deactivates the panel in one
        // step.
        OffPnlView();
    }


	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    void OnEnable()
    { 
        
    }

    /// <summary>
    /// Sets the name, skill description and image only. Callers set the skill name and
    /// congratulation labels through their own setters.
    /// </summary>
    public void SetInfos( int charaTypeId, int costumeId )
    {
		
        string charaName = CharacterDefine.GetFullName( charaTypeId, costumeId );		
        SetCharaName( charaName );

        string skillDesc = CharacterDefine.GetSkillInfo( charaTypeId, costumeId );
        SetSkillDescription( skillDesc );

        SetCharacterImage( charaTypeId, costumeId );
    }

    public void SetCharacterImage( int charaTypeId, int costumeId )
    {
        string spriteName = CharacterDefine.CharacterImage( charaTypeId, costumeId );
        imgChara.spriteName = spriteName;

        // Resizes the sprite to the native size of its new image.
        imgChara.MakePixelPerfect();
    }

    public void SetCharaName( string text )
    {
        lblCharaName.text = text;
    }

    public void SetCongurationText( string text )
    {
        lblCongratulation.text = text;
    }

    public void SetSkillName( string text )
    {
        lblSkillName.text = text;
    }

    public void SetSkillDescription( string text )
    {
        lblSkillDesc.text = text;
    }

    public void OnBack(GameObject go)
    {
        if (!UIMgr.instance.IsTopView(viewType))
            return;

        SoundManager.instance.Play(Sound.btn_cancel);
        // Hides by this panel's own viewType rather than a fixed constant.
        uiMgr.HidePanel(viewType);
    }
}
