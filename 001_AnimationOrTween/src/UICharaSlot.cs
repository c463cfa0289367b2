/*
 * A team slot in the character select panel, showing the slot's character and costume sprite, a
 * change button and a selection highlight. Awake caches child widgets and hooks the clicks, Start
 * spawns a particle effect under fxSpawn, and Init binds the owning panel, the slot id and the
 * ids. Setting IsChangeSelect switches the button sprite, highlight image and particle effect on
 * or off, so Start must have created the effect first. Clicking the change button asks the panel
 * to select this slot and broadcasts "ChangeCharacter"; clicking the character opens the info
 * panel.
 */
using UnityEngine;

public class UICharaSlot : MonoBehaviour 
{
	int		_charaTypeId;
	int		_costumeId;
	bool	_isChangeSelect;
	int		_slotId;

	UIPnlCharacterSelect	_pnlCharacterSelect;

	GameObject				_btnChange;
	UISprite				_imgBtn;
	UISprite				_imgCharacter;
	UISprite				_imgEffect;
	UISprite				_imgCondition;
	
	GameObject				_fxSpawn;
	ParticleSystem			_fxEffect;


	Vector3 imgScale = new Vector3(0.9f, 0.9f, 0.9f);



	void Awake()
	{
		_btnChange		= transform.FindChild("btnChange").gameObject;
		_imgBtn			= _btnChange.transform.FindChild("imgBtn").GetComponent<UISprite>();
		_imgCharacter	= transform.FindChild("imgCharacter").GetComponent<UISprite>();
		_imgEffect		= transform.FindChild("imgEffect").GetComponent<UISprite>();

		_fxSpawn		= transform.FindChild("fxSpawn").gameObject;	
		// The highlight image starts hidden until SelectChange enables it.
		_imgEffect.enabled = false;

		_imgCondition	= transform.FindChild("goCondition").FindChild("imgCondition").GetComponent<UISprite>();


		UIEventListener.Get(_btnChange).onClick -= OnChange;
		UIEventListener.Get(_btnChange).onClick += OnChange;

		UIEventListener.Get(_imgCharacter.gameObject).onClick -= OnCharaClick;
		UIEventListener.Get(_imgCharacter.gameObject).onClick += OnCharaClick;
	}

	void Start()
	{
		string resourcePath = "Effect/UI/fx_ui_char_select";

		GameObject go = Util.CreateGameObject(_fxSpawn, (GameObject)Resources.Load(resourcePath, typeof(GameObject)));	

		// The modifier targets the character sprite with type FRONT, setting the particles' render
		// order relative to that sprite.
		RenderQueueModifier renderqueue = go.AddComponent<RenderQueueModifier>();

		renderqueue.m_target = _imgCharacter;
		renderqueue.m_type = RenderQueueModifier.RenderType.FRONT;

		_fxEffect = go.GetComponent<ParticleSystem>();
		
		// The effect is scaled uniformly by Util's UI-to-world factor.
		float scale = Util.GetConvertUIToWorldScale();
		_fxEffect.transform.localScale  = new Vector3(scale, scale, scale);


		// The effect stays inactive until SelectChange turns it on and plays it.
		_fxEffect.gameObject.SetActive(false);
	}

	void Update()
	{

	}

	public void Init(UIPnlCharacterSelect pnlCharacterSelect, int slotId, int characterId, int costumeId)
	{
		_pnlCharacterSelect	= pnlCharacterSelect;
		_slotId				= slotId;
		_charaTypeId		= characterId;
		_costumeId			= costumeId;
		
		SetCharacterImgage();
		SetCharacterCondition();
	}

	public int charaTypeId
	{
		get {
			return _charaTypeId;
		}
		set {
			_charaTypeId = value;
			SetCharacterImgage();
			SetCharacterCondition();
		}
	}

	public int costumeId
	{
		get {
			return _costumeId;
		}
		set {
			_costumeId = value;
			SetCharacterImgage();
			SetCharacterCondition();
		}
	}

	public bool IsChangeSelect
	{
		get {
			return _isChangeSelect;
		}
		set {
			_isChangeSelect = value;

			if(_isChangeSelect)
			{
				SelectChange();
			}
			else
			{
				DeSelectChange();
			}
		}
	}

	void SelectChange()
	{
		_imgBtn.spriteName = "Btn_ChangeDisable";

		_imgEffect.enabled = true;

		_fxEffect.gameObject.SetActive(true);
		// Play(true) also plays any child particle systems.
		_fxEffect.Play(true);
	}

	void DeSelectChange()
	{
		_imgBtn.spriteName = "Btn_ChangeDefault";

		_imgEffect.enabled = false;


		_fxEffect.gameObject.SetActive(false);
	}

	/// <summary>
	/// Unlike the property setters, this sets both ids before refreshing once.
	/// </summary>
	public void ChangeCharacter(int characterId, int costumeId)
	{
		_charaTypeId		= characterId;
		_costumeId			= costumeId;

		SetCharacterImgage();
		SetCharacterCondition();
	}


	void SetCharacterImgage()
	{
		string image = CharacterDefine.CharacterImage(_charaTypeId, _costumeId);
		_imgCharacter.spriteName = image;
		_imgCharacter.transform.localScale = imgScale;
	}

	void SetCharacterCondition()
	{
		// Uses the same five-per-character layout as the equip items, so character 1 with costume
		// 3 reads index 8.
		int index = (_charaTypeId * 5) + _costumeId;
		StageInfo si = StagesData.instance.GetStage(GameData.playStageNumber);
		CharaCondition chreac = si.characterConds[index];

		_imgCondition.gameObject.SetActive(false);
	}


	public void OnChange(GameObject go)
	{
		if (!UIMgr.instance.IsTopView(UI_VIEW.CHARACTER_SELECT)) 
		{
			return;
		}

		SoundManager.instance.Play (Sound.btn_click);
		// The panel learns which slot is being changed before the "ChangeCharacter" listeners run.
		_pnlCharacterSelect.ChangeSelectCharacter(_slotId);
		Messenger.Broadcast("ChangeCharacter");
	}

	private void OnCharaClick( GameObject go )
	{
		if (!UIMgr.instance.IsTopView(UI_VIEW.CHARACTER_SELECT)) {
			return;
		}

		SoundManager.instance.Play (Sound.btn_click);
		UIMgr.instance.ShowPanel (UI_VIEW.CHARACTER_INFO);
		UIpnlCharaInfo pnl = UIMgr.instance.GetpnlView (UI_VIEW.CHARACTER_INFO) as UIpnlCharaInfo;
		pnl.SetInfos (_charaTypeId, _costumeId);
	}
}
