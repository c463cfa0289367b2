/*
 * Writes msg to the Unity console; both platform branches call Debug.Log.
 */
using UnityEngine;


public class Log 
{
	
	public static void put(string msg)
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			Debug.Log(msg);
		else
			Debug.Log(msg);
	}

}
