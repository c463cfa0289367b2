public static partial class Consts
{
    /// <summary>
    /// Every value ends in a slash so a file name can be appended directly, and each PREFABS_ path
    /// begins with PREFABS_DIR_PATH.
    /// </summary>
    public const string PREFABS_DIR_PATH = "Prefabs/";
    public const string PREFABS_G_CHARACTER_PATH = "Prefabs/GachaCharacter/";
    public const string PREFABS_MANAGER_PATH = "Prefabs/Manager/";
    public const string PREFABS_UI_PATH = "Prefabs/UI/";
    public const string PREFABS_WORLDMAP_PATH = "Prefabs/WorldMap/";
    public const string EFFECT_DIR_PATH = "Effect/";
    public const string PREFABS_CHARACTER_PATH = "Prefabs/Character/";
}
