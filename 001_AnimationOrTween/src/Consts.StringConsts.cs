public static partial class Consts
{
    /// <summary>
    /// Each value is identical to its constant's name.
    /// </summary>
    public const string INVITE_REWARD_IMG_URL = "INVITE_REWARD_IMG_URL";
    public const string RAND_BOX_BANNER = "RAND_BOX_BANNER";
    public const string RAND_BOX_HELP = "RAND_BOX_HELP";
}
