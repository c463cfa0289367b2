/*
 * A single persistent manager drives login and startup as a numbered chain of steps. LoginStart
 * sets the user ID and the first step, then calls NextStep. Each NextStep call runs the current
 * step, advances the counter, and calls itself again only when that step finished right away.
 * Steps that start a request or show a popup stop the chain, and it resumes only when NextStep is
 * called again. Guest logins skip the friend requests, and the test-login mode skips the first
 * three steps.
 */
using UnityEngine;
using System;
using JsonFx.Json;

public class LoginManager : MonoBehaviour {
	/// <summary>
	/// Set by the first instance to wake; any later copy destroys itself in Awake.
	/// </summary>
	public static LoginManager instance = null;

	/// <summary>
	/// Index of the step NextStep runs next. Every call advances it, so NextStep must be called
	/// exactly once per finished step, or a step is skipped.
	/// </summary>
	int step;
	public string userId = "7001";
	
	void Awake()
	{
		if ( instance == null )
		{
			instance = this;
			DontDestroyOnLoad( gameObject );
		}
		else
		{
			// Removes the duplicate at once, so only one manager survives scene loads.
			DestroyImmediate(gameObject);
		}
	}

	public void LoginStart()
	{
		step = 0;

		if ( LineManager.instance.testLogin )
		{
			// Test login starts at step 3, which skips Init, Login and the profile copy in step 2,
			// so the generated ID below stays as the user ID.
			step = 3;
			string loginId = PlayerPrefs.GetString( "testLoginID" );
			if ( string.IsNullOrEmpty(loginId) )
			{
				// Ticks plus 0–999, kept to eight digits. For example, ticks ending 123456789 plus
				// 5 give 23456794, so the ID is "testID_23456794". It is saved, so later runs
				// reuse it.
				long time = (DateTime.Now.Ticks + UnityEngine.Random.Range(0,1000))%100000000;
				loginId = "testID_" + time.ToString();
				PlayerPrefs.SetString( "testLoginID", loginId );
			}
			userId = loginId;
		}
		// Set before the chain starts so later steps have an ID. Step 2 replaces it with the mid
		// from the LineManager user.
		GameData.localUser.userID = userId;

		NextStep();
	}

	public void NextStep()
	{
		// True when the step finished synchronously, which makes NextStep recurse straight into
		// the following step.
		bool cont = false;
		switch( step )
		{
		case 0:
			Messenger.Broadcast<string>("LoadingState", TextDatas.GetText(1070015));
			LineManager.instance.Init();
			break;
		
		case 1:
			LineManager.instance.Login();
			break;

		case 2:
			LineManager.instance.SetClientInfoToPush();
			Messenger.Broadcast<string>("LoadingState", TextDatas.GetText(1070016));

			GameData.localUser.userID = LineManager.instance.localUser.mid;
			GameData.localUser.nickname = LineManager.instance.localUser.nickName;
			GameData.localUser.image_url = LineManager.instance.localUser.photo;
			GameData.guestLogin = false;
			// Any non-zero loginType counts as a guest.
			if ( LineManager.instance.loginType != 0 )
			{
				GameData.guestLogin = true;
			}

			EventLogManager.instance.OnLogin( GameData.localUser.userID, GameData.guestLogin );

			// Guests run on into step 3, which also continues for them, so they reach step 4
			// without any friend requests.
			if ( GameData.guestLogin )
			{
				cont = true;
			}
		
			if ( !GameData.guestLogin )
			{
				LineManager.instance.GetMyGameFriends();
			}
			break;

		case 3:
			Messenger.Broadcast<string>("LoadingState", TextDatas.GetText(1070017));
			if ( GameData.guestLogin )
			{
				cont = true;
			}
			else
			{
				LineManager.instance.GetMyFriends();
			}
			break;

		case 4:
			Resources.UnloadUnusedAssets();
			GC.Collect();
			string lang = PlayerInfo.instance.selectedLanguage;
			// With no language chosen, the settings popup opens and the chain waits.
			if ( string.IsNullOrEmpty(lang) )
			{
				UIMgr.instance.ShowPanel(UI_VIEW.POPUP_LANG_SETTING, null, null);
			}
			else
			{
				cont = true;
			}
			break;


		case 5:
			if ( !GameData.guestLogin )
			{
				string lineLogin = PlayerPrefs.GetString ("LineLogin", string.Empty);

				// The popup shows only on the first non-guest login, because the PlayerPrefs
				// marker is written before it opens.
				if( lineLogin != "LineLogin" )
				{
					PlayerPrefs.SetString ("LineLogin", "LineLogin");

					PopupManager.instance.OpenPopup ("Normal", "OK", TextDatas.GetText(1070032), TextDatas.GetText(1070033), null);
				}
			}

			Messenger.Broadcast<string>("LoadingState", TextDatas.GetText(1070018));
			LormevexServer.instance.SendAuth( GameData.localUser.userID );
			break;

		case 6:
			Messenger.Broadcast<string>("LoadingState", TextDatas.GetText(1070019));
			LormevexServer.instance.SendInit();
			break;

		case 7:
			// In the stage-select state the asset download is skipped.
			if ( SceneManager.instance.state == SCENE_STATE.SELECT_STAGE )
			{
				cont = true;
			}
			else
			{
				AssetBundleManager.instance.startDownloadAsset();
			}
			break;

		case 8:
			LineManager.instance.ShowNotice();
			TableManager.loadTables();
			TableManager.loadTextTables();

			ResourceManager.instance.WorldMapPreLoading( PlayerInfo.instance.currStage, null );
			ResourceManager.instance.loadSounds();

			Messenger.Broadcast<string>("LoadingState", string.Empty);

			Messenger.Broadcast("InitComplete");
			cont = true;
			break;

		case 9:
			LineManager.instance.GetProductsInfo();
			cont = true;
			break;

		case 10:
			cont = true;
			break;
		}
		Debug.Log( "NextStep " + step );
		// Advances even past 10, where no case matches and cont stays false, so the chain ends.
		step++;
		if ( cont == true )
		{
			NextStep();
		}
	}

	/// <summary>
	/// Adds 20 app friends with mids 7000–7019 and 40 non-app friends with mids test_none_app_1000
	/// to 1039. The key checks make repeat calls skip existing entries instead of throwing.
	/// </summary>
	void AddDummyFriend()
	{
		for ( int i=0; i<20; ++i )
		{
			LineUserData data = new LineUserData();
			data.mid = (7000 + i).ToString();
			data.nickName = (7000 + i).ToString();
			data.photo = "http://profile-photos.example/dummy_friend_photo"; 
			if ( !LineManager.instance.appFriends.ContainsKey(data.mid) )
			{
				LineManager.instance.appFriends.Add( data.mid, data );
			}
		}
		for ( int i=0; i<40; ++i )
		{
			LineUserData data = new LineUserData();
			data.mid = "test_none_app_" + (1000 + i).ToString();
			data.nickName = (1000 + i).ToString();
			data.photo = "http://profile-photos.example/dummy_friend_photo";
			if ( !LineManager.instance.nonAppFriends.ContainsKey(data.mid) )
			{
				LineManager.instance.nonAppFriends.Add( data.mid, data );
			}
		}
	}

}
