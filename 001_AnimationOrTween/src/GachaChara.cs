/*
 * Loops a gacha character between its "clear" and "idle" clips. PlayAnimation starts on clear,
 * then Update cross-fades after 1.5 s of clear and after 0.7 s of idle, in turn.
 */
using UnityEngine;

public class GachaChara : MonoBehaviour
{
	public GameObject model;
	public Animation modelAni;

	private bool isPlay;
	private float timer;
	private float changeTime = 1.5f;
	private bool idle;

	void Awake()
	{
		isPlay = false;
		model = transform.FindChild("model").gameObject;
		modelAni = model.animation;
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		if (isPlay)
		{
			timer += Time.deltaTime;

			// The timer resets to 0 in ChangeAnimation, so each switch waits its full changeTime.
			if (changeTime < timer)
			{
				ChangeAnimation();
			}
		}
	}

	void ChangeAnimation()
	{
		if (idle == false)
		{
			idle = true;
			changeTime = 0.7f;
			modelAni.CrossFade("idle");
		}
		else
		{
			idle = false;
			changeTime = 1.5f;
			modelAni.CrossFade("clear");
		}

		timer = 0;
	}

	public void PlayAnimation()
	{
		timer = 0;
		isPlay = true;

		modelAni.Play("clear");
		idle = false;
	}
}
