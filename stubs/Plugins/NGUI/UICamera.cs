// Stand-in for NGUI's UICamera: delivers taps to UI objects the way NGUI does
// (OnPress(true), OnPress(false), then OnClick, sent to every script on the object).
// No raycasting: the host names the object it taps with Click.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>Last thing the UI ray hit; stays "no collider" since nothing is cast.</summary>
	static public RaycastHit lastHit;

	/// <summary>Taps an object as NGUI does for a touch that went down and up on it.</summary>
	static public void Click (GameObject go)
	{
		if (!NGUITools.GetActive(go)) return;
		// A disabled button has its collider off, so NGUI's ray never reaches it.
		UIButton btn = go.GetComponent<UIButton>();
		if (btn != null && !btn.isEnabled) return;
		UIImageButton ib = go.GetComponent<UIImageButton>();
		if (ib != null && !ib.isEnabled) return;

		Notify(go, "OnPress", true);
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
	}

	/// <summary>Sends the event to every script on the object if it is still active.</summary>
	static public void Notify (GameObject go, string funcName, object obj)
	{
		if (NGUITools.GetActive(go)) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Runs a handler wired in the inspector (UIButton.onClick, UIToggle.onChange): the name of a
	/// method on the sender's object or one of its parents.
	/// </summary>
	static internal void Execute (Component sender, string method)
	{
		if (!string.IsNullOrEmpty(method)) sender.gameObject.SendMessageUpwards(method, null, SendMessageOptions.RequireReceiver);
	}
}
