/*
 * Reports analytics through Growthy. Awake initializes the SDK and sets isInit. OnLogin registers
 * the user and starts a session, which sets isStart. OnGameEnd builds a flat map of string values,
 * serializes it to JSON and tracks it as a PLAYEND custom event. The pause handler only clears
 * isStart, so on resume a new start call is made once the SDK has been initialized.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using Growthy;
using UnityEngine;


public class EventLogManager : MonoBehaviour
{
	private bool isInit = false;
	private bool isStart = false;


	public static EventLogManager instance;
	void Awake()
	{
		if( instance == null )
		{
			instance = this;
		}
		else
		{
			DestroyObject(this);
		}
		isInit = false;
		isStart = false;
		
		Init();

	}
	
	void Init()
	{
		Debug.Log("EventLogManager init");
		Growthy.Growthy.initialize(string.Empty, string.Empty);

		isInit = true;
	}
	
	// onLogin
	public void OnLogin(string mid, bool isGuest){
		Debug.Log("EventLogManager OnLogin");
		// Guests log in as guests and everyone else as LINE users.
		Growthy.Growthy.UserLoginType userType = Growthy.Growthy.UserLoginType.UserLoginTypeLine;
		if(isGuest) {
			userType = Growthy.Growthy.UserLoginType.UserLoginTypeGuest;
		}
		Growthy.Growthy.setLoginUser(mid, userType);
		Growthy.Growthy.start();
		isStart = true;
	}
	
	// OnGameEnd
	public void OnGameEnd(string mid, int tag, int score, int earnGold, int playTime, int stageNumber, int gameResult){
		Debug.Log("EventLogManager OnGameEnd");
		// Add throws on a duplicate key, so each L_ key is added exactly once.
		Dictionary<string, string> eventData = new Dictionary<string, string>(); 
		eventData.Add("L_LOGTYPE", "PLAYEND");
		eventData.Add("L_TAG", tag.ToString());
		eventData.Add("L_MID", mid);
		eventData.Add("L_GMOD", "3");
		eventData.Add("L_SCR", score.ToString());
		eventData.Add("L_GOLD_G", earnGold.ToString());
		eventData.Add("L_PTM", playTime.ToString());
		eventData.Add("L_STG", stageNumber.ToString());
		eventData.Add("L_PWIN", gameResult.ToString());
		
		// Uses device local time, formatted as the date digits, a space, then the time digits.
		DateTime dateTime = DateTime.Now;
		string dateStr = dateTime.ToString("yyyyMMdd HHmmss");
		Debug.Log("dateStr " + dateStr);
		eventData.Add("L_CDT", dateStr);
		
		string dataToJson = Json.Serialize(eventData);
		
		Growthy.Growthy.trackCustomEvent("PLAYEND", dataToJson);
		// The event is flushed right after it is tracked, not left queued.
		Growthy.Growthy.flushCustomEvents();
	}
	
	private void OnApplicationPause (bool pauseStatus) {
		if (pauseStatus) {
			Debug.Log("applicationWillResignActive or onPause");
			// When provide incremental id, need to do something.
			if(isInit && isStart) {
				// No SDK call is made on pause; clearing the flag lets the resume branch call
				// start again.
				isStart = false;
			}
		} else {
			Debug.Log("applicationDidBecomeActive or onResume");
			if(isInit && !isStart) {
				Growthy.Growthy.start();
				isStart = true;
			}
		}
	}
}
