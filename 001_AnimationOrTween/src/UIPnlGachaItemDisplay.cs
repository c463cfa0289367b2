/*
 * Shows the items of one gacha box in a row of slots, with paging only for the premium box.
 * SetGachaItemData stores the box code and list and sets the title and layout. It then hands off
 * to UpdateNormalGachaItem, which fills slots from index 0 without page buttons, or to
 * UpdatePremiumGachaItem, which shows a six-item page starting at startIndex and toggles Prev and
 * Next. The page buttons move startIndex by slotNum and redraw. LockPanel shows an overlay until
 * the next SetGachaItemData.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPnlGachaItemDisplay : UIPnlView
{
    public UIButton btnPrev;
    public UIButton btnNext;

    public UISprite imgTitle;
    /// <summary>
    /// Normal boxes can fill all seven slots; a premium page uses only the first six.
    /// </summary>
    public GachaSlot[] gachaSlots = new GachaSlot[7];
    public GameObject lockPanel;
    public GameObject pnlGachaSlot;
    public UISprite imgSeries;

    private string itemCode;
    private List<RandomBoxData> dataList;
    /// <summary>
    /// Premium page size; UpdatePremiumGachaItem sets it back to 6 on each call.
    /// </summary>
    private int slotNum = 6;
    /// <summary>
    /// Index into dataList of the first item on the current premium page; SetGachaItemData does not
    /// reset it.
    /// </summary>
    private int startIndex = 0;
    //-------------------------------------------------
    //	Method
    //-------------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        UIEventListener.Get( btnPrev.gameObject ).onClick -= this.OnBtnPrevPage;
        UIEventListener.Get( btnPrev.gameObject).onClick += this.OnBtnPrevPage;
        UIEventListener.Get( btnNext.gameObject ).onClick -= this.OnBtnNextPage;
        UIEventListener.Get( btnNext.gameObject ).onClick += this.OnBtnNextPage;
    }

    public void SetGachaItemData(string itemCode_p, List<RandomBoxData> dataList_p)
    {
        lockPanel.gameObject.SetActive(false);
        itemCode = itemCode_p;
        dataList = dataList_p;

        // The badge box ignores the list's contents: the list passed in is cleared and refilled,
        // so the caller's list object ends up holding six badge entries, charId 0 to 5, each at
        // the current badgeLevel.
        if ("R_Badge_01" == itemCode )
        {
            dataList.Clear();
            for (int i = 0; i < 6; ++i) 
            {
                RandomBoxData rData = new RandomBoxData();
                rData.itemCode      = "BADGE";
                rData.itemType      = RandomBoxData.ItemType.Badge;
                rData.charId        = i;
                rData.costumeId     = GameData.badgeLevel;
                dataList.Add(rData);
            }
    
        }
        
  
        imgSeries.gameObject.SetActive(false);
        // Default slot offset; the premium branch moves the slots to y -8 while the series image
        // is shown.
        pnlGachaSlot.transform.localPosition = new Vector3(0f, 15f, 0f);

        if (itemCode == "R_Premium_01")
        {
            imgSeries.gameObject.SetActive(true);
            pnlGachaSlot.transform.localPosition = new Vector3(0f, -8f, 0f);
            imgTitle.spriteName = "gachatitle_premium";
            UpdatePremiumGachaItem();
        }
        else if (itemCode == "R_Friend_01")
        {
            imgTitle.spriteName = "gachatitle_friends";
            UpdateNormalGachaItem();
        }
        else
        {
            imgTitle.spriteName = "gachatitle_normal";
            UpdateNormalGachaItem();
        }

        imgTitle.MakePixelPerfect();
    }

    public void LockPanel()
    {
        lockPanel.gameObject.SetActive(true);
    }

    private void UpdateNormalGachaItem()
    {
        btnPrev.gameObject.SetActive(false);
        btnNext.gameObject.SetActive(false);

        if (dataList == null) return;

        for (int i = 0; i < gachaSlots.Length; i++)
        {
            gachaSlots[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < gachaSlots.Length; i++)
        {
            // Slots past dataList.Count stay hidden, and items after the seventh are not shown.
            if (i >= dataList.Count) break;
            gachaSlots[i].gameObject.SetActive(true);
            gachaSlots[i].SetGachaItem(itemCode, dataList[i]);
        }
    }

    private void UpdatePremiumGachaItem()
    {
        if (dataList == null) return;

        slotNum = 6;      
        SetSeriesImage();

        if (startIndex == 0)
        {
            btnPrev.gameObject.SetActive(false);
        }
        else
        {
            btnPrev.gameObject.SetActive(true);
        }

        // Next is shown only while items remain past this page: with 14 items, startIndex 0 and 6
        // show it, while startIndex 12 hides it and fills slots 0 and 1 with items 12 and 13.
        if (startIndex + slotNum >= dataList.Count)
        {
            btnNext.gameObject.SetActive(false);
        }
        else
        {
            btnNext.gameObject.SetActive(true);
        }

        for (int i = 0; i < gachaSlots.Length; i++)
        {
            gachaSlots[i].gameObject.SetActive(false);
        }

        int cnt = 0;
        for (int i = startIndex; i < startIndex + slotNum; i++ )
        {
            if (i >= dataList.Count) break;
            gachaSlots[cnt].gameObject.SetActive(true);
            gachaSlots[cnt].SetGachaItem(itemCode, dataList[i]);
            cnt++;
        }
    }

    private void SetSeriesImage()
    {
        // The page number picks the series image: startIndex 0 gives series01, 6 gives series02,
        // and 12 or more gives series03.
        int series = startIndex / slotNum;
        if (series == 0)
        {
            imgSeries.spriteName = "img_gacha_series01";
        }
        else if (series == 1)
        {
            imgSeries.spriteName = "img_gacha_series02";
        }
        else
        {
            imgSeries.spriteName = "img_gacha_series03";
        }
    }

    private void OnBtnPrevPage(GameObject go)
    {
        // Going back is refused when it would make startIndex negative.
        if ((startIndex - slotNum) >= 0)
        {
            startIndex = startIndex - slotNum;
            UpdatePremiumGachaItem();
        }
    }

    private void OnBtnNextPage(GameObject go)
    {
        // Relies on UpdatePremiumGachaItem hiding Next on the last page to stop paging past the
        // list.
        startIndex = startIndex + slotNum;
        UpdatePremiumGachaItem();
    }
} // UIPnlGachaItemDisplay
