/*
 * Opens one of three in-game info panels through UIMgr, fetches the panel's instance, sets its
 * info type and returns it for the caller to configure further.
 */
using System.Security.Cryptography;
using System.IO.Compression;
using HUTILITY;

public static class CreateGameInfo {
    public static UIpnlContinueItemInfo ShowContinueInfo(GAME_INFO_TYPE type) {
        UIMgr.instance.ShowPanel(UI_VIEW.CONTINUE_ITEM_INFO);

		UIpnlContinueItemInfo cii = UIMgr.instance.GetpnlView(UI_VIEW.CONTINUE_ITEM_INFO) as UIpnlContinueItemInfo;
        cii.type = type;

        return cii;
    }

    public static UIpnlUseItemInfo ShowUseItemInfo(GAME_INFO_TYPE type) {
        // Only the use-item panel plays a popup sound when it opens.
        SoundManager.instance.Play(Sound.item_popup);
        UIMgr.instance.ShowPanel(UI_VIEW.PLAY_USEITEM_INFO);

		UIpnlUseItemInfo uii = UIMgr.instance.GetpnlView(UI_VIEW.PLAY_USEITEM_INFO) as UIpnlUseItemInfo;
		uii.type = type;
		return uii;
    }

	public static UIPnlInGameInfo ShowGameInfo(GAME_INFO_TYPE type) {
		UIMgr.instance.ShowPanel(UI_VIEW.PLAY_INFO);

		UIPnlInGameInfo igi = UIMgr.instance.GetpnlView(UI_VIEW.PLAY_INFO) as UIPnlInGameInfo;

		igi.type = type;

		return igi;
	}
}
