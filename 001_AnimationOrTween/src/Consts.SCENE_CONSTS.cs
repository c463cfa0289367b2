public static partial class Consts
{
    public const string GLOBAL_OBJ_NAME = "GlobalObject";
    /// <summary>
    /// The SCENE_ values are bare names without path or extension; comparing strings against them
    /// is case-sensitive, so they must be matched exactly as written.
    /// </summary>
    public const string SCENE_CUTSCENE = "CutScene";
    public const string SCENE_GAME = "Game";
    public const string SCENE_INIT = "Init";
    public const string SCENE_LOADING = "Loading";
    public const string SCENE_LOADLEVEL_SCENE = "LoadLevelScene";
    public const string SCENE_STAGE_SELECT = "StageSelect";
    public const string SCENE_TITLE = "Title";
    public const string SCENE_WORLD_SELECT = "WorldSelect";
}
