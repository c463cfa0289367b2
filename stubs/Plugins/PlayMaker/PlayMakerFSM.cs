// Stand-in for PlayMaker's PlayMakerFSM component. The game switches it on and off (Behaviour.enabled); the
// state machines themselves were made in the editor and are not here. What a machine tells the game is kept:
// `events` (set in the prefab) are sent in order, one every `interval` seconds after the component is switched
// on, as the message OnFSMEvent(name) to its object and its parents; switching it off stops them.
using System.Collections;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	public string[] events;
	public float interval = 0.5f;
	int runs;

	void OnEnable()
	{
		runs++;
		if (events != null && events.Length > 0) StartCoroutine(Run(runs));
	}

	// A machine switched off, or restarted, drops the rest of its earlier run.
	IEnumerator Run(int run)
	{
		foreach (string e in events)
		{
			yield return new WaitForSeconds(interval);
			if (run != runs || !isActiveAndEnabled) yield break;
			SendMessageUpwards("OnFSMEvent", e, SendMessageOptions.DontRequireReceiver);
		}
	}
}
