/*
 * Declares the set of login and notice states that NetworkManager receives. It holds the game
 * version and server URL set on the component, and exposes a read-only static instance backed by
 * _instance.
 */
using UnityEngine;
using MiniJSON;

public class PandoraManager : MonoBehaviour
{
	public enum PandoraState
	{
		NONE,
		READY_CYRONEX_NOTICE,
		SHOW_LOGIN_BTN,
		KAKAO_LOGIN,
		KAKAO_AUTH,
		KAKAO_MYINFO,
		KAKAO_FRIENDLIST,
		KAKAO_LOGIN_COMPLETE,
		KAKAO_LOGOUT,
		KAKAO_UNREGIST,
		DEVICE_LOGIN
	}
	
	public string gameVersion;
	public string gameServerURL;
	
	private static PandoraManager _instance;
	
	public static PandoraManager instance
	{
		get
		{
			return _instance;
		}
	}
	
	public void goMarket()
	{
	}
}
