public static partial class Consts
{
    public const string BGM_PATH = "Sounds/Bgm/";
    public const string SOUND_PATH = "Sounds/Snd/";
    public const string EFFECT_CHARACTER_PATH = "Effect/Character/";
    /// <summary>
    /// Composite format string: string.Format(CHARACTER_MODEL_PATH_FORMAT, "Cat") gives
    /// "Character/Cat/Model/".
    /// </summary>
    public const string CHARACTER_MODEL_PATH_FORMAT = "Character/{0}/Model/";
    public const string TEXTURE_CHARACTER_PATH = "Textures/Character/";
    /// <summary>
    /// Its value is its own name rather than an address.
    /// </summary>
    public const string RESOURCE_DOWN_URL = "RESOURCE_DOWN_URL";
}
