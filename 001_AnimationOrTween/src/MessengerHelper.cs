/*
 * Persists across scene loads, clearing Messenger's registrations whenever a new level loads.
 */
using UnityEngine;

public sealed class MessengerHelper : MonoBehaviour {
	private void Awake() {
		DontDestroyOnLoad(gameObject);
	}
	// Remove bindings
	public void OnLevelWasLoaded(int unused) {
		Messenger.Cleanup();
	}
}
