/*
 * Plays a badge-collection effect on a panel. On Awake, 100 copies of a badge sprite are built,
 * hidden at zero scale. StartAnimation stores a sprite name and a completion callback, then starts
 * the appear coroutine. That coroutine fades the panel in and tweens every badge onto a 10 by 10
 * grid in a reordered sequence. It then chains into the disappear coroutine, which plays each
 * badge's vanish clip, fades the panel out, runs the callback and deactivates the object. The two
 * test buttons start either coroutine directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPnlBadgeComplete : MonoBehaviour {
	public UISprite imgBadgeIcon;
	public GameObject goBadge100;
	public UIButton btnTest01;
	public UIButton btnTest02;

	public delegate void CallBackOnComplete();
	/// <summary>
	/// Set by StartAnimation and invoked once the disappear sequence has faded the panel out; it
	/// may be null.
	/// </summary>
	private CallBackOnComplete onComplete;

	private int charaId;
	private int costumeId;
	private string badgeImageName;

	private List<UISprite> badgeList = new List<UISprite>();
	private List<Vector3> posList = new List<Vector3>();
	/// <summary>
	/// Holds the grid indices 0 to 99 and decides which badge flies next; the appear coroutine
	/// replaces it with the list returned by Util.Randomize.
	/// </summary>
	private List<int> orderList = new List<int>();

	private float delay = 0.015f;
	public iTween.EaseType easeType = iTween.EaseType.easeOutCirc;

	public float disDelay2 = 0.8f;
	public float disDelay = 0.04f;

	// Use this for initialization
	void Awake () {
		SetBadge();
	}

	void Start()
	{
		UIEventListener.Get(btnTest01.gameObject).onClick -= OnClick01;
		UIEventListener.Get(btnTest01.gameObject).onClick += OnClick01;

		UIEventListener.Get(btnTest02.gameObject).onClick -= OnClick02;
		UIEventListener.Get(btnTest02.gameObject).onClick += OnClick02;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void SetBadge()
	{
		// Grid columns step 65 to the right and rows step 65 down, so badge i=0, j=0 lands at
		// (-285, 410) and i=9, j=9 at (300, -175).
		var firstX = -285f;
		var firstY = 410f;
		var tan1 = 65f;
		var tan2 = 65f;

		for(int j = 0; j < 10; j++)
		{
			for(int i = 0; i < 10; i++)
			{
				UISprite item = Instantiate(imgBadgeIcon) as UISprite;
				Vector3 oriScale = item.transform.localScale;

				item.transform.parent = goBadge100.transform;
				item.transform.localScale = Vector3.zero;
				item.transform.localPosition = new Vector3(0f, 100f , 0f);

				Vector3 endPos = new Vector3(firstX + tan1 * i, firstY - tan2 * j, 0f);

				// Badges are named badge_1 to badge_100 in row-major order, matching index j * 10
				// + i in all three lists.
				item.name = string.Format("badge_{0}", j * 10 + i + 1);

				posList.Add(endPos);
				badgeList.Add(item);
				orderList.Add(j * 10 + i);
			}
		}

	}

	public void StartAnimation(int charaId_p, int costumeId_p, CallBackOnComplete onComplete_p)
	{
		onComplete = onComplete_p;

		charaId = charaId_p;
		costumeId = costumeId_p;

		// The sprite is only applied when each badge launches in the appear loop, so
		// StartAnimation must set it first.
		badgeImageName = CharacterDefine.IconHeadImage(charaId, costumeId);

		StartCoroutine (_appearAnimation());
	}

	IEnumerator _appearAnimation()
	{
		this.GetComponent<UIPanel> ().alpha = 0f;
		TweenAlpha.Begin (gameObject, 0.3f, 1f);

		yield return new WaitForSeconds (1f);

		orderList = Util.Randomize<int>(orderList);

		for(int i = 0; i < badgeList.Count; i++)
		{
			int index = orderList [i];
			UISprite badge = badgeList [index];
			Vector3 movePos = posList [index];

			// Each badge is reset to the launch point at full scale, so a replayed animation
			// starts from the same spot.
			badge.transform.localPosition = new Vector3 (0f, 100f, 0f);
			badge.transform.localScale = Vector3.one;
			badge.spriteName = badgeImageName;

			var duration = 0.5f;
			int step = 1;

			delay = 0.1f;

			// These checks run in sequence, so later ones override earlier ones. Badges 0-4 wait
			// 0.1 s each. From 5 to 60, a 0.01 s wait falls on even indices. From 61 to 80 the
			// wait falls on every third index, with 0.4 s tweens. From 81 to 99 it falls on every
			// fifth index (85, 90, 95), with 0.3 s tweens.
			if(i > 4)
			{
				delay = 0.01f;
				duration = 0.5f;
				step = 2;
			}
			if(i > 60)
			{
				delay = 0.01f;
				duration = 0.4f;
				step = 3;
			}
			if(i > 80)
			{
				delay = 0.01f;
				duration = 0.3f;
				step = 5;
			}

			iTween.MoveTo(
				badge.gameObject,
				iTween.Hash(
					"position", movePos,
					"islocal", true,
					"time", duration,
					"easetype", easeType
				)
			);
				
			if(i % step == 0)
				yield return new WaitForSeconds(delay);
		}

		yield return new WaitForSeconds (2f);

		StartCoroutine (_disappearAnimation01());
	}

	IEnumerator _disappearAnimation()
	{
		Debug.Log("_disappearAnimation");

		StartCoroutine(_disappearAnimation01());
		yield return new WaitForSeconds (disDelay2);
		StartCoroutine(_disappearAnimation01());
	}

	IEnumerator _disappearAnimation01()
	{
		// Vanish clips start in grid order, one every disDelay seconds: with the default 0.04 that
		// spans about 4 s for 100 badges.
		for(int i = 0; i < badgeList.Count; i++)
		{
			var bedge = badgeList [i];
			// Uses the legacy Animation component on each badge clone, which must carry a clip
			// with this name.
			bedge.animation.Play("block_disappear_ani_2");
			yield return new WaitForSeconds (disDelay);
		}			

		// wait 
		yield return new WaitForSeconds (2f);

		// fadeout
		TweenAlpha.Begin (gameObject, 0.3f, 0f);

		// callback
		if (onComplete != null) 
		{
			onComplete ();
		}

		// hide
		yield return new WaitForSeconds (0.3f);
		gameObject.SetActive (false);

	}


	////////////////////////////////////////////////////////////////////////////////
	// Event
	////////////////////////////////////////////////////////////////////////////////
	void OnClick01(GameObject go)
	{
		StartCoroutine (_appearAnimation());
	}

	void OnClick02 (GameObject go)
	{
		StartCoroutine (_disappearAnimation01 ());
	}

}
