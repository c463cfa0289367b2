public static partial class Consts
{
    /// <summary>
    /// Each value repeats its constant's name, so the string reads the same wherever it appears;
    /// being const, the strings are embedded into callers at compile time, so changing one means
    /// rebuilding every assembly that uses it.
    /// </summary>
    public const string ACCEPT_MAIL = "ACCEPT_MAIL";
    public const string AchieveScore = "AchieveScore";
    /// <summary>
    /// BUY_ITEM is a prefix of the three BUY_ITEM_ values below, so a prefix match on it would also
    /// catch all of them.
    /// </summary>
    public const string BUY_ITEM = "BUY_ITEM";
    public const string BUY_ITEM_CONTINUE = "BUY_ITEM_CONTINUE";
    public const string BUY_ITEM_INGAME_USE = "BUY_ITEM_INGAME_USE";
    public const string BUY_ITEM_RANDOMBOX = "BUY_ITEM_RANDOMBOX";
    public const string ChangeCharacter = "ChangeCharacter";
    public const string ClickGachaItem = "ClickGachaItem";
    public const string DownloadPercent = "DownloadPercent";
    public const string EpisodeOpen = "EpisodeOpen";
    public const string FINISH_GAME = "FINISH_GAME";
    public const string GOODS_INFO = "GOODS_INFO";
    public const string HideTooltip = "HideTooltip";
    public const string INVITED_LIST = "INVITED_LIST";
    public const string INVITE_FRIEND = "INVITE_FRIEND";
    public const string InitComplete = "InitComplete";
    public const string LoadingState = "LoadingState";
    public const string MAIL_LIST = "MAIL_LIST";
    public const string OpenEpisodeStage = "OpenEpisodeStage";
    public const string PLAY_GAME = "PLAY_GAME";
    public const string RefreshInGameItemInfo = "RefreshInGameItemInfo";
    public const string RefreshMoneyInfo = "RefreshMoneyInfo";
    /// <summary>
    /// Unlike the others, this value and the next four start with a lowercase letter, and ordinary
    /// C# string equality is case-sensitive, so any code matching these strings must use exactly
    /// this case.
    /// </summary>
    public const string RefreshMoveCount = "refreshMoveCount";
    public const string RefreshMyGachaInfo = "refreshMyGachaInfo";
    public const string RefreshScore = "refreshScore";
    public const string RefrshGoalCount = "refrshGoalCount";
    public const string RefrshItemNum = "refrshItemNum";
    public const string SEND_MAIL = "SEND_MAIL";
    public const string STAGE_SCORE_LIST = "STAGE_SCORE_LIST";
    public const string UpdateMailCount = "UpdateMailCount";
    public const string UpdateStageOnFriend = "UpdateStageOnFriend";
}
