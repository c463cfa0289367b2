/*
 * Shows the character the player has just obtained. Show reads the character and costume from the
 * CHAR_GET option and fills the name label and portrait through CharacterDefine. It then scales
 * the panel from the UI manager's initial scale up to its normal scale. Hide scales it back down
 * first, and only after that drops the back screen and turns the panel off, so the shrink stays
 * visible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class PopupCharGet : UIPnlView
{
	
	public GameObject btnBack;
	public UISprite imgCharacter;
	public UILabel lblCharaName;
	
	int _characterId = 0;
	int _costumeId = 0;
	
	protected override void Awake()
	{
		base.Awake();
		
		
		UIEventListener.Get(btnBack).onClick -= OnBack;
		UIEventListener.Get(btnBack).onClick += OnBack;
	}
	// Use this for initialization
	void Start () {
		
	}
	
	public override void Show(string dataStr, Dictionary<string, string> options)
	{
		base.Show(dataStr, options);
		
		this.transform.localScale = this.uiMgr.initScale;
		uiMgr.OnBackScreen();
		
		this.gameObject.SetActive(true);
		StartCoroutine(this.ShowAnimation());
		
		// The option must be present and must hold a type key, an underscore and a costume number.
		// For "key_3" the key goes to GetCharacterTypeId and the costume becomes 3. A missing key
		// or a costume that is not a number throws.
		string txt = options["CHAR_GET"];
		string[] values = txt.Split('_');
		int charType = CharacterDefine.GetCharacterTypeId(values[0]);
		int costume = int.Parse(values[1]);
		SetInfos(charType, costume);
		
	}
	
	IEnumerator ShowAnimation()
	{
		
		iTween.ScaleTo(
			this.gameObject,
			iTween.Hash(
			"scale", this.uiMgr.normalScale,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutBack
			)
			);
		
		yield return new WaitForSeconds(0.5f);
		
	}
	
	public override void Hide()
	{
		base.Hide();
		
		// The panel stays active until HideAnimation finishes its 0.5 second shrink.
		StartCoroutine(this.HideAnimation());
	} 
	
	IEnumerator HideAnimation()
	{
		
		iTween.ScaleTo(
			this.gameObject,
			iTween.Hash(
			"scale", this.uiMgr.initScale,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeInBack
			)
			);
		
		
		yield return new WaitForSeconds(0.5f);
		
		uiMgr.OffBackScreen(false);
		this.gameObject.SetActive(false);
	}
	
	public void SetInfos(int charaTypeId, int costumeId)
	{
		_characterId = charaTypeId;
		_costumeId = costumeId;
		
		lblCharaName.text = CharacterDefine.GetFullName(_characterId, _costumeId);
		imgCharacter.spriteName = CharacterDefine.CharacterImage(_characterId, _costumeId);
		
	}
	
	
	
	void OnEnable()
	{
	}
	
	
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public void OnBack(GameObject go)
	{
		
		
		if(this.uiMgr.IsTopView(this.viewType) == false)
		{
			return;
		}
		
		SoundManager.instance.Play(Sound.btn_cancel);
		this.uiMgr.HidePanel(this.viewType);
		// Also tells PopupManager that a popup closed, passing an empty result.
		PopupManager.instance.OnClosePopup(string.Empty);
	}
}
