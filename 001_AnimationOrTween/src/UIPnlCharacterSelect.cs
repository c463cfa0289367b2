/*
 * Runs a character select panel with four equipped slots at the top and a scrollable grid of every
 * character and costume below. After Show, the first Update snapshots the current slot contents
 * and selects slot 0. It then broadcasts ChangeCharacter, which reaches OnChageCharacter
 * (registered in Start) and refreshes the slots and the grid states. ChangeCharacter writes a
 * character and costume into PlayerInfo for the selected slot. On Hide with the ready view on top,
 * the four slots are compared with the snapshot, and the full list goes to the server only when
 * something changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPnlCharacterSelect : UIPnlView
{
    /// <summary>
    /// Equip grid row width: three slots in each Item row.
    /// </summary>
    private const int ONE_LINE_ESLOT_COUNT = 3;
    public GameObject btnBack;
    /// <summary>
    /// The four top slots, filled from the children Slot_00 to Slot_03; the loops over them are
    /// fixed at 4.
    /// </summary>
    private UICharaSlot[] _charaSlots = new UICharaSlot[4];
    private UICharaEquipItem[] _charaEquipSlots;
    public UILabel lblTextTotal;
    public UILabel lblTotalStarPoint;
    /// <summary>
    /// Index of the highlighted top slot. -1 means none, and ChangeCharacter then does nothing.
    /// </summary>
    public int selectSlotId = -1;
    public ToolTip toolTip;
    private PlayerInfo _playerInfo;
    /// <summary>
    /// Copies of the four slot contents taken in InitCharaSlots, which Hide compares against the
    /// current data.
    /// </summary>
    private List<CharaData> prevCharaDatas = new List<CharaData>();
    /// <summary>
    /// While false, the next Update rebuilds the slots; Hide clears it so each showing starts
    /// fresh.
    /// </summary>
    private bool isInit;
    /// <summary>
    /// Tooltip offsets per top slot, indexed by the slotNum given to OnToolTip, so slotNum must be
    /// 0 to 3.
    /// </summary>
    private Vector3[] tooltipPos = new Vector3[]
    {
        new Vector3(-170f, -117f, 0f),
        new Vector3(-67f, -117f, 1f),
        new Vector3(27f, -117f, 1f),
        new Vector3(140f, 0f, 1f)
    };

    protected override void Awake()
    {
        base.Awake();
        this.InitCharaSlotObjs();
        this.InitCharaEquipSlotObjs();
        this.toolTip = base.transform.FindChild("tooltip").GetComponent<ToolTip>();
        // Removing before adding keeps a single OnBack subscription on the back button even if one
        // was already attached.
        UIEventListener.Get(this.btnBack).onClick = (UIEventListener.VoidDelegate)Delegate.Remove(UIEventListener.Get(this.btnBack).onClick, new UIEventListener.VoidDelegate(this.OnBack));
        UIEventListener.Get(this.btnBack).onClick = (UIEventListener.VoidDelegate)Delegate.Combine(UIEventListener.Get(this.btnBack).onClick, new UIEventListener.VoidDelegate(this.OnBack));
    }

    private void InitCharaSlotObjs()
    {
        Transform transform = base.transform.FindChild("CharacterSlots");
        this._charaSlots[0] = transform.FindChild("Slot_00").GetComponent<UICharaSlot>();
        this._charaSlots[1] = transform.FindChild("Slot_01").GetComponent<UICharaSlot>();
        this._charaSlots[2] = transform.FindChild("Slot_02").GetComponent<UICharaSlot>();
        this._charaSlots[3] = transform.FindChild("Slot_03").GetComponent<UICharaSlot>();
    }

    private void InitCharaEquipSlotObjs()
    {
        Transform grid = base.transform.FindChild("ScrollView").FindChild("UIGrid");
        int slotIndex = 0;
        // Example: maxCharaCount 12 gives 4 rows, Item_00 to Item_03. Each row supplies Slot_00 to
        // Slot_02 in order, so slotIndex walks from 0 to 11 row by row.
        int rowCount = PlayerInfo.instance.maxCharaCount / ONE_LINE_ESLOT_COUNT;
        this._charaEquipSlots = new UICharaEquipItem[PlayerInfo.instance.maxCharaCount];
        for (int i = 0; i < rowCount; i++)
        {
            Transform parent;
            // Row names are two digits wide: Item_09 is followed by Item_10.
            if (i < 10)
            {
                parent = grid.FindChild(string.Format("Item_0{0}", i));
            }
            else
            {
                parent = grid.FindChild(string.Format("Item_{0}", i));
            }
            for (int j = 0; j < ONE_LINE_ESLOT_COUNT; j++)
            {
                this._charaEquipSlots[slotIndex] = parent.FindChild(string.Format("Slot_0{0}", j)).GetComponent<UICharaEquipItem>();
                slotIndex++;
            }
        }
    }

    private void Start()
    {
        // Start runs before the first Update, so _playerInfo is set before Update calls
        // InitCharaSlots.
        if (this._playerInfo == null)
        {
            this._playerInfo = PlayerInfo.instance;
        }
        Messenger.AddListener("ChangeCharacter", new Callback(this.OnChageCharacter));
    }

    public override void Show(string dataStr, Dictionary<string, string> options)
    {
        base.Show(dataStr, options);
        SoundManager.instance.PlayBGM(Bgm.chara);
        this.uiMgr.OnBackScreen();
        base.gameObject.SetActive(true);
        this.toolTip.gameObject.SetActive(false);
        // The tutorial check runs as a coroutine that waits one frame, so it happens after this
        // panel has been activated.
        base.StartCoroutine(this.lobytutorial());
        this.lblTextTotal.text = TextDatas.GetText(1000099);
    }

    private IEnumerator lobytutorial()
    {
        yield return null;
        if (TutorialMgr.instance.IsLobyStage())
        {
            this.uiMgr.ShowPanel(UI_VIEW.TUTORIAL, null, null);
            TutorialMgr.instance.NextLobyTutorialStep();
        }
        yield break;
    }

    public override void Hide()
    {
        base.Hide();
        SoundManager.instance.PlayBGM(Bgm.loby);
        // Makes the next showing redo the snapshot and the selection in Update.
        this.isInit = false;
        this.OffPnlView();
        // The equip request is only sent when the ready view is on top, and only when at least one
        // slot's character type or costume differs from the snapshot. The list always holds the
        // string IDs of all four slots, in slot order.
        if (this.uiMgr.IsTopView(UI_VIEW.READY))
        {
            UIPnlReady uIPnlReady = this.uiMgr.GetpnlView(UI_VIEW.READY) as UIPnlReady;
            bool flag = false;
            List<string> list = new List<string>();
            for (int i = 0; i < 4; i++)
            {
                CharaData charaSlotsData = this._playerInfo.GetCharaSlotsData(i);
                uIPnlReady.SetCharaInfo();
                string characterStringID = CharacterDefine.GetCharacterStringID(charaSlotsData.charaTypeId, charaSlotsData.costumeId);
                list.Add(characterStringID);
                if (this.prevCharaDatas[i].charaTypeId != charaSlotsData.charaTypeId || this.prevCharaDatas[i].costumeId != charaSlotsData.costumeId)
                {
                    flag = true;
                }
            }
            if (flag)
            {
                LormevexServer.instance.SendEquipCharacter(list);
            }
        }
    }

    private void OnEnable()
    {
        // Refreshes the star total each time the panel becomes active.
        PlayerInfo instance = PlayerInfo.instance;
        this.SetStarPoint(instance.totalStarPoint);
    }

    private void InitCharaSlots()
    {
        // Clearing first keeps the snapshot at exactly four entries, index-aligned with the slots
        // that Hide compares.
        this.prevCharaDatas.Clear();
        for (int i = 0; i < 4; i++)
        {
            CharaData charaSlotsData = this._playerInfo.GetCharaSlotsData(i);
            // The snapshot is a separate CharaData filled by Copy, so it is not the same object
            // that PlayerInfo keeps changing.
            CharaData charaData = new CharaData();
            charaData.Copy(charaSlotsData);
            this.prevCharaDatas.Add(charaData);
            this._charaSlots[i].Init(this, i, charaSlotsData.charaTypeId, charaSlotsData.costumeId);
        }
    }

    private void SetCharaSlots()
    {
        for (int i = 0; i < 4; i++)
        {
            CharaData charaSlotsData = this._playerInfo.GetCharaSlotsData(i);
            this._charaSlots[i].ChangeCharacter(charaSlotsData.charaTypeId, charaSlotsData.costumeId);
        }
    }

    /// <summary>
    /// Gives each grid entry one state: equipped, not owned (go to store), or owned. An owned entry
    /// is CANT_EQUIP when its character type is equipped somewhere and the selected slot holds a
    /// different type; otherwise it is CAN_EQUIP. Example: if the selected slot holds type 2,
    /// another owned costume of type 2 stays CAN_EQUIP, while an owned type 4 worn by another slot
    /// is CANT_EQUIP.
    /// </summary>
    private void SetCharaEquipSlots()
    {
        for (int i = 0; i < PlayerInfo.instance.maxCharaCount; i++)
        {
            // Grid index i holds character i % 6 in costume i / 6, six to a costume: index 7 gives
            // character 1 in costume 1.
            int characterId = i % GameMessage.NPC.CHARA_TYPE_CNT;
            int costumeId = i / GameMessage.NPC.CHARA_TYPE_CNT;
            this._charaEquipSlots[i].Init(this, characterId, costumeId);
            if (this._playerInfo.IsCharaEquipped(characterId, costumeId))
            {
                this._charaEquipSlots[i].state = UICharaEquipItem.State.EQUIPEED;
            }
            else if (!this._playerInfo.IsCharaBelongTo(characterId, costumeId))
            {
                this._charaEquipSlots[i].state = UICharaEquipItem.State.GOTOSTORE;
            }
            else
            {
                int charaTypeId = -1;
                if (this.selectSlotId != -1)
                {
                    charaTypeId = this._charaSlots[this.selectSlotId].charaTypeId;
                }
                if (this._playerInfo.IsCharaTypeEqupped(characterId) && charaTypeId != characterId)
                {
                    this._charaEquipSlots[i].state = UICharaEquipItem.State.CANT_EQUIP;
                }
                else
                {
                    this._charaEquipSlots[i].state = UICharaEquipItem.State.CAN_EQUIP;
                }
            }
        }
    }

    private void Update()
    {
        if (!this.isInit)
        {
            this.InitCharaSlots();
            this.ChangeSelectCharacter(0);
            Messenger.Broadcast("ChangeCharacter");
            this.SetCharaEquipSlots();
            this.isInit = true;
        }
    }

    public void SetStarPoint(int starPoint)
    {
        this.lblTotalStarPoint.text = starPoint.ToString();
    }

    public void ChangeSelectCharacter(int slotId)
    {
        // Choosing the already selected slot does nothing; otherwise the old slot's highlight is
        // cleared before the new one is set.
        if (this.selectSlotId == slotId)
        {
            return;
        }
        if (this.selectSlotId != -1)
        {
            this._charaSlots[this.selectSlotId].IsChangeSelect = false;
        }
        this.selectSlotId = slotId;
        this._charaSlots[this.selectSlotId].IsChangeSelect = true;
    }

    /// <summary>
    /// Only changes PlayerInfo for the selected slot; the slots and grid are redrawn when
    /// OnChageCharacter runs.
    /// </summary>
    public void ChangeCharacter(int characterId, int costumeId)
    {
        if (this.selectSlotId != -1)
        {
            this._playerInfo.SetCharaEquipped(this.selectSlotId, characterId, costumeId);
        }
    }

    private void OnChageCharacter()
    {
        this.SetCharaSlots();
        this.SetCharaEquipSlots();
    }

    public void OffScroll()
    {
        // Acts on the first UIScrollView found on this object or its children.
        UIScrollView componentInChildren = base.transform.GetComponentInChildren<UIScrollView>();
        componentInChildren.enabled = false;
    }

    public void OnScroll()
    {
        UIScrollView componentInChildren = base.transform.GetComponentInChildren<UIScrollView>();
        componentInChildren.enabled = true;
    }

    private void OnBack(GameObject go)
    {
        // Clicks are ignored while another view is on top of this one.
        if (!this.uiMgr.IsTopView(this.viewType))
        {
            return;
        }
        SoundManager.instance.Play(Sound.btn_cancel);
        this.uiMgr.HidePanel(UI_VIEW.CHARACTER_SELECT);
    }

    /// <summary>
    /// Takes only y from the caller's world position and keeps the tooltip's own x and z, then
    /// lifts it 100 local units. The slot's tooltipPos entry is passed to ShowTip.
    /// </summary>
    public void OnToolTip(Vector3 postion, int slotNum, string text)
    {
        float y = postion.y;
        Vector3 position = this.toolTip.transform.position;
        position.y = y;
        this.toolTip.transform.position = position;
        Vector3 localPosition = this.toolTip.transform.localPosition;
        localPosition.y += 100f;
        this.toolTip.transform.localPosition = localPosition;
        this.toolTip.ShowTip(text, this.tooltipPos[slotNum], false);
    }
}
