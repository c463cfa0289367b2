/*
 * An equip slot in the character select panel. It shows a character and costume sprite, plus an
 * equip button whose sprite, along with the character's alpha, follows the State value. Awake
 * caches child widgets by name and hooks the click handlers, and Init then binds the owning panel
 * and the ids. A button click acts only while the character-select view is on top. Depending on
 * state, it equips through the panel, shows a message popup, or asks whether to open the gacha
 * screen, directly from stage select or by switching scenes first when in play.
 */
using UnityEngine;

public class UICharaEquipItem : MonoBehaviour 
{
	public enum State
	{
		EQUIPEED,
		CANT_EQUIP,
		CAN_EQUIP,
		GOTOSTORE,
	}

	int		_characterId;
	int		_costumeId;

	UISprite		_imgBtnEquip;

	GameObject		_btnEquip;
	UISprite		_imgCharacter;
	UISprite		_imgCondition;

	UIPnlCharacterSelect _pnlCharacterSelect;
	int		_slotNum;
	State	_state = State.CAN_EQUIP;

	Vector3 imgScale = new Vector3(0.9f, 0.9f, 0.9f);



	/// <summary>
	/// Alpha given to the character sprite when the state is GOTOSTORE.
	/// </summary>
	float alpah = 0.4f;


	public State state
	{
		get {
			return _state;
		}
		// Setting state refreshes the button sprite and dims the character to alpah only for
		// GOTOSTORE; every other state shows it at full alpha.
		set {
			_state = value;
			SetButtonImgage();
			
			if(_state != State.GOTOSTORE)
			{
				SetActiveCharacter(true);
			}
			else
			{
				SetActiveCharacter(false);
			}
		}
	}

	public int characterId
	{
		get {
			return _characterId;
		}
		set {
			_characterId = value;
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


	void Awake()
	{
		_btnEquip = transform.FindChild("btnEquip").gameObject;
		_imgBtnEquip = _btnEquip.transform.FindChild("imgBtn").GetComponent<UISprite>();
		_imgCharacter = transform.FindChild("imgChara").GetComponent<UISprite>();
		_imgCondition = transform.FindChild("goCondition").FindChild("imgCondition").GetComponent<UISprite>();


		// Removing before adding means the handler is never registered twice on the same listener.
		UIEventListener.Get(_btnEquip).onClick -= OnEquip;
		UIEventListener.Get(_btnEquip).onClick += OnEquip;

		UIEventListener.Get(_imgCharacter.gameObject).onClick -= OnCharaClick;
		UIEventListener.Get(_imgCharacter.gameObject).onClick += OnCharaClick;


		// The slot number comes from the second underscore-separated part of the object name, so
		// "item_3" gives 3. A name without an underscore, or with a non-number there, throws.
		string[] list = gameObject.name.Split('_');	
		_slotNum = int.Parse(list[1]);
	}
	public void Init(UIPnlCharacterSelect pnlCharacterSelect, int characterId, int costumeId)
	{
		_pnlCharacterSelect	= pnlCharacterSelect;
		_characterId		= characterId;
		_costumeId			= costumeId;
		
		SetCharacterImgage();
		SetCharacterCondition();
	}


	void Start () 
	{

	}

	void Update () 
	{

	}

	void SetButtonImgage()
	{
		if(state == State.CAN_EQUIP)
		{
			_btnEquip.gameObject.SetActive(true);
			_imgBtnEquip.spriteName = "Btn_EQuip";
		}
		else if(state == State.CANT_EQUIP)
		{
			_btnEquip.gameObject.SetActive(true);
			_imgBtnEquip.spriteName = "Btn_EQuip_d";
		}
		else if(state == State.EQUIPEED)
		{
			_btnEquip.gameObject.SetActive(true);
			_imgBtnEquip.spriteName = "Btn_EQuiped";
		}
		else if(state == State.GOTOSTORE)
		{
			// GOTOSTORE only swaps the sprite and does not activate the button.
			_imgBtnEquip.spriteName = "Btn_EQuip_buy";
		}
	}

	void SetCharacterImgage()
	{
		string image = CharacterDefine.CharacterImage(_characterId, _costumeId);

		if(_imgCharacter != null)
		{
			_imgCharacter.spriteName = image;
		}

		_imgCharacter.transform.localScale = imgScale;
	}




	public void SetActiveCharacter(bool isActive)
	{
		if(isActive)
		{
			Color col = _imgCharacter.color;
			col.a = 1.0f;
			_imgCharacter.color = col;
		}
		else if(!isActive)
		{
			Color col = _imgCharacter.color;
			col.a = alpah;
			_imgCharacter.color = col;
		}
	}

	void SetCharacterCondition()
	{
		// Conditions are looked up as five entries per character, so character 2 with costume 1
		// reads index 11.
		int index = (_characterId * 5) + _costumeId;
		StageInfo si = StagesData.instance.GetStage(GameData.playStageNumber);
		CharaCondition chreac = si.characterConds[index];

		_imgCondition.gameObject.SetActive(false);
	}


	public void OnEquip(GameObject go)
	{
		// Clicks are ignored unless the character-select view is the top view, so panels opened
		// over it do not trigger equips.
		if (!UIMgr.instance.IsTopView(UI_VIEW.CHARACTER_SELECT)) {
			return;
		}

		if(state == State.GOTOSTORE)
		{
			if(SceneManager.instance.state == SCENE_STATE.SELECT_STAGE)
			{
				// closeImmediate is set before the popup opens, and _showGachaMain changes panels
				// only when the answer is "yes".
				UIPnlReady.closeImmediate = true;
				PopupManager.instance.OpenPopup("Normal", "YesNo", string.Empty, TextDatas.GetText(1070014), _showGachaMain);
			}
			else if(SceneManager.instance.state == SCENE_STATE.PLAY)
			{
				PopupManager.instance.OpenPopup("Normal", "YesNo", string.Empty, TextDatas.GetText(1070014), delegateGotoLoby);
			}
		}
		else if (state == State.CAN_EQUIP)
		{
			_pnlCharacterSelect.ChangeCharacter(characterId, costumeId);	
			Messenger.Broadcast("ChangeCharacter");
		}
		else if (state == State.EQUIPEED)
		{
			// 既に装備中のキャラクターは選択出来ないようにする。
			PopupManager.instance.OpenPopup("Normal","OK", string.Empty, TextDatas.GetText(TEXT_CATEGORY.Character, 52),null);
		}
		else if (state == State.CANT_EQUIP)
		{
			PopupManager.instance.OpenPopup("Normal","OK", string.Empty, TextDatas.GetText(TEXT_CATEGORY.Character, 52),null);
		}
	}

	void _showGachaMain(string btnResult)
	{
		if(btnResult == "yes")
		{
			// UI
			UIMgr.instance.HidePanel (UI_VIEW.CHARACTER_SELECT);
			UIMgr.instance.HidePanel (UI_VIEW.READY);
			UIMgr.instance.ShowPanel (UI_VIEW.GACHA_MAIN);
			
		}
	}

	private void OnCharaClick( GameObject go )
	{
		if (!UIMgr.instance.IsTopView(UI_VIEW.CHARACTER_SELECT)) 
		{
			return;
		}
		
		SoundManager.instance.Play (Sound.btn_click);
		UIMgr.instance.ShowPanel (UI_VIEW.CHARACTER_INFO);
		UIpnlCharaInfo pnl = UIMgr.instance.GetpnlView (UI_VIEW.CHARACTER_INFO) as UIpnlCharaInfo;
		pnl.SetInfos (_characterId, _costumeId);
	}

	void delegateGotoLoby(string result)
	{
		if(result.Equals("yes"))
		{
			// The after-action is registered before the state change so the gacha panel opens once
			// stage select is reached.
			SceneManager.instance.RegisterAfterAction(SCENE_STATE.SELECT_STAGE, goGacha);
			SceneManager.instance.ChangeState(SCENE_STATE.SELECT_STAGE);
		}
	}

	void goGacha()
	{
		UIMgr.instance.ShowPanel(UI_VIEW.GACHA_MAIN);
	}
}
