/// <summary>
/// Six-digit values; gacha/loby and main/fever are consecutive pairs.
/// </summary>
public enum Bgm
{
    chara = 100000,
    title = 200000,
    gacha = 300000,
    loby = 300001,
    main = 400000,
    fever = 400001,
}
