/*
 * A list-grid row for one store item: setData takes a StoreItemData, finds the player's owned
 * entry in StoreDatas.instance.myItemDic, and SetItemInfo lays out name or quantity, price and
 * currency icon, special-offer badge, bonus text and whether buying is allowed. OnClickBuy checks
 * funds for items other than inGameItem and StartItem, then routes by type: GoldItem and HeartItem
 * go through a YesNo popup into BuyItemNow, RubyItem goes straight to BuyRubyNow, and other types
 * open an "ItemSale" popup. OnClickInfo places a tooltip above or below the row and raises it over
 * the top panel. A "BUY_ITEM" message refreshes heart rows and the owned count of the matching
 * item.
 */
using System;
using UnityEngine;

public class UIShopItem : UIListGridItemBase
{
	public UILabel lblItemName;

	public UILabel lblQuentity;

	public UILabel lblAmount;

	public UILabel lblPrice;

	public UILabel lblSale;

	public UILabel lblBonus;

	public UILabel lblSaleCount;

	public UISprite imgIcon;

	public UISprite imgCoin;

	public UISprite imgSpecialOffer;

	public GameObject pnlBonus;

	public GameObject pnlSale;

	public GameObject pnlAmount;

	public GameObject pnlSaleCount;

	public UIImageButton btnBuy;

	public UIButton btnInfo;

	public ToolTip toolTip;

	private StoreItemData itemData;

	/// <summary>
	/// The player's owned entry for the same itemCode, null when none is held.
	/// </summary>
	private StoreItemData myItem;

	public override void setData(object obj)
	{
		itemData = (StoreItemData)obj;
		myItem = null;
		if (StoreDatas.instance.myItemDic.ContainsKey(itemData.itemCode))
		{
			myItem = StoreDatas.instance.myItemDic[itemData.itemCode];
		}
		SetItemInfo();
	}

	private void SetItemInfo()
	{
		toolTip.gameObject.SetActive(false);
		lblQuentity.gameObject.SetActive(false);
		lblItemName.gameObject.SetActive(false);
		// The bonus panel's x is reset to -10 on every call and only RubyItem moves it to -50, so
		// a row set again for another type does not keep the ruby offset.
		Vector3 localPosition = pnlBonus.transform.localPosition;
		localPosition.x = -10f;
		pnlBonus.transform.localPosition = localPosition;
		// Gold and ruby packs show "X " plus the comma-formatted quantity; every other type shows
		// its localized name instead.
		if (itemData.type == "GoldItem")
		{
			lblItemName.gameObject.SetActive(false);
			lblQuentity.gameObject.SetActive(true);
			lblQuentity.text = "X " + Util.GetCommaScore(itemData.quentity);
		}
		else if (itemData.type == "RubyItem")
		{
			localPosition.x = -50f;
			pnlBonus.transform.localPosition = localPosition;
			lblItemName.gameObject.SetActive(false);
			lblQuentity.gameObject.SetActive(true);
			lblQuentity.text = "X " + Util.GetCommaScore(itemData.quentity);
		}
		else
		{
			lblItemName.gameObject.SetActive(true);
			lblItemName.text = TextDatas.GetItemName(itemData.itemCode, true);
		}
		pnlAmount.gameObject.SetActive(false);
		Debug.Log("test UIShopItem item " + itemData.itemCode + " " + itemData.quentity);
		btnInfo.gameObject.SetActive(false);
		// The info button is shown only for inGameItem, StartItem and HeartItem.
		if (((itemData.type == "inGameItem") || (itemData.type == "StartItem")) || (itemData.type == "HeartItem"))
		{
			btnInfo.gameObject.SetActive(true);
		}
		pnlSaleCount.SetActive(false);
		// Sale count reads e.g. "X3" for quentity 3; the owned amount appears only when myItem
		// exists.
		if ((itemData.type == "inGameItem") || (itemData.type == "StartItem"))
		{
			pnlSaleCount.SetActive(true);
			lblSaleCount.text = "X" + itemData.quentity;
			if (myItem != null)
			{
				pnlAmount.gameObject.SetActive(true);
				lblAmount.text = Util.GetCommaScore(myItem.quentity);
			}
		}
		imgCoin.gameObject.SetActive(true);
		localPosition = lblPrice.transform.localPosition;
		localPosition.x = -8f;
		lblPrice.transform.localPosition = localPosition;
		// Ruby packs are priced in cash: the displayPrice from productInfoDic under p_code is
		// preferred, with displayCash as fallback, the coin icon is hidden and the label moves
		// from -8 to -22.
		if (itemData.type == "RubyItem")
		{
			localPosition.x = -22f;
			lblPrice.transform.localPosition = localPosition;
			imgCoin.gameObject.SetActive(false);
			if (LineManager.instance.productInfoDic.ContainsKey(itemData.p_code))
			{
				ProductInfo info = LineManager.instance.productInfoDic[itemData.p_code];
				lblPrice.text = info.displayPrice;
				Debug.Log("callback_getProductsInfo 1 " + lblPrice.text);
			}
			else
			{
				lblPrice.text = itemData.displayCash;
				Debug.Log("callback_getProductsInfo 2 " + lblPrice.text);
			}
		}
		else
		{
			lblPrice.text = Util.GetCommaScore(itemData.price);
		}
		if (!string.IsNullOrEmpty(ImageNameData.GetImage(itemData.itemCode)))
		{
			imgIcon.spriteName = ImageNameData.GetImage(itemData.itemCode);
		}
		// Only "GOLD" and "RUBY" set the coin sprite; any other price type keeps the sprite
		// already on it.
		if (itemData.priceType == "GOLD")
		{
			imgCoin.spriteName = "Icon_SGold";
		}
		if (itemData.priceType == "RUBY")
		{
			imgCoin.spriteName = "Icon_SRuby";
		}
		imgSpecialOffer.gameObject.SetActive(false);
		// A value other than BEST, HOT or NEW still shows the badge but leaves its sprite
		// unchanged.
		if (!string.IsNullOrEmpty(itemData.specialOffer))
		{
			imgSpecialOffer.gameObject.SetActive(true);
			if (itemData.specialOffer == "BEST")
			{
				imgSpecialOffer.spriteName = "icn_best";
			}
			if (itemData.specialOffer == "HOT")
			{
				imgSpecialOffer.spriteName = "icn_hot";
			}
			if (itemData.specialOffer == "NEW")
			{
				imgSpecialOffer.spriteName = "icn_new";
			}
		}
		pnlBonus.SetActive(false);
		// The bonus is written first and desc overwrites it, so with bonus 10 and a non-empty desc
		// the desc is shown.
		if (itemData.bonus > 0)
		{
			pnlBonus.SetActive(true);
			lblBonus.text = string.Format(TextDatas.SHOP_ITEM_BONUS, itemData.bonus);
		}
		if (!string.IsNullOrEmpty(itemData.desc))
		{
			pnlBonus.SetActive(true);
			lblBonus.text = itemData.desc;
		}
		pnlSale.SetActive(false);
		btnBuy.isEnabled = true;
		// H_Full is blocked when hearts are -1 or at max, the free-play items when hearts are -1,
		// and H_Slot_01 when maxHeartCount is 8.
		if (itemData.itemCode == "H_Full")
		{
			if ((PlayerInfo.instance.heart == -1) || (PlayerInfo.instance.heart >= PlayerInfo.instance.maxHeartCount))
			{
				btnBuy.isEnabled = false;
			}
		}
		else if ((itemData.itemCode == "H_FreePlay_01") || (itemData.itemCode == "H_FreePlay_02"))
		{
			if (PlayerInfo.instance.heart == -1)
			{
				btnBuy.isEnabled = false;
			}
		}
		else if ((itemData.itemCode == "H_Slot_01") && (PlayerInfo.instance.maxHeartCount == 8))
		{
			btnBuy.isEnabled = false;
		}
	}

	private void OnClickBuy(GameObject go)
	{
		SoundManager.instance.Play(Sound.btn_click);
		// Clicks do nothing while a "Normal" popup is already open.
		if (!PopupManager.instance.IsPopupOpen("Normal"))
		{
			PlayerInfo instance = PlayerInfo.instance;
			// In-game and start items skip the fund check here; they go to the ItemSale popup
			// below.
			if ((itemData.type != "inGameItem") && (itemData.type != "StartItem"))
			{
				// Too little gold opens a YesNo popup whose answer goes to
				// UIMgr.instance.OpenShopGold instead of buying.
				if ((itemData.priceType == "GOLD") && (itemData.price > instance.gold))
				{
					PopupManager.instance.OpenPopup("Normal", "YesNo", string.Empty, TextDatas.GetText(1010064), new Action<string>(UIMgr.instance.OpenShopGold));
					return;
				}
				if ((itemData.priceType == "RUBY") && (itemData.price > instance.ruby))
				{
					PopupManager.instance.OpenPopup("Normal", "YesNo", string.Empty, TextDatas.GetText(1010065), new Action<string>(UIMgr.instance.OpenShopRuby));
					return;
				}
			}
			if (itemData.type == "GoldItem")
			{
				string msg = string.Empty;
				// A missing text key leaves the message empty; "{count}" becomes the price and
				// "{count2}" the comma-formatted quantity.
				if (GameData.textDatas.ContainsKey("1100007"))
				{
					msg = GameData.textDatas["1100007"];
				}
				msg = msg.Replace("{count}", itemData.price.ToString());
				msg = msg.Replace("{count2}", Util.GetCommaScore(itemData.quentity));
				PopupManager.instance.OpenPopup("Normal", "YesNo", string.Empty, msg, new Action<string>(BuyItemNow));
			}
			else if (itemData.type == "RubyItem")
			{
				BuyRubyNow("yes");
			}
			else if (itemData.type == "HeartItem")
			{
				string str2 = string.Empty;
				if (itemData.itemCode == "H_Full")
				{
					if (GameData.textDatas.ContainsKey("1100002"))
					{
						str2 = GameData.textDatas["1100002"];
					}
					PopupManager.instance.OpenPopup("Normal", "YesNo", string.Empty, str2, new Action<string>(BuyItemNow));
				}
				else
				{
					// Ruby-priced heart items use text 1100018 and others 1100020, both filled
					// with price and item name.
					if (itemData.priceType == "RUBY")
					{
						if (GameData.textDatas.ContainsKey("1100018"))
						{
							str2 = GameData.textDatas["1100018"];
						}
					}
					else if (GameData.textDatas.ContainsKey("1100020"))
					{
						str2 = GameData.textDatas["1100020"];
					}
					str2 = str2.Replace("{count}", Util.GetCommaScore(itemData.price));
					str2 = str2.Replace("{item}", TextDatas.GetItemName(itemData.itemCode, false));
					PopupManager.instance.OpenPopup("Normal", "YesNo", string.Empty, str2, new Action<string>(BuyItemNow));
				}
			}
			else
			{
				// Other types hand their itemCode to the ItemSale popup, which is given no
				// callback here.
				PopupManager.instance.OpenPopup("ItemSale", "YesNo", string.Empty, string.Empty, itemData.itemCode, null);
			}
		}
	}

	private void BuyItemNow(string btnResult)
	{
		if (btnResult == "yes")
		{
			// The four heart items disable the button as soon as the purchase is confirmed; the
			// next BUY_ITEM runs SetItemInfo on heart rows and sets it again from the heart
			// counts.
			if (((itemData.itemCode == "H_Full") || (itemData.itemCode == "H_FreePlay_01")) || ((itemData.itemCode == "H_FreePlay_02") || (itemData.itemCode == "H_Slot_01")))
			{
				btnBuy.isEnabled = false;
			}
			LormevexServer.instance.SendBuyItem(itemData.itemCode, itemData.priceType, itemData.price, itemData.quentity, null);
		}
	}

	private void BuyRubyNow(string btnResult)
	{
		if (btnResult == "yes")
		{
			// OnClickBuy calls this with "yes" directly, so ruby purchases are sent without a
			// confirmation popup.
			LormevexServer.instance.SendBuyRuby(itemData.itemCode, itemData.priceType, itemData.price, itemData.quentity);
		}
	}

	private void OnClickInfo(GameObject go)
	{
		SoundManager.instance.Play(Sound.btn_click);
		string itemDesc = TextDatas.GetItemDesc(itemData.itemCode);
		Debug.Log("test " + base.transform.position);
		// Hides any tooltip already showing before this row's tooltip opens.
		Messenger.Broadcast("HideTooltip");
		// A row whose world y is above -0.5 gets the tooltip below it at local y -125; lower rows
		// get it above at 200, with the last ShowTip argument flipped.
		if (base.transform.position.y > -0.5f)
		{
			toolTip.transform.localPosition = new Vector3(0f, -125f, 0f);
			toolTip.ShowTip(itemDesc, new Vector3(-160f, 41f, 0f), true);
		}
		else
		{
			toolTip.transform.localPosition = new Vector3(0f, 200f, 0f);
			toolTip.ShowTip(itemDesc, new Vector3(-160f, -116f, 0f), false);
		}
		// One above UIMgr.instance.topPanelDepth so the tooltip draws over the other panels.
		int topPanelDepth = UIMgr.instance.topPanelDepth + 1;
		UIPanel component = toolTip.gameObject.GetComponent<UIPanel>();
		component.depth = topPanelDepth;
	}

	private void _onItemBuy(string buttonStr)
	{
		// Only a "buy" result starts the purchase, passing null as the clicked object, which
		// OnClickBuy does not read.
		if (buttonStr == "buy")
		{
			OnClickBuy(null);
		}
	}

	private void Start()
	{
		LanguageManager.instance.ChangeAtlasByLanuage(base.gameObject);
		// Subscribes so a completed purchase updates this row.
		Messenger.AddListener<string>("BUY_ITEM", new Callback<string>(Noti_BuyItem));
	}

	protected override void initAwake()
	{
		// Removing each handler before adding keeps a repeated initAwake from attaching it twice.
		UIEventListener.Get(btnBuy.gameObject).onClick -= new UIEventListener.VoidDelegate(OnClickBuy);
		UIEventListener.Get(btnBuy.gameObject).onClick += new UIEventListener.VoidDelegate(OnClickBuy);

		UIEventListener.Get(btnInfo.gameObject).onClick -= new UIEventListener.VoidDelegate(OnClickInfo);
		UIEventListener.Get(btnInfo.gameObject).onClick += new UIEventListener.VoidDelegate(OnClickInfo);
	}

	private void Noti_BuyItem(string itemCode)
	{
		// itemData is null until setData has run, so messages arriving earlier are ignored.
		if (itemData != null)
		{
			// Any purchase refreshes heart rows, since heart counts decide whether their buy
			// buttons are enabled.
			if (itemData.type == "HeartItem")
			{
				SetItemInfo();
			}
			if (itemCode == itemData.itemCode)
			{
				// The owned count is shown from the myItem captured in setData, and only when one
				// was found.
				if (((itemData.type == "inGameItem") || (itemData.type == "StartItem")) && (myItem != null))
				{
					pnlAmount.gameObject.SetActive(true);
					lblAmount.text = Util.GetCommaScore(myItem.quentity);
				}
			}
		}
	}

	/// <summary>
	/// Shop rows have no photo to load.
	/// </summary>
	public override void setPhotoLoad()
	{
	}
}
