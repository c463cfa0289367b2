/// <summary>
/// Panel listing a gacha box's unlock requirements: Show fills the labels and turns each clear mark
/// on or off, and Hide deactivates the panel.
/// </summary>
public class UIPnlGachaLockInfo : UIPnlView
{
    public UISprite imgSeriesClearmark;
    public UILabel lblStarNum;
    public UISprite imgStarClearmark;

    public UILabel lblTextRequired;
    public UILabel lblTextComplete;
    public UILabel lblTextSeries;
    public UILabel lblTextClearStar;

    protected override void Awake()
    {
        base.Awake();
    }

    public void Show(string randomBoxItemCode, bool hasAllRandomBoxChar)
    {
        gameObject.SetActive(true);
        StoreItemData storeData = StoreDatas.instance.GetStoreItem(randomBoxItemCode);

        // With no store entry for the code, the panel is still activated, but its labels and marks
        // keep their previous values.
        if (storeData == null) return;

        PlayerInfo info = PlayerInfo.instance;
        
        lblTextRequired.text  = TextDatas.GetText(1020000);   
        string strText = TextDatas.GetText (1020082);

        // Only these two codes set the series label, and any other code leaves its previous text;
        // the count is inserted with a leading space.
        if (randomBoxItemCode == "R_Normal_02")
        {
            strText = TextDatas.GetText (1020082);
            strText = strText.Replace ("{count}", " 1");   
            lblTextSeries.text = strText;
        }
        else if (randomBoxItemCode == "R_Badge_01")
        {
            strText = TextDatas.GetText (1020082);
            strText = strText.Replace ("{count}", " 2");   
            lblTextSeries.text = strText;
        }

        lblTextComplete.text  = TextDatas.GetText(1020086);
        lblTextClearStar.text = TextDatas.GetText(1020087);
        

        // The series mark is shown only when the caller reports that all of the box's characters
        // are owned.
        imgSeriesClearmark.gameObject.SetActive(true);
        if (hasAllRandomBoxChar == false)
        {
            imgSeriesClearmark.gameObject.SetActive(false);
        }

        lblStarNum.text = storeData.need_star.ToString();
        imgStarClearmark.gameObject.SetActive(true);
        // The star mark needs totalStarPoint of at least need_star: with need_star 30, a total of
        // 29 hides it and 30 shows it.
        if (info.totalStarPoint < storeData.need_star)
        {
            imgStarClearmark.gameObject.SetActive(false);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);   
    }
} // UIPnlGachaLockInfo
