/// <summary>
/// Numbers twenty names contiguously from 0 to 19, so each integer in that range casts to exactly
/// one member.
/// </summary>
public enum AnimationKind
{
    BIG = 0,
    CLEAR = 1,
    DANCE = 2,
    EATTING = 3,
    FAT = 4,
    GAMEOVER = 5,
    GLOOMY_MAX = 6,
    GLOOMY_REACT = 7,
    GLOOMY_WALK = 8,
    GLOOMY_DOWN = 9,
    HAPPY_MAX = 10,
    HAPPY_REACT = 11,
    HAPPY_WALK = 12,
    IDLE = 13,
    KNOCKDOWN = 14,
    RANDOM1 = 15,
    RANDOM2 = 16,
    REST = 17,
    START = 18,
    WALK = 19,
}
