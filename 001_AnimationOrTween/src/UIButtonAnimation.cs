/*
 * Drives the legacy Animation component from enable, press and click callbacks: each plays its
 * named clip and restarts the OnIdle coroutine, which waits the clip length plus idleDelayTime
 * seconds before playing the idle clip. Coroutines are started and stopped by name, so a new clip
 * cancels a pending idle.
 */
using UnityEngine;
using System.Collections;

public class UIButtonAnimation : MonoBehaviour {

	public string showClipName;
	public string clickClipName;
	public string pressClipName;
	public string idleClipName;
	public int idleDelayTime;

	Animation anim;
	
	
	void Awake()
	{
		

	}
	
	void OnEnable()
	{
		Debug.Log("test OnEnable");

		if(animation != null && !string.IsNullOrEmpty (showClipName))
		{
			StopCoroutine("OnIdle");
				
			animation.Play( showClipName );
			
			// Indexing by clip name gives its AnimationState; length is in seconds and sets when
			// idle takes over.
			float playTime = animation[ showClipName ].length ;
			StartCoroutine("OnIdle",playTime );
		}


	}



	void OnPress (bool pressed)
	{

		if(pressed)
		{			
			StopCoroutine("OnIdle");
			
			Debug.Log("test OnPress " + pressed);
			
			if(animation != null && !string.IsNullOrEmpty (pressClipName))
			{
				StopCoroutine("OnIdle");
				
				animation.Play(pressClipName );
				
				float playTime = animation[ pressClipName ].length ;
				StartCoroutine("OnIdle",playTime );
			}
		}
		else
		{			
			// On release, idle follows after idleDelayTime alone; the animation is stopped and
			// scale and rotation reset so the button is not left mid-pose.
			StartCoroutine("OnIdle",0 );

			animation.Stop();
			
			transform.localScale = Vector3.one;						
			transform.rotation = Quaternion.identity;					
			
			Debug.Log("test OnPress " + pressed);
			
		}
	}
	
	IEnumerator OnIdle(float playTime)
	{
		// idleDelayTime is whole seconds added to the clip length, e.g. a 0.5 s clip with a delay
		// of 2 waits 2.5 s.
		yield return new WaitForSeconds( idleDelayTime + playTime);
		
		if(animation != null && !string.IsNullOrEmpty (idleClipName))
		{			
			bool bRet = animation.Play(idleClipName );	
		}		
	}

	void OnClick ()
	{		

		if(animation != null && !string.IsNullOrEmpty (clickClipName))
		{
			StopCoroutine("OnIdle");
			
			bool bRet = animation.Play( clickClipName );
			float playTime = animation[ clickClipName ].length ;
			
			Debug.Log("test OnClick " + bRet + " " + playTime);
			
			StartCoroutine("OnIdle",playTime );
		}

	}
	
}
