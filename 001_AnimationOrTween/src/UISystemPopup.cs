/*
 * Static OpenPopup overloads range from text only, through YES and NO close callbacks, to a full
 * set of type, title, size, delay, button, action, event, image and option arguments, plus a
 * P_Popup form.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISystemPopup
{
	/// <summary>
	/// A callback that takes nothing and returns nothing, used for the YES and NO close actions.
	/// </summary>
	public  delegate void ExcuteAfterClose();

	/// <summary>
	/// Open a System Popup
	/// </summary>
	/// <param name="text_p">Text_p.</param>
	public static void OpenPopup(string text_p)
	{
		
	}
	
	public static void OpenPopup(string text_p, ExcuteAfterClose closeMethod_YES_p )
	{

	}
	
	public static void OpenPopup (string text_p, ExcuteAfterClose closeMethod_YES_p, ExcuteAfterClose closeMethod_NO_p)
	{

	}
	
	public static void OpenPopup(string type_p, string title_p, string text_p, string size_p, string delayStr_p, string btnType_p, ExcuteAfterClose closeMethod_YES_p, ExcuteAfterClose closeMethod_NO_p, string action_p, Dictionary<string, string> eventData_p, string imageUrl_P, Dictionary<string, string> options_p)
	{
	}
	public static void OpenPopup(P_Popup popup)
	{

	}
}
