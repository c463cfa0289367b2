/*
 * Shows one random-box reward: SetGachaItem stores the box code and reward data, shows exactly one
 * of three sprites and fills the name label. The static helpers turn a box code, item type,
 * character id and item code into a sprite name or display text, and they take no state from the
 * slot. A click reads the stored reward data: character rewards open the character info panel and
 * every other reward opens the "ItemInfo" popup with a pipe-separated code.
 */
using UnityEngine;

public class GachaSlot : MonoBehaviour {
    public UISprite imgItem;
    public UISprite imgGacha;
    public UISprite imgChar;
    public UILabel lblName;
    public UISprite imgBG;
    public UIButton btnSlot;

    private RandomBoxData randomBoxData;
    private string randomBoxitemCode;

    void Awake() {
        UIEventListener.Get(btnSlot.gameObject).onClick -= OnClickSlot;
        UIEventListener.Get(btnSlot.gameObject).onClick += OnClickSlot;
    }

    void Start () {
	}
	
    void Update()
    {
	
	}

    public void SetGachaItem(string randomBoxitemCode_p, RandomBoxData data)
    {
        randomBoxitemCode = randomBoxitemCode_p;
        randomBoxData = data;
        string imgName = string.Empty;
        string textName = string.Empty;

        // All three sprites are hidden first, so a reused slot shows only the one chosen below;
        // imgItem is the default target.
        imgItem.gameObject.SetActive(false);
        imgGacha.gameObject.SetActive(false);
        imgChar.gameObject.SetActive(false);
        UISprite sprite = imgItem;

        // The box code is checked before the item type, so every reward from "R_Badge_01",
        // including a character, is drawn on imgGacha.
        if (randomBoxitemCode == "R_Badge_01")
        {
            sprite = imgGacha;
            imgName = GetSpriteName(randomBoxitemCode, data.itemType, data.charId, data.costumeId, data.itemCode);
            textName = GetItemName(randomBoxitemCode, data.itemType, data.charId, data.itemCode);
        }
        else if (data.itemType == RandomBoxData.ItemType.Char)
        {
            sprite = imgChar;
            imgName = GetSpriteName(randomBoxitemCode, data.itemType, data.charId, data.costumeId, data.itemCode);
            textName = GetItemName(randomBoxitemCode, data.itemType, data.charId, data.itemCode);
        }
        else if (data.itemType == RandomBoxData.ItemType.Item || data.itemType == RandomBoxData.ItemType.Heart)
        {
            sprite = imgItem;
            imgName = GetSpriteName(randomBoxitemCode, data.itemType, data.charId, data.costumeId, data.itemCode);
            textName = GetItemName(randomBoxitemCode, data.itemType, data.charId, data.itemCode);
        }
        else
        {
            sprite = imgGacha;
            imgName = GetSpriteName(randomBoxitemCode, data.itemType, data.charId, data.costumeId, data.itemCode);
            textName = GetItemName(randomBoxitemCode, data.itemType, data.charId, data.itemCode);
        }

        sprite.gameObject.SetActive(true);
        sprite.spriteName = imgName;
        // The label is always upper-cased, whatever case the text data uses.
        lblName.text = textName.ToUpper();
    }

    /// <summary>
    /// Maps a reward to a sprite name. Characters use the character image for the given costume.
    /// Items resolve their store entry first and then look up the image by that entry's code, while
    /// Hearts look up the image by itemCode directly. Unlisted types return an empty string.
    /// </summary>
    public static string GetSpriteName(string randomBoxitemCode, RandomBoxData.ItemType type, int charId, int costumeId, string itemCode)
    {
        Debug.Log("test GetSpriteName " + type);
        if (type == RandomBoxData.ItemType.Char)
        {
            return CharacterDefine.CharacterImage(charId, costumeId);
        }
        else if (type == RandomBoxData.ItemType.Item)
        {
            StoreItemData data = StoreDatas.instance.GetStoreItem(itemCode);
            return ImageNameData.GetImage(data.itemCode);
        }
        else if (type == RandomBoxData.ItemType.Gold)
        {
            return "img_gacha_coinimg";
        }
        else if (type == RandomBoxData.ItemType.Badge)
        {
            // Inside "R_Badge_01" a badge icon is chosen per character id 0 to 6; any other id
            // leaves this branch and reaches the empty-string return at the end.
            if (randomBoxitemCode == "R_Badge_01")
            {
                if (charId == 0)
                {
                    return "Icon_T_00_00";
                }
                else if (charId == 1)
                {
                    return "Icon_T_01_00";
                }
                else if (charId == 2)
                {
                    return "Icon_T_02_00";
                }
                else if (charId == 3)
                {
                    return "Icon_T_03_00";
                }
                else if (charId == 4)
                {
                    return "Icon_T_04_00";
                }
                else if (charId == 5)
                {
                    return "Icon_T_05_00";
                }
                else if (charId == 6)
                {
                    return "Icon_T_06_00";
                }
            }
            else
            {
                return "icn_gacha_random_tiket";
            }
        }
        else if (type == RandomBoxData.ItemType.Ticket)
        {
            return "icn_gacha_episode_tiket";
        }
        else if (type == RandomBoxData.ItemType.Cube)
        {
            return "icn_gacha_item";
        }
        else if (type == RandomBoxData.ItemType.Heart)
        {
            return ImageNameData.GetImage(itemCode);
        }

        return string.Empty;
    }

    /// <summary>
    /// Both name helpers delegate to TextDatas; GetItemGetName also passes costumeId, which
    /// GetItemName does not.
    /// </summary>
    public static string GetItemName(string randomBoxitemCode, RandomBoxData.ItemType type, int charId, string itemCode) {
        return TextDatas.GetRandomBoxItemName(randomBoxitemCode, type, charId, itemCode);
    }

    public static string GetItemGetName(string randomBoxitemCode, RandomBoxData.ItemType type, int charId, int costumeId, string itemCode) {
        return TextDatas.GetRandomBoxItemNameGet(randomBoxitemCode, type, charId, costumeId, itemCode);
    }

    private void OnClickSlot(GameObject go) {
        // A click before SetGachaItem has run finds no data and does nothing.
        if (randomBoxData == null) {
            return;
        }
        if (randomBoxData.itemType == RandomBoxData.ItemType.Char) {
            UIMgr.instance.ShowPanel(UI_VIEW.CHARACTER_INFO, null, null);
            UIpnlCharaInfo pnl = UIMgr.instance.GetpnlView(UI_VIEW.CHARACTER_INFO) as UIpnlCharaInfo;
            pnl.SetInfos(randomBoxData.charId, randomBoxData.costumeId);
        } else {
            // Fields are joined with "|"; for example, item code "A" from box "R_Badge_01" with
            // character 3 gives "A|info|R_Badge_01|3".
            string infoCode = randomBoxData.itemCode + "|info|" + randomBoxitemCode + "|" + randomBoxData.charId.ToString();
            PopupManager.instance.OpenPopup("ItemInfo", "None", string.Empty, string.Empty, infoCode, null);
        }
    }
}
