/// <summary>
/// version is const, so referencing code embeds its value when compiled.
/// </summary>
public static class DevInfo
{
    public const string version = "0.0.1";
}
