// Stand-in for NGUI's UIEventListener: a script added to a UI object that turns the
// OnClick message UICamera sends into a call of the onClick delegate.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate (GameObject go);

	// Delegates are not serialized, so a copy made by Instantiate starts without handlers.
	[System.NonSerialized] public VoidDelegate onClick;

	void OnClick () { if (onClick != null) onClick(gameObject); }

	/// <summary>The object's listener, added the first time; the same one on every call.</summary>
	static public UIEventListener Get (GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
