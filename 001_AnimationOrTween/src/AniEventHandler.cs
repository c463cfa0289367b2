/*
 * Relays animation events to the target object by calling its OnAnimationEvent through
 * SendMessage, passing this GameObject, an event name or an AniTrggerEvent value; nothing is sent
 * while target is unset.
 */
using UnityEngine;

public class AniEventHandler : MonoBehaviour {
	public GameObject target;
	public AniEventHandler()
	{
	}
	
	public void eventTriger()
	{	
		if(target != null)
		{
			target.SendMessage("OnAnimationEvent", this.gameObject);
		}
	}
	public void eventTrigerWithName(string eventName)
	{
		Debug.Log ("eventTrigerWithName " + eventName);
		
		if(target != null)
		{
			target.SendMessage("OnAnimationEvent", eventName);
		}
	}

	public void eventTriggetWithName(AniTrggerEvent eventKind)
	{
		Debug.Log ("eventTrigerWithName : eventKind");

		if(target != null)
		{
			target.SendMessage("OnAnimationEvent", eventKind);
		}
	}

}
