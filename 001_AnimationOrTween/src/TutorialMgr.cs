using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Runs the tutorials written in tabledata_tutorial_dialog. Each row is
/// [id, stage, kind, startText, endText, arg]: the texts are TEXT_CATEGORY.Tutorial indices shown
/// one line per click (startText 0 shows none), and the rows of a stage run in table order.
///   Talk      a talk; arg "type|costume" shows that head, "Edward" ends it by hiding edward.
///   Select    a talk asking to tap the character in slot 1; it goes on once the info panel closes.
///   Match     a forced match, arg "x|y|DIR|chara|COLOR": character chara wants COLOR and the hand
///             shows the drag from cell x,y that BlockTouch reads as DIR (DIR_CHECK names the other
///             way: DOWN is a drag up, LEFT a drag right); its talk shows with the hand.
///   Skill     after a Match: the fed character's skill aims at arg "x|y|BLOCK_TYPE"; its talk
///             follows the skill.
///   Fever     a talk shown once when FeverTutorial reaches step arg.
///   Chara     one slot of the stage's fixed line-up, arg "type|costume".
///   Loby      lobby step n (the n-th Loby row of the stage): arg "" goes on by a talk click,
///             "x,y,z" by touching the marker there, a UI_VIEW name hides the tutorial and opens it.
///   CutScene  clearing the stage leads to the cut scene.
///   Gold, FeverUnlock  gold combos or fever stay locked before this stage.
///   BlockInfo the block popup at the start: title startText, description endText, sprite arg.
/// A stage with no Talk, Select, Match or Skill row is no tutorial: IsEndTutorial is true and every
/// forced-match query answers no.
/// </summary>
public class TutorialMgr : MonoBehaviour
{
	public static TutorialMgr instance;

	public bool isBlockInfoPopup = false;
	public bool lobyTutorialMode = false;
	public bool isTutorialTalk = false;
	public bool alreadySelectCharacter = false;
	public bool isTargetSkill = false;
	public int lobyStep = 0;

	List<List<object>> _rows = new List<List<object>>();
	List<TutorailTalkInfo> _talks = new List<TutorailTalkInfo>();

	int _stageNum;
	List<int> _steps = new List<int>();		// rows of the stage's Talk, Select, Match and Skill steps
	int _step = -1;
	int _talkRow = -1;
	int _textIndex;
	bool _forceRequested = false;
	bool _showHand = false;
	bool _matchDone = false;
	bool _boardMoved = false;
	int _skillRow = -1;
	List<int> _shownFevers = new List<int>();
	bool _lobyDone = false;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// A tutorial left half-way ends with its scene; the Game scene's START sets the steps again.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		_steps.Clear();
	}

	void Update()
	{
		if (IsEndTutorial() || _step < 0)
			return;

		string kind = Kind(_steps[_step]);
		if (kind == "Select" && alreadySelectCharacter && !UIMgr.instance.IsTopView(UI_VIEW.CHARACTER_INFO))
		{
			EndTalk();
		}
		else if (kind == "Match" && _matchDone && !IsNextSkill())
		{
			// Goes on once the board has settled after the forced move.
			GameMgr gm = GameMgr.instance;
			if (!gm.checkedPossibleMove)
				_boardMoved = true;
			else if (_boardMoved && gm.IsCheckPossibleMove())
				NextStep();
		}
	}

	public void LoadTalkDialogData(List<object> dataList)
	{
		_rows.Clear();
		_talks.Clear();
		foreach (List<object> data in dataList)
		{
			_rows.Add(data);
			_talks.Add(new TutorailTalkInfo((int)(long)data[3], (int)(long)data[4]));
		}
	}

	#region table
	string Kind(int row)
	{
		return (string)_rows[row][2];
	}

	string Arg(int row)
	{
		return _rows[row].Count > 5 ? (string)_rows[row][5] : string.Empty;
	}

	string[] Args(int row)
	{
		return Arg(row).Split('|');
	}

	List<int> FindRows(int stage, string kind)
	{
		List<int> list = new List<int>();
		for (int i = 0; i < _rows.Count; i++)
		{
			if ((int)(long)_rows[i][1] == stage && Kind(i) == kind)
				list.Add(i);
		}
		return list;
	}

	bool IsUnlocked(string kind)
	{
		for (int i = 0; i < _rows.Count; i++)
		{
			if (Kind(i) == kind && _stageNum < (int)(long)_rows[i][1])
				return false;
		}
		return true;
	}
	#endregion

	#region stage queries
	public bool IsTutorialStage()
	{
		return _steps.Count > 0;
	}

	public bool IsEndTutorial()
	{
		return _steps.Count == 0 || _step >= _steps.Count;
	}

	public bool IsTutorialCharacterStage(int stage)
	{
		return FindRows(stage, "Chara").Count > 0;
	}

	public int ShowTutorialCharaCount(int stage)
	{
		return FindRows(stage, "Chara").Count;
	}

	public int GetCharaTypeId(int stage, int index)
	{
		return int.Parse(Args(FindRows(stage, "Chara")[index])[0]);
	}

	public int GetCostumeId(int stage, int index)
	{
		return int.Parse(Args(FindRows(stage, "Chara")[index])[1]);
	}

	public bool IsEndCutSceneStage(int stage)
	{
		return FindRows(stage, "CutScene").Count > 0;
	}

	public bool IsUnlockJGoldStage()
	{
		return IsUnlocked("Gold");
	}

	public bool IsFeverUnLockStage()
	{
		return IsUnlocked("FeverUnlock");
	}

	public bool IsLobyStage()
	{
		return !_lobyDone && FindRows(GameData.playStageNumber, "Loby").Count > 0;
	}
	#endregion

	#region in-game flow
	/// <summary>
	/// START of every round, before the board is built: the stage's steps start over.
	/// </summary>
	public void InitInGameTutorialMgr()
	{
		_stageNum = GameMgr.instance.stageNum;
		_steps.Clear();
		for (int i = 0; i < _rows.Count; i++)
		{
			string kind = Kind(i);
			if ((int)(long)_rows[i][1] == _stageNum
				&& (kind == "Talk" || kind == "Select" || kind == "Match" || kind == "Skill"))
				_steps.Add(i);
		}
		_step = -1;
		_talkRow = -1;
		_forceRequested = false;
		_showHand = false;
		_matchDone = false;
		_skillRow = -1;
		_shownFevers.Clear();
		isTutorialTalk = false;
		isTargetSkill = false;
		alreadySelectCharacter = false;
		isBlockInfoPopup = false;
		lobyTutorialMode = false;
	}

	/// <summary>
	/// GameMgr waits while event mode is on, so the start steps keep it on until the first forced
	/// match or the end.
	/// </summary>
	public void ShowStartPopup(int stage)
	{
		if (!IsTutorialStage())
			return;

		GameMgr.instance.SetEventMode(true, false);
		NextStep();
	}

	void NextStep()
	{
		_step++;
		_matchDone = false;
		_boardMoved = false;

		if (IsEndTutorial())
		{
			HideView();
			GameMgr.instance.SetEventMode(false, false);
			return;
		}

		int row = _steps[_step];
		string kind = Kind(row);
		if (kind == "Match")
		{
			if (IsNextSkill())
			{
				_skillRow = _steps[_step + 1];
				isTargetSkill = true;
			}

			if (_forceRequested)
			{
				ShowForceHand();
			}
			else
			{
				// The characters pick the forced request once event mode is off.
				HideView();
				GameMgr.instance.SetEventMode(false, false);
			}
			return;
		}

		GameMgr.instance.SetEventMode(true, false);
		if (kind == "Select")
			alreadySelectCharacter = false;
		if (_talks[row].startTextIndex > 0)
		{
			StartTalk(row);
			if (kind == "Select")
				SetHandPosition(true);
		}
		else if (kind == "Select")
		{
			_talkRow = row;
			ShowView();
			SetHandPosition(true);
		}
		else
		{
			NextStep();
		}
	}

	bool IsNextSkill()
	{
		return _step + 1 < _steps.Count && Kind(_steps[_step + 1]) == "Skill";
	}

	/// <summary>
	/// The Match row still to be played: the current one until its move is made, else the next one.
	/// </summary>
	int NextMatchRow()
	{
		for (int i = Mathf.Max(_step, 0); i < _steps.Count; i++)
		{
			if (Kind(_steps[i]) == "Match" && !(i == _step && _matchDone))
				return _steps[i];
		}
		return -1;
	}

	public bool IsForceMatchStage()
	{
		for (int i = 0; i < _steps.Count; i++)
		{
			if (Kind(_steps[i]) == "Match")
				return true;
		}
		return false;
	}

	public bool IsForceMatchEnd()
	{
		return NextMatchRow() < 0;
	}

	/// <summary>
	/// While a forced match is still to come, every food request is the forced one.
	/// </summary>
	public bool IsForceMatchEvent()
	{
		return !_forceRequested && NextMatchRow() >= 0;
	}

	public bool IsShowHand()
	{
		return _showHand;
	}

	public Vector2 GetMatchPostion()
	{
		string[] args = Args(NextMatchRow());
		return new Vector2(int.Parse(args[0]), int.Parse(args[1]));
	}

	public DIR_CHECK GetMatchDirCheck()
	{
		return (DIR_CHECK)Enum.Parse(typeof(DIR_CHECK), Args(NextMatchRow())[2]);
	}

	public int GetWantCharaNum()
	{
		return int.Parse(Args(NextMatchRow())[3]);
	}

	public BLOCK_COLOR GetWantFood()
	{
		return (BLOCK_COLOR)Enum.Parse(typeof(BLOCK_COLOR), Args(NextMatchRow())[4]);
	}

	public Vector2 GetSkillTargetBoardPos()
	{
		string[] args = Args(_skillRow);
		return new Vector2(int.Parse(args[0]), int.Parse(args[1]));
	}

	public BLOCK_TYPE GetSkillMakeType()
	{
		return (BLOCK_TYPE)Enum.Parse(typeof(BLOCK_TYPE), Args(_skillRow)[2]);
	}

	/// <summary>
	/// The forced request has been made; the hand shows now, or when its step comes.
	/// </summary>
	public void SetForceMatch()
	{
		_forceRequested = true;
		if (_step >= 0 && !IsEndTutorial() && _steps[_step] == NextMatchRow())
			ShowForceHand();
	}

	void ShowForceHand()
	{
		int row = _steps[_step];
		// The few-moves notice of the first settled board gives way to the hand; left under it, its
		// own hide would not reach it.
		if (UIMgr.instance.IsTopView(UI_VIEW.PLAY_INFO))
			UIMgr.instance.HidePanel(UI_VIEW.PLAY_INFO);
		ShowView();
		if (_talks[row].startTextIndex > 0)
			StartTalk(row);

		Vector2 pos = GetMatchPostion();
		Panel().ShowArrow(GameMgr.instance.GetCell((int)pos.x, (int)pos.y).worldPos);
		_showHand = true;
		GameMgr.instance.SetEventMode(false, false);
	}

	/// <summary>
	/// The forced move was made (BlockTouch calls this after DraggedFromHere).
	/// </summary>
	public void EndForceMatch()
	{
		_showHand = false;
		_forceRequested = false;
		_matchDone = true;
		_boardMoved = false;
		isTutorialTalk = false;
		_talkRow = -1;
		Panel().HideArrow();
		Panel().HideTextLine();
		HideView();
	}

	/// <summary>
	/// Every skill ends here; after a forced match with a Skill row, that row's talk follows.
	/// </summary>
	public void EndSkillTalk()
	{
		if (IsEndTutorial() || _step < 0 || !_matchDone || !IsNextSkill())
			return;

		isTargetSkill = false;
		NextStep();
	}

	/// <summary>
	/// Fever steps: 0 fed, 1 happy max, 2 fever starts, 3 fever succeeded, 4 fever failed, 5 feed
	/// failed. A Fever row of the stage for that step talks once per round.
	/// </summary>
	public void FeverTutorial(int step, int charaTypeId)
	{
		if (isTutorialTalk || _showHand)
			return;

		List<int> rows = FindRows(_stageNum, "Fever");
		for (int i = 0; i < rows.Count; i++)
		{
			if (Args(rows[i])[0] == step.ToString() && !_shownFevers.Contains(rows[i]))
			{
				_shownFevers.Add(rows[i]);
				GameMgr.instance.SetEventMode(true, false);
				StartTalk(rows[i]);
				return;
			}
		}
	}

	/// <summary>
	/// Spawns keep the colour the stage's spawn data drew; the tutorial boards are laid out by their
	/// stage data.
	/// </summary>
	public void SpawnBlockColor(ref BLOCK_COLOR color)
	{
	}

	public bool IsSelectCharacter()
	{
		return !IsEndTutorial() && _step >= 0 && Kind(_steps[_step]) == "Select" && !alreadySelectCharacter;
	}

	/// <summary>
	/// true puts the touch marker on the character in slot 1; false puts the hand back on the bubble.
	/// </summary>
	public void SetHandPosition(bool isOnCharacter)
	{
		if (isOnCharacter)
		{
			Vector3 pos = GameMgr.instance.charaMgr.characters[1].bubbleTrans.position;
			Panel().SetTouchPosition(CameraMgr.instance.ConvertMainToNGUIPos(pos));
		}
		else
		{
			Panel().ResetPostionHand();
		}
	}
	#endregion

	#region block info
	/// <summary>
	/// For a stage without a tutorial: its block popup opens once the board first settles.
	/// </summary>
	public void SetStartBlockInfoPopup()
	{
		isBlockInfoPopup = FindRows(GameMgr.instance.stageNum, "BlockInfo").Count > 0;
	}

	public void OpenBlockInfoPopup()
	{
		isBlockInfoPopup = false;
		List<int> rows = FindRows(GameMgr.instance.stageNum, "BlockInfo");
		if (rows.Count == 0)
			return;

		TutorailTalkInfo talk = _talks[rows[0]];
		UIMgr.instance.ShowPanel(UI_VIEW.POPUP_BLOCK_INFO);
		PopupBlockInfo popup = UIMgr.instance.GetpnlView(UI_VIEW.POPUP_BLOCK_INFO) as PopupBlockInfo;
		popup.SetInfos(TextDatas.GetText(TEXT_CATEGORY.Tutorial, talk.startTextIndex),
			TextDatas.GetText(TEXT_CATEGORY.Tutorial, talk.endTextIndex), Arg(rows[0]));
		popup.SetInGameEvent();
	}
	#endregion

	#region talk
	void StartTalk(int row)
	{
		_talkRow = row;
		_textIndex = _talks[row].startTextIndex;
		isTutorialTalk = true;
		ShowView();
		ShowLine();
	}

	void ShowLine()
	{
		string text = TextDatas.GetText(TEXT_CATEGORY.Tutorial, _textIndex);
		string[] args = Args(_talkRow);
		string kind = Kind(_talkRow);
		if ((kind == "Talk" || kind == "Select") && args.Length >= 2)
			Panel().ShowTextLine(text, int.Parse(args[0]), int.Parse(args[1]));
		else
			Panel().ShowTextLine(text, -1, 0);
	}

	/// <summary>
	/// A click on the bubble: the next line, or the end of the talk after its last line. The talk of
	/// a forced match or a character selection stays on its last line.
	/// </summary>
	public void NextTalk()
	{
		if (!isTutorialTalk || _talkRow < 0)
			return;

		if (_textIndex >= _talks[_talkRow].endTextIndex)
		{
			string kind = Kind(_talkRow);
			if (kind != "Match" && kind != "Select")
				EndTalk();
			return;
		}

		_textIndex++;
		ShowLine();
	}

	public void EndTalk()
	{
		if (_talkRow < 0)
			return;

		isTutorialTalk = false;
		string kind = Kind(_talkRow);
		_talkRow = -1;
		Panel().HideTextLine();

		if (kind == "Fever")
		{
			HideView();
			GameMgr.instance.SetEventMode(false, false);
		}
		else
		{
			NextStep();
		}
	}

	public bool IsHideEdward()
	{
		return isTutorialTalk && _talkRow >= 0 && Arg(_talkRow) == "Edward"
			&& _textIndex >= _talks[_talkRow].endTextIndex;
	}
	#endregion

	#region lobby
	/// <summary>
	/// The Ready panel starts the lobby steps; the tutorial panel's Show takes step 0 to step 1.
	/// </summary>
	public void InitLobyTutorial()
	{
		lobyTutorialMode = true;
		lobyStep = 0;
		UIMgr.instance.ShowPanel(UI_VIEW.TUTORIAL);
		if (lobyStep == 0)
			NextLobyTutorialStep();
	}

	public void NextLobyTutorialStep()
	{
		List<int> rows = FindRows(GameData.playStageNumber, "Loby");
		UIpnlTutorial panel = Panel();
		lobyTutorialMode = true;
		lobyStep++;
		// The tutorial panel takes bubble clicks only while a talk is shown.
		isTutorialTalk = false;
		panel.HideLobyTextLine();
		panel.HideLobyTouch();

		if (lobyStep > rows.Count)
		{
			// The panel is hidden while still in lobby mode, which keeps its Hide off the game board.
			HideView();
			lobyTutorialMode = false;
			lobyStep = 0;
			_lobyDone = true;
			return;
		}

		int row = rows[lobyStep - 1];
		string arg = Arg(row);
		if (arg.Length > 0 && Enum.IsDefined(typeof(UI_VIEW), arg))
		{
			HideView();
			UIMgr.instance.ShowPanel((UI_VIEW)Enum.Parse(typeof(UI_VIEW), arg));
			return;
		}

		if (_talks[row].startTextIndex > 0)
		{
			isTutorialTalk = true;
			panel.ShowLobyTextLine(TextDatas.GetText(TEXT_CATEGORY.Tutorial, _talks[row].startTextIndex));
		}
		if (arg.Length > 0)
		{
			string[] p = arg.Split(',');
			panel.SetLobyTouchPosition(new Vector3(float.Parse(p[0]), float.Parse(p[1]), float.Parse(p[2])));
		}
	}

	public bool IsTalkClickNextStep()
	{
		List<int> rows = FindRows(GameData.playStageNumber, "Loby");
		return lobyTutorialMode && lobyStep >= 1 && lobyStep <= rows.Count && Arg(rows[lobyStep - 1]).Length == 0;
	}
	#endregion

	UIpnlTutorial Panel()
	{
		return UIMgr.instance.GetpnlView(UI_VIEW.TUTORIAL) as UIpnlTutorial;
	}

	void ShowView()
	{
		UIMgr.instance.ShowPanel(UI_VIEW.TUTORIAL);
	}

	void HideView()
	{
		if (UIMgr.instance.IsTopView(UI_VIEW.TUTORIAL))
			UIMgr.instance.HidePanel(UI_VIEW.TUTORIAL);
	}
}
