/// <summary>
/// Panel telling the player the current badge series is complete; Show activates it and fills its
/// labels from TextDatas, and Hide just deactivates it.
/// </summary>
public class UIPnlGachaBadgeCompleteInfo : UIPnlView
{
    public UILabel lblTextBadge;
    public UILabel lblTextSeries;
    public UILabel lblTextComplete;
    public UILabel lblTextSeriesComingSoon;
    public UILabel lblTextComingSoon;

    protected override void Awake()
    {
        base.Awake();
    }

    public void Show()
    {
        gameObject.SetActive(true);

        //텍스트
        lblTextBadge.text             = TextDatas.GetText(1020064);
        // One text template fills both series labels: with badgeLevel 2, "{count}" becomes "2" in
        // the first label and "3" in the coming-soon label.
        string strText      = TextDatas.GetText(1020082);
        strText                       = strText.Replace("{count}", GameData.badgeLevel.ToString());
        lblTextSeries.text            = strText;
        lblTextComplete.text          = TextDatas.GetText(1020086);
        strText                       = TextDatas.GetText(1020082);
        strText                       = strText.Replace("{count}", (GameData.badgeLevel + 1).ToString());
        lblTextSeriesComingSoon.text  = strText;
        lblTextComingSoon.text        = TextDatas.GetText(1020085);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
