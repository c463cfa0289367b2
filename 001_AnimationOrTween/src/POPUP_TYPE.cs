/// <summary>
/// Popup types of PopupManager (see PopupData.type).
/// </summary>
public static class POPUP_TYPE
{
	public const string Normal = "Normal";
}
