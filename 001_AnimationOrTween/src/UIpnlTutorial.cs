/*
 * Drives the tutorial overlay: a speech bubble with an optional character head, a character sprite
 * that drops in, a blinking hand prompt, touch markers and directional swipe hands. Show sets up
 * the child objects each time it opens. In lobby tutorial mode at step 0, Show also starts the
 * lobby sequence. TutorialMgr decides what is shown next; this panel calls its NextTalk, EndTalk
 * and NextLobyTutorialStep from clicks and at the end of animations. Update swaps the hand sprite
 * while the bubble is shown, and board dimming is skipped in lobby mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class UIpnlTutorial : UIPnlView
{
	GameObject bubble;
	GameObject edward;
	GameObject imgTouch;

	GameObject hand1;
	GameObject hand2;

	UILabel lblBubbleTextLine;

	/// <summary>
	/// _timer and aniFrame are shared by the hand blink in Update. They are reset by InitValues and
	/// by each new text line.
	/// </summary>
	float _timer = 0;

	const string IMG_NAME_HAND_A_0 = "HandA_00";
	const string IMG_NAME_HAND_A_1 = "HandA_01";
	const string IMG_NAME_HAND_B_0 = "HandB_00";
	const string IMG_NAME_HAND_B_1 = "HandB_01";
	int aniFrame = 0;

	bool _isEdwardDrop = false;
	
	public bool isShowArrow = false;
	TutorialMgr tutorialMgr;

	public GameObject uiTutorialDimPrefab;
	GameObject _uiDimArea;

	/// <summary>
	/// These are local positions: the character starts at y 700 and settles at y 280.
	/// </summary>
	Vector3 initEdwardPos = new Vector3(0, 700, 0);
	Vector3 destEdwardPos = new Vector3(0, 280, 0);

	public GameObject btnClick;

	public UISprite imgHand;
	public UISprite imgHead;
	bool _isShowHandAni = false;
	/// <summary>
	/// Seconds between hand sprite swaps.
	/// </summary>
	float _handAniTimer = 0.3f;


	protected override void Awake()
	{
		base.Awake();
	}


	void InitObjects()
	{
		bubble = this.transform.FindChild("bubbleText").gameObject;
		edward = this.transform.FindChild("edward").gameObject;
		hand1 = this.transform.FindChild("hand1").gameObject;
		hand2 = this.transform.FindChild("hand2").gameObject;
		imgTouch = this.transform.FindChild ("imgTouch").gameObject;

		lblBubbleTextLine = bubble.transform.FindChild("lblText").GetComponent<UILabel>();

		btnClick = bubble.transform.FindChild("btnClick").gameObject;
		imgHand = btnClick.transform.FindChild("hand").GetComponent<UISprite>();
		imgHead = bubble.transform.FindChild("imgHead").GetComponent<UISprite>();

		imgHand.gameObject.SetActive(false);
		imgTouch.gameObject.SetActive(false);
		bubble.SetActive(false);
		edward.SetActive(false);
		hand1.SetActive(false);
		hand2.SetActive(false);

		UIEventListener.Get(btnClick).onClick -= OnTalkClick;
		UIEventListener.Get(btnClick).onClick += OnTalkClick;

		UIEventListener.Get(imgTouch.gameObject).onClick -= OnTouchClick;
		UIEventListener.Get(imgTouch.gameObject).onClick += OnTouchClick;
	}
	
	public void InitValues()
	{
		_timer = 0;
		aniFrame = 0;
		_isEdwardDrop = false;
		isShowArrow = false;
	} 
	


	public override void Show(string dataStr, Dictionary<string, string> options)
	{
		base.Show(dataStr, options);
		this.tutorialMgr = TutorialMgr.instance;

		this.gameObject.SetActive (true);
		// InitObjects runs on every Show. It finds the children again and hides every element, so
		// each opening starts blank.
		this.InitObjects();

		if(tutorialMgr.lobyTutorialMode)
		{
			if(tutorialMgr.lobyStep == 0)
			{
				this.InitLobyTutorial();
			}


		}
	}
	
	
	
	public override void Hide()
	{
		base.Hide();
		this.HideDimmedAreas();
		this.OffPnlView();

	} 
	
	void OnEnable()
	{
	}

	void OnDisable()
	{
	}
	
	
	
	// Update is called once per frame
	void Update () 
	{
		if(this._isShowHandAni == true)
		{
			// Once more than 0.3 seconds have built up, the sprite flips and the timer restarts.
			// aniFrame goes 0, 1, 0, so the hand alternates between its two HandA frames.
			this._timer += Time.deltaTime;
			if(this._timer > this._handAniTimer)
			{
				if(this.aniFrame == 0)
				{
					this.imgHand.spriteName = IMG_NAME_HAND_A_0;
				}
				else
				{
					this.imgHand.spriteName = IMG_NAME_HAND_A_1;
				}
				
				this._timer = 0;
				this.aniFrame = (this.aniFrame + 1) % 2;
			}
		}
	}


	public void OnDim()
	{
		if( _uiDimArea == null)
		{
			// The dim object is created once under the UI camera object; after that it is only
			// turned on and off.
			_uiDimArea = Util.CreateGameObject(uiMgr.uiCamObj, uiTutorialDimPrefab);
		}

		_uiDimArea.SetActive(true);
	}

	public void OffDim()
	{
		// Relies on OnDim having created the dim object first.
		_uiDimArea.SetActive(false);
	}

	public void ShowEdward()
	{
		this.HideTextLine();
		this.edward.gameObject.SetActive(true);
		this.edward.transform.localPosition = this.initEdwardPos;
		// Marks the drop, so a later talk click on stage 1 does not restart it.
		this._isEdwardDrop = true;

		StartCoroutine(this.ShowEdwardAnimation());
	}

	IEnumerator ShowEdwardAnimation()
	{

		iTween.MoveTo(
			this.edward.gameObject,
			iTween.Hash(
				"position", this.destEdwardPos,
				"islocal", true,
				"time", 0.7f,
				"easetype", iTween.EaseType.easeOutBack
				)
			);
		
		
		// Waits out the 0.7 second move before asking for the next talk line.
		yield return new WaitForSeconds(0.7f);
		tutorialMgr.NextTalk();



	}
	
	public void HideEdward()
	{
		this.HideTextLine();
		StartCoroutine(this.HideEdwardAnimation());
	}
	

	
	IEnumerator HideEdwardAnimation()
	{

		
		iTween.MoveTo(
			this.edward.gameObject,
			iTween.Hash(
			"position", this.initEdwardPos,
			"islocal", true,
			"time", 0.4f,
			"easetype", iTween.EaseType.easeOutBack
			)
			);

		
		yield return new WaitForSeconds(0.4f);
		this.edward.gameObject.SetActive(false);
		
		// After hiding, stages 1 and 11 end the talk and stage 6 moves to the next line. Other
		// stages do nothing further.
		if(GameMgr.instance.stageNum == 1
		|| GameMgr.instance.stageNum == 11)
		{
			tutorialMgr.EndTalk();
		}
		else if(GameMgr.instance.stageNum == 6)
		{
			tutorialMgr.NextTalk();
		}

	}

	public void ShowHand()
	{
		imgHand.gameObject.SetActive(true);
		this._isShowHandAni = true;
	}


	public void ResetPostionHand()
	{
		imgHand.transform.gameObject.SetActive(true);
		imgTouch.gameObject.SetActive(false);
	}


	public void SetTouchPosition(Vector3 position)
	{
		this.imgHand.gameObject.SetActive(false);
		this.imgTouch.gameObject.SetActive(true);
		this.imgTouch.transform.position = position;
		Vector3 addPos = new Vector3(0,-110,0);
		// The touch marker is placed at the given world position, then shifted 110 units down in
		// local space.
		imgTouch.transform.localPosition += addPos;

	}
	
	public void SetLobyTouchPosition(Vector3 localPos)
	{
		this.imgHand.gameObject.SetActive(false);
		this.imgTouch.gameObject.SetActive(true);
		this.imgTouch.transform.localPosition = localPos
			;
	}

	public void HideLobyTouch()
	{
		imgTouch.gameObject.SetActive(false);
	}
	

	
	public void HideHand()
	{
		imgHand.gameObject.SetActive(false);
		this._isShowHandAni = false;
	}

	public void ShowArrow(Vector3 position)
	{
		isShowArrow = true;
		aniFrame = 0;

		// Left and right use hand1, and up and down use hand2, each with its own clip; the other
		// hand is hidden. Any other value leaves both hands as they were.
		DIR_CHECK check = tutorialMgr.GetMatchDirCheck();
		
		if( check == DIR_CHECK.LEFT ) 
		{
			hand1.gameObject.SetActive(true);
			hand1.transform.position = position;
			hand1.animation.Play("pnl_tutorial_hand_right");

			hand2.gameObject.SetActive(false);
		}
		else if(check == DIR_CHECK.RIGHT)
		{
			hand1.gameObject.SetActive(true);
			hand1.transform.position = position;
			hand1.animation.Play("pnl_tutorial_hand_left");

			hand2.gameObject.SetActive(false);
		}
		else if(check == DIR_CHECK.UP)
		{
			hand1.gameObject.SetActive(false);
			
			hand2.gameObject.SetActive(true);
			hand2.transform.position = position;
			hand2.animation.Play("pnl_tutorial_hand_down");
		}
		else if(check == DIR_CHECK.DOWN)
		{
			hand1.gameObject.SetActive(false);
			
			hand2.gameObject.SetActive(true);
			hand2.transform.position = position;
			hand2.animation.Play("pnl_tutorial_hand_top");
		}
	}
	
	public void HideArrow()
	{
		isShowArrow = false;
		
		hand1.gameObject.SetActive(false);
		hand2.gameObject.SetActive(false);
	}


	public void ShowdimmedArea()
	{
		if (this.tutorialMgr.lobyTutorialMode)
			return;

		GameMgr.instance.OnBoardBackDimmed();
	}

	public void HideDimmedAreas()
	{
		if (this.tutorialMgr.lobyTutorialMode)
			return;

		GameMgr.instance.OffBoardBackDimmed();
	}

	public void InitLobyTutorial()
	{
		this.InitValues();
		this.tutorialMgr.NextLobyTutorialStep();
	}

	public void ShowLobyTextLine(string text)
	{
		this.bubble.gameObject.SetActive(true);
		this._timer = 0;
		this.aniFrame = 0;
		
		lblBubbleTextLine.text = text;
		this.imgHead.gameObject.SetActive(false);
		this.ShowHand();

	}

	public void HideLobyTextLine()
	{

		this.bubble.gameObject.SetActive(false);
		this.HideHand();

	}
		

	public void ShowTextLine(string text, int charaTypeId, int costumeId)
	{
		this.bubble.gameObject.SetActive(true);
		
		this._timer = 0;
		this.aniFrame = 0;
		
		lblBubbleTextLine.text = text;

		// A type id of -1 hides the head icon. Any other id shows the head for that character and
		// costume.
		if(charaTypeId == -1)
		{
			imgHead.gameObject.SetActive(false);
		}
		else
		{
			imgHead.gameObject.SetActive(true);
			string sprite = CharacterDefine.IconHeadImage(charaTypeId, costumeId);
			imgHead.spriteName = sprite;

		}

		this.ShowHand();
		this.ShowdimmedArea();
		
	}
	
	public void HideTextLine()
	{

		this.bubble.gameObject.SetActive(false);
		this.HideHand();
		this.HideDimmedAreas();

	}
	
	
	// Use this for initialization
	void Start () {
	}

	public void OnTalkClick(GameObject go)
	{
		if(this.uiMgr.IsTopView(this.viewType) == false)
		{
			return;
		}

		// Talk clicks act only while a tutorial talk is running. The branches are tried in order.
		// In lobby mode the click advances if TutorialMgr allows it. On stage 1 the first click
		// drops the character in. A line that should hide the character hides it. Any other click
		// moves to the next line.
		if(this.tutorialMgr.isTutorialTalk)
		{
			if(this.tutorialMgr.lobyTutorialMode)
			{
				if(this.tutorialMgr.IsTalkClickNextStep())
					this.tutorialMgr.NextLobyTutorialStep();

			}
			else if(GameMgr.instance.stageNum == 1 && this._isEdwardDrop == false)
			{
				this.ShowEdward();

			}
			else if(this.tutorialMgr.IsHideEdward())
			{
				this.HideEdward();
			}
			else
			{
				this.tutorialMgr.NextTalk();
			}


		}


	}

	public void OnTouchClick(GameObject go)
	{
		if(this.uiMgr.IsTopView(this.viewType) == false)
		{
			return;
		}

		if(this.tutorialMgr.lobyTutorialMode)
		{
			// In lobby mode, only steps 2, 4 and 5 advance when the marker is touched; other steps
			// ignore it.
			if(tutorialMgr.lobyStep == 2
			|| tutorialMgr.lobyStep == 4
			|| tutorialMgr.lobyStep == 5)
			{
				tutorialMgr.NextLobyTutorialStep();
			}
		}
	}
	
}
