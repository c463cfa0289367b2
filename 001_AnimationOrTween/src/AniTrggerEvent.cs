/// <summary>
/// Gives eight names explicit integers in groups by tens: 0–1, 10–11, 20–21, 30 and 40.
/// </summary>
public enum AniTrggerEvent
{
    ContinueMakeBlock = 0,
    EndContinueMakeBlock = 1,
    EndInfobarBeginAni = 10,
    PlayRecoveryEffect = 11,
    EndRecordAni = 20,
    EndChangeRankingAni = 21,
    RemoveBlockWithEffect = 30,
    EndCutSceneAni = 40,
}
