/// <summary>
/// Button rows of PopupManager's popups (see PopupData.buttonType).
/// </summary>
public static class BTN_TYPE
{
	public const string YesNo = "YesNo";
}
