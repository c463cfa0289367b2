/// <summary>
/// Twelve implicit values from 0 to 11; Common is the default.
/// </summary>
public enum TEXT_CATEGORY
{
    Common,
    Shop,
    Gacha,
    Tutorial,
    Character,
    Social,
    Induction,
    System,
    LineMsg,
    LoadingTip,
    MsgPopup,
    Title
}
