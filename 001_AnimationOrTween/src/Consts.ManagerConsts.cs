public static partial class Consts
{
    /// <summary>
    /// Apart from STAGE_DATA_NAME and STAGE_DIR, every value is a bare name without slashes.
    /// </summary>
    public const string BACK_SCREEN_NAME = "BackScreen";
    public const string CAM_MANGER_NAME = "CamMgr";
    public const string PLAYER_INFO_NAME = "PlayerInfo";
    public const string SCENE_MANAGER_NAME = "SceneManager";
    public const string SOUND_MANAGER_NAME = "SoundManager";
    public const string SPRITE_MANAGER_NAME = "SpriteMgr";
    /// <summary>
    /// Equals STAGE_DIR plus stage.xml, so the two must change together; both begin with a slash.
    /// </summary>
    public const string STAGE_DATA_NAME = "/StageData/stage.xml";
    public const string STAGE_DIR = "/StageData/";
    /// <summary>
    /// StagesData has an s that the StageData folder in the two paths above lacks.
    /// </summary>
    public const string STAGES_DATA_NAME = "StagesData";
    public const string STATE_MANAGER_NAME = "StateMgr";
    public const string STORE_DATA_NAME = "StoreDatas";
    public const string TUTORIAL_MANAGER_NAME = "TutorialMgr";
    public const string UI_MANAGER_NAME = "UIMgr";
    public const string WORLD_MANAGER_NAME = "WorldMgr";
}
