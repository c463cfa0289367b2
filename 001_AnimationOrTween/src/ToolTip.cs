/*
 * Shows a timed tooltip. ShowTip sets the label text and, optionally, where the tail sits, then
 * restarts the ShowAnimation coroutine. That coroutine fades and scales the panel in, holds it for
 * two seconds, fades it out and deactivates it. A "HideTooltip" message, registered in Start,
 * stops any iTween and hides the tooltip at once.
 */
using UnityEngine;
using System.Collections;

public class ToolTip : MonoBehaviour 
{
	public UILabel		lblTip;
	public UISprite		imgTail;

	Vector3		startScale = new Vector3(0.9f, 0.9f, 1.0f);
	Vector3		normalScale = new Vector3(1.0f, 1.0f, 1.0f);

	void Start () 
	{
		Messenger.AddListener("HideTooltip", HideTooltip);
	}

	void HideTooltip()
	{
		iTween.Stop(gameObject);	
		gameObject.SetActive(false);
	}

	public void ShowTip(string tip, Vector3 tailPos, bool tailUp = false)
	{
		imgTail.transform.localPosition = tailPos;
		if(tailUp)
		{
			// A negative Y scale mirrors the tail sprite vertically, so it points upward.
			imgTail.transform.localScale = new Vector3(1.0f, -1.0f, 1.0f);
		}
		else
		{
			imgTail.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
		ShowTip(tip);
	}

	public void ShowTip(string tip)
	{
		lblTip.text = tip;
		transform.localScale = startScale;
		gameObject.SetActive(true);
		// Stopping by name first restarts the sequence, so a second call during the two-second
		// hold starts the timing again.
		StopCoroutine("ShowAnimation");
		StartCoroutine("ShowAnimation");
	}
	IEnumerator ShowAnimation()
	{
		gameObject.GetComponent<UIPanel>().alpha = 0.0f;
		iTween.Stop(gameObject);	

		yield return new WaitForSeconds(0.01f);
		Debug.Log("test ShowTip 1 "+ lblTip.text);
		TweenAlpha.Begin(gameObject, 0.2f, 1.0f);
		iTween.ScaleTo(gameObject, iTween.Hash("scale", normalScale, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));

		yield return new WaitForSeconds(2.0f);
		Debug.Log("test ShowTip 2 "+ lblTip.text);

		TweenAlpha.Begin(gameObject, 0.3f, 0.0f);
		yield return new WaitForSeconds(0.3f);
		
		gameObject.SetActive(false);
		Debug.Log("test ShowTip 3 "+ lblTip.text);
	}
}
