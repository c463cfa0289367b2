/// <summary>
/// Six implicit values from 0 to 5; CreatePowerBlock is the default.
/// </summary>
public enum CharaSkillKind
{
    CreatePowerBlock,
    BreakNormalBlock,
    BreakPowerBlock,
    RemoveObstacle,
    ChangeColor,
    GetGoldBlock
}
