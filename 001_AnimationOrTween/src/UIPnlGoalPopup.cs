/*
 * Fills and shows the pre-stage goal popup. Awake finds the goal slots and labels by child name,
 * records the first slot's starting position and places the panel at initPos. It also converts
 * targetPos and lastPos to world positions. Show activates the object and loads the goals, allowed
 * moves and goal score for GameData.playStageNumber through WinDefine. PlayAnimation and
 * IsPlayAnimation start and poll the Animation component on this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPnlGoalPopup : UIPnlView
{
	private const int MAX_GOAL_SLOT = 2;
	
	public Transform[] goalTrans = new Transform[MAX_GOAL_SLOT];
	public UISprite[] imgGoalBlocks = new UISprite[MAX_GOAL_SLOT];
	public UILabel[] lblGoalCounts = new UILabel[MAX_GOAL_SLOT];
	
	public UILabel lblGoalDesc;
	public UILabel lblScore;
	public UILabel lblMove;
	
	/// <summary>
	/// Local positions; Awake sets the popup at initPos and stores world-space copies of targetPos
	/// and lastPos.
	/// </summary>
	public Vector3 initPos = new Vector3(-770, 0, 0);
	public Vector3 targetPos = new Vector3(0, 0, 0);
	public Vector3 lastPos = new Vector3(770, 0, 0);
	
	public iTween.EaseType showEaseType = iTween.EaseType.easeOutBack;
	public iTween.EaseType hideEaseType = iTween.EaseType.easeInBack;
	
	private Vector3 _targetWorldPos;
	private Vector3 _lastWorldPos;
	
	private bool _isPlaying = false;
	/// <summary>
	/// The first slot's original position, restored by SetGoalBlock whenever the goal count is not
	/// 1. This undoes the centring from an earlier single-goal stage.
	/// </summary>
	private Vector3 _goal0LocalPos;
	
	
	protected override void Awake()
	{
		base.Awake();
		if(lblGoalDesc == null)
		{
			lblGoalDesc = transform.FindChild("lblGoalDesc").GetComponent<UILabel>();
		}
		if(lblScore == null)
		{
			lblScore = transform.FindChild("lblScore").GetComponent<UILabel>();
		}
		if(lblMove == null)
		{
			lblMove = transform.FindChild("lblMove").GetComponent<UILabel>();
		}
		
		for (int i=0; i < MAX_GOAL_SLOT; ++i)
		{
			string goalName = string.Format("Goal{0}", i+1);
			goalTrans[i] = transform.FindChild(goalName);
			imgGoalBlocks[i] = goalTrans[i].FindChild("imgBlock").GetComponent<UISprite>();
			lblGoalCounts[i] = goalTrans[i].FindChild("lblNum").GetComponent<UILabel>();
		}
		// Captured before any re-centring, so the value restored later is the layout's own
		// position.
		_goal0LocalPos = goalTrans[0].localPosition;
		transform.localPosition = initPos;
		_targetWorldPos = UIMgr.ConvetLocalToWorldPosition(targetPos);
		_lastWorldPos = UIMgr.ConvetLocalToWorldPosition(lastPos);
	}
	
	public override void Show(string dataStr, Dictionary<string, string> options)
	{
		base.Show(dataStr, options);
		gameObject.SetActive(true);
		SetGoalInfo();
	}
	
	public void PlayAnimation()
	{
		this.animation.Play();
	}
	
	public bool IsPlayAnimation()
	{
		return this.animation.isPlaying;
	}
	
	public override void Hide()
	{
		base.Hide();
		
		gameObject.SetActive(false);
	}
	
	private void SetGoalInfo()
	{
		StageInfo stage = StagesData.instance.GetStage(GameData.playStageNumber);
		WinInfo winInfo = stage.winInfo;
		// WinDefine is loaded with this stage's win info first, because the goal count and
		// typeOrder read next come from it.
		WinDefine.SetBerakType(winInfo);
		SetGoalBlock(WinDefine.dicBreakTypeCount.Count);
		SetGoalMove(winInfo.allowMoves);
		SetGoalScore(winInfo.GoalScore());
	}
	
	private void SetGoalBlock(int count)
	{
		// With zero goals, the description text replaces both slots and the fill loop below does
		// nothing. With two or more goals, both slots are shown.
		if(count == 0)
		{
			lblGoalDesc.gameObject.SetActive(true);
			lblGoalDesc.text = TextDatas.GetText(TEXT_CATEGORY.Common, 73);
			lblGoalCounts[0].gameObject.SetActive(false);
			imgGoalBlocks[0].gameObject.SetActive(false);
			lblGoalCounts[1].gameObject.SetActive(false);
			imgGoalBlocks[1].gameObject.SetActive(false);
		}
		else if(count == 1)
		{
			lblGoalCounts[0].gameObject.SetActive(true);
			imgGoalBlocks[0].gameObject.SetActive(true);
			lblGoalCounts[1].gameObject.SetActive(false);
			imgGoalBlocks[1].gameObject.SetActive(false);
			lblGoalDesc.gameObject.SetActive(false);
		}
		else
		{
			lblGoalCounts[0].gameObject.SetActive(true);
			imgGoalBlocks[0].gameObject.SetActive(true);
			lblGoalCounts[1].gameObject.SetActive(true);
			imgGoalBlocks[1].gameObject.SetActive(true);
			lblGoalDesc.gameObject.SetActive(false);
		}
		
		// Fills slots 0 to count-1 in WinDefine.typeOrder, setting each slot's sprite and target
		// count.
		for(int i=0; i < count; ++i)
		{
			WinDefine.GoalType goalType = WinDefine.typeOrder[i];
			imgGoalBlocks[i].spriteName = WinDefine.GetBreakTypeimgName(goalType);
			int count2 = WinDefine.GetGoalCount(goalType);
			lblGoalCounts[i].text = count2.ToString();
		}
		// A lone goal is centred at x = 0. Otherwise the first slot returns to its original position.
		if(count == 1)
		{
			Vector3 pos = goalTrans[0].transform.localPosition;
			pos.x = 0;
			goalTrans[0].localPosition = pos;
		}
		else
		{
			goalTrans[0].localPosition = _goal0LocalPos;
		}
	}
	
	private void SetGoalScore(int goalScore)
	{
		lblScore.text = Util.GetCommaScore(goalScore);
	}
	
	private void SetGoalMove(int goalMove)
	{
		lblMove.text = goalMove.ToString();
	}
}
