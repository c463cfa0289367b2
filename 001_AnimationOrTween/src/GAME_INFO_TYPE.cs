/// <summary>
/// Ten implicit values from 0 to 9; CONTINUE_CREATE_BLOCK is the default value.
/// </summary>
public enum GAME_INFO_TYPE
{
    CONTINUE_CREATE_BLOCK,
    CONTINUE_RECOVERY_CHARACTER,
    ITEM_ADD_MOVE,
    ITEM_RECOVERY_BLOCK,
    ITEM_REMOVE_BLOCK,
    ITEM_SHUFFLE,
    ITEM_SWITCH_BLOCK,
    ITEM_TOPPING,
    ITEM_ADD_BOMB_COUNT,
    NOTIECE_MOVE_COUNT
}
