using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillMgr : MonoBehaviour
{
	// public
	public static SkillMgr instance;
	
	// private
    GameMgr _gm;
	public List<Skill> skillList = new List<Skill>();

	public Transform eventTrans;
	public GameObject rainbowWaterLoopPrefab;
	public GameObject rainbowWaterPrefab;
	public SwitchBlockArea switchBlockArea;
	private int _currentMoveCount;          // 현재 움직임 카운트
    private int _targetMoveCount;           // 목표 움직임 카운트

    public GameObject goRemoveItem;
    public Vector3 removeItemOffset = new Vector3(60f, 45f, 0f);
    private Animation _removeAnimation;

	public GameObject goItemToping;
	public Vector3 toppingOffset = new Vector3(50f, 90f, 0f);
	private Animation _toppingAnimation;

	private Cell _clickCell1;
	private Cell _clickCell2;

	private string _currentUseItemCode = null;
    private UIpnlUseItemInfo _pnlUseItemInfo = null;

	private RemoveBlockStep _removeBlockStep;
	private SwitchBlockStep _switchBlockStep;
	private MakeToppingStep _makeToppingStep;

	static Dictionary<string, int> im = null;
	static Dictionary<string, int> io = null;

	private GameMgr gm
	{
		get
		{
			if(_gm == null)
			{
				_gm = GameMgr.instance;
			}

			return _gm;
		}
	}
	
	// ! ============================================================================== ! //
	// ! Unity Function ! //

	void Awake()
	{
		instance = this;
		gm.skillMgr = this;
	}
	
	void Start()
	{
		
	}
	
	void OnDestroy()
	{
		skillList.Clear();
		_gm = null;
		instance = null;
	}

	/// <summary>
	/// Game Loop.
	/// </summary>
	void Update()
	{
		for(int i = 0; i < skillList.Count; i++)
		{
			if(skillList[i].IsReadySkill())
			{
				skillList[i].DoSkill();
			}
			else
			{
				skillList[i].Update();
			}
		}
	}
	
	// ! ============================================================================== ! //
	// ! Base Skill Process Functions ! //

	public bool IsSkilling()
	{
		for(int i=0; i<skillList.Count; i++)
		{
			if(skillList[i].IsSkilling())
			{
				return true;
			}
		}

		return false;
	}
	
	public void Reset()
	{
		StopAllCoroutines();

		for(int i=0; i<skillList.Count; i++)
		{
			skillList[i].Reset();
		}

		skillList.Clear();
	}

	public void CompleteSkill(Skill skill)
	{
		if(skillList.Contains(skill))
		{
			skillList.Remove(skill);
		}
	}
	
	// ! ============================================================================== ! //
	// ! Character Skill Process Functions ! //
	
	public void UseSkill(Character character, CharaSkillKind skillKind, List<Cell> targetCells)
	{
		CharaSkill skill = new CharaSkill(this, targetCells, character, skillKind);
		skill.Ready();
		skillList.Add(skill);
	}
	
	public void UseSkill(Character character, CharaSkillKind skillKind, BLOCK_TYPE changeType, List<Cell> targetCells)
	{
		CharaSkill skill = new CharaSkill(this, targetCells, character, skillKind, changeType);
		skill.Ready();
		skillList.Add(skill);
	}

	public void UseSkill(Character character, CharaSkillKind skillKind, BLOCK_COLOR changeColor, List<Cell> targetCells)
	{
		CharaSkill skill = new CharaSkill(this, targetCells, character, skillKind, changeColor);
		skill.Ready();
		skillList.Add(skill);
	}

	public void DoCharacterSkill(CharaSkill skill)
	{
		switch (skill.kind) 
		{ 
		case CharaSkillKind.BreakPowerBlock:
			StartCoroutine(BreakeSpecials(skill));
			break;

		case CharaSkillKind.BreakNormalBlock:
			StartCoroutine(BreakBlocks(skill));
			break;

		case CharaSkillKind.CreatePowerBlock:
			StartCoroutine(CreatePowers(skill));
			break;

		case CharaSkillKind.GetGoldBlock:
			StartCoroutine(GetGolds(skill));
			break;

		case CharaSkillKind.RemoveObstacle:
			StartCoroutine(RemoveObstacle(skill));
			break;

		case CharaSkillKind.ChangeColor:
			StartCoroutine(ChangeColors(skill));
			break;
		};
	}
	
	IEnumerator BreakeSpecials(CharaSkill skill)
	{
		skill.ShotBullets();

		while(skill.targetCells.Count > 0)
		{
			for(int i=skill.targetCells.Count - 1; i>=0; i--)
			{
				if(skill.targetCells[i].isBulletHit)
				{
					skill.targetCells[i].DestroyBox();
					skill.targetCells[i].matchReady = false;
					skill.targetCells[i].isBulletHit = false;
					skill.targetCells.RemoveAt(i);
				}
			}
						
			yield return null;
		}

		skill.CompleteSkill();
	}
	
	IEnumerator BreakBlocks(CharaSkill skill)
	{
		skill.ShotBullets();

		int score = 0;

		while(skill.targetCells.Count > 0)
		{
			for(int i=skill.targetCells.Count - 1; i>=0; i--)
			{
				if(skill.targetCells[i].isBulletHit)
				{
					skill.targetCells[i].DestroyBox();
					score = skill.targetCells[i].GetScoreAfterDestroy(ScoreType.CHACTER_SKILL);
					gm.AddScore(score, skill.targetCells[i].localPos);
					skill.targetCells[i].isBulletHit = false;
					skill.targetCells[i].matchReady = false;
					skill.targetCells.RemoveAt(i);
				}
			}
			
			yield return null;
		}

		skill.CompleteSkill();
	}

	IEnumerator CreatePowers(CharaSkill skill)
	{
		skill.ShotBullets();

		while(skill.targetCells.Count > 0)
		{
			for(int i=skill.targetCells.Count - 1; i>=0; i--)
			{
				if(skill.targetCells[i].isBulletHit)
				{
					BoardEffectMgr.instance.DoBoardEffect(EFFECT_TYPE.JOIN, skill.targetCells[i].posX, skill.targetCells[i].posY);
					skill.targetCells[i].SetChangeBlock(skill.changeType);
					skill.targetCells[i].matchReady = false;
					skill.targetCells[i].isBulletHit = false;
					skill.targetCells.RemoveAt(i);
				}
			}
			
			yield return null;
		}
		
		skill.CompleteSkill();
	}

	IEnumerator RemoveObstacle(CharaSkill skill)
	{
		skill.ShotBullets();

		int score = 0;

		while(skill.targetCells.Count > 0)
		{
			for(int i=skill.targetCells.Count - 1; i>=0; i--)
			{
				if(skill.targetCells[i].isBulletHit)
				{
					BoardEffectMgr.instance.DoBoardEffect(EFFECT_TYPE.JOIN, skill.targetCells[i].posX, skill.targetCells[i].posY);
					skill.targetCells[i].RemoveObstacle();
					score = skill.targetCells[i].GetScoreAfterDestroy(ScoreType.CHACTER_SKILL);
					gm.AddScore(score, skill.targetCells[i].localPos);
					skill.targetCells[i].matchReady = false;
					skill.targetCells[i].isBulletHit = false;
					skill.targetCells.RemoveAt(i);
				}
			}
						
			yield return null;
		}
		
		skill.CompleteSkill();
	}

	IEnumerator ChangeColors(CharaSkill skill)
	{
		skill.ShotBullets();
		
		while(skill.targetCells.Count > 0)
		{
			for(int i=skill.targetCells.Count - 1; i>=0; i--)
			{
				if(skill.targetCells[i].isBulletHit)
				{
					BoardEffectMgr.instance.DoBoardEffect(EFFECT_TYPE.JOIN, skill.targetCells[i].posX, skill.targetCells[i].posY);
					skill.targetCells[i].SetChangeColor(skill.changeColor);
					skill.targetCells[i].isBulletHit = false;
					skill.targetCells[i].matchReady = false;
					skill.targetCells.RemoveAt(i);
				}
			}
			
			yield return null;
		}
		
		skill.CompleteSkill();
	}

	IEnumerator GetGolds(CharaSkill skill)
	{
		skill.ShotBullets();

		int score = 0;

		while(skill.targetCells.Count > 0)
		{
			for(int i=skill.targetCells.Count - 1; i>=0; i--)
			{
				if(skill.targetCells[i].isBulletHit)
				{
					if(skill.targetCells[i].block.abilityType == BLOCK_A_TYPE.GOLD)
					{
						skill.targetCells[i].DestroyBox();
						score = skill.targetCells[i].GetScoreAfterDestroy(ScoreType.CHACTER_SKILL);
						gm.AddScore(score, skill.targetCells[i].localPos);
					}
					else
					{
						BoardEffectMgr.instance.DoBoardEffect(EFFECT_TYPE.JOIN, skill.targetCells[i].posX, skill.targetCells[i].posY);
						skill.targetCells[i].SetChangeAbility(BLOCK_A_TYPE.GOLD);
					}

					skill.targetCells[i].isBulletHit = false;
					skill.targetCells[i].matchReady = false;
					skill.targetCells.RemoveAt(i);
				}
			}
			
			yield return null;
		}
		
		skill.CompleteSkill();
	}
	
	// ! ============================================================================== ! //
	// ! Event Skill Process Functions ! //

	public void UseLastEventSkill(int moveCount)
	{
		List<Cell> targetCells = new List<Cell>();
		int blockCount = _gm.GetChangeNormalCellCount();

		if(blockCount > 0)
		{
			int skillCount = Mathf.Min(moveCount, blockCount);

			for(int i = 0; i != skillCount; i++)
			{
				Cell targetCell = null;
				
				int cellIndex = Random.Range(0, blockCount);
				while(targetCell == null || targetCells.Contains(targetCell))
				{
					targetCell = _gm.GetChangeNormalCell(cellIndex);
					cellIndex = (cellIndex + 1) % blockCount;
				}
				
				targetCells.Add(targetCell);
			}
			
			EventSkill skill = new EventSkill(this, targetCells, EventSubType.LAST_BONUS);
			skill.Ready();
			skillList.Add(skill);
		}
	}

	public void UseRainbowWater(int posX, int posY, TILE_DIR dir)
	{
		StartCoroutine(WaitRainbowWater(posX, posY, dir));
	}

	IEnumerator WaitRainbowWater(int posX, int posY, TILE_DIR dir)
	{
		yield return null;

		Cell rainbowCell = gm.GetCell(posX, posY);
 
		GameObject aniObj = Util.CreateGameObject(eventTrans.gameObject, rainbowWaterLoopPrefab);
		aniObj.transform.position = rainbowCell.worldPos;
		AniRainbowWater aniScript = aniObj.GetComponent<AniRainbowWater>();
		aniScript.Rotate(rainbowCell.tile.tileDir);
		aniScript.PlayLoop();

		while(gm.IsCheckPossibleMove() == false)
		{
			yield return null;
		}

		aniScript.Stop();

		// 대기가 끝난 시점은 보드가 움직여 리필되거나 보드 셔플이 일어난 후임 : Refilling 대기가 끝난 것이 아니다.
		gm.NotifyBoardHasChanged();

		RainbowWaterInfo info = InGameSpecialData.instance.rainbowWaterInfo;
		int changeCount = Random.Range(info.makeMinBlock, info.makeMaxBlock);
		
		int addX = 0;
		int addY = 0;
        
		if(dir == TILE_DIR.LEFT)
        {
            addX = -2;
        }
        else if(dir == TILE_DIR.RIGHT)
        {
            addX = 2;
        }
        else if(dir == TILE_DIR.UP)
        {
            addY = 2;
        }
        else if(dir == TILE_DIR.DOWN)
        {
            addY = -2;
        }

		// 중앙 위치 찾아야 한다
		int centerX = posX + addX;
		int centerY = posY + addY;
		
		int[] choiceIndexes = new int[changeCount];
		int tmpCount = 0;
		while(tmpCount < changeCount)
		{
			int candidateIndex = Random.Range(0, 9);
			bool isFind = false;
			while(isFind == false)
			{
				isFind = true;
				for(int i=0; i<tmpCount; i++)
				{
					if(choiceIndexes[i] == candidateIndex)
					{
						candidateIndex = (candidateIndex + 1) % 9;
						isFind = false;
						break;
					}
				}
			}
			
			choiceIndexes[tmpCount] = candidateIndex;
			tmpCount++;
		}
		
		System.Array.Sort(choiceIndexes);

		List<Cell> targetCells = new List<Cell>();
		tmpCount = 0;
		int choiceIndex = 0;
		for(int x = centerX - 1; x <= centerX + 1; x++)
		{
			if(choiceIndex >= choiceIndexes.Length)
			{
				break;
			}

			for(int y = centerY - 1; y <= centerY + 1; y++)
			{
				if(choiceIndex >= choiceIndexes.Length)
				{
					break;
				}

				if(choiceIndexes[choiceIndex] == tmpCount)
				{
					Cell cell = gm.GetCell(x, y);

					if(cell != null && !cell.IsEmptyCell() && cell.IsChangeNormalState())
					{
						targetCells.Add(cell);
					}

                    choiceIndex++;
				}
            
				tmpCount++;
			}
		}
		
		EventSkill skill = new EventSkill(this, targetCells, EventSubType.RAINBOW_WATER, gm.GetCell(posX, posY));
		skill.Ready();
		skillList.Add(skill);

		InGameData.AddBreakRainbowWaterCount(1);
	}
	
	public void DoEventSkill(EventSkill skill)
	{
		if(skill.eventSubType == EventSubType.LAST_BONUS)
		{
			StartCoroutine(EventLastBonus(skill));
		}

		else if(skill.eventSubType == EventSubType.RAINBOW_WATER)
		{
			StartCoroutine(EventRainbowWater(skill));
		}
	}
	
	IEnumerator EventLastBonus(EventSkill skill)
	{
		int charaIndex = 0;
		List<Cell> breakBlockCells = new List<Cell>(skill.targetCells);
		
		for(int i = 0; i < breakBlockCells.Count; i++)
		{
			Bullet bullet = BulletMgr.instance.NewBullet(BULLET_TYPE.CHARA_LAST);
			int rnd = Random.Range(0, 3);
			if(rnd == 0)
			{
				SoundManager.instance.Play(Sound.last_bonus1);
			}

			else if(rnd == 1)
			{
				SoundManager.instance.Play(Sound.last_bonus2);
			}

			else
			{
				SoundManager.instance.Play(Sound.last_bonus3);
			}

			Vector3 pos = gm.charaMgr.characters[charaIndex].bubbleTrans.position;
			Vector3 boardPosition = CameraMgr.instance.ConvertMainToTk2dPos(pos);
			bullet.transform.position = boardPosition;
			bullet.SetMoveCell(breakBlockCells[i]);
			bullet.Play(false);
            
			charaIndex = (charaIndex + 1) % gm.charaMgr.characters.Count;

			InGameData.AddMove(1);

			yield return new WaitForSeconds(0.08f);
		}
		
		InGameData.SetMove(gm.winInfo.allowMoves);
		CheckShotBullets(skill);
	}

	IEnumerator EventRainbowWater(EventSkill skill)
	{
		GameObject aniObj = Util.CreateGameObject(eventTrans.gameObject, rainbowWaterPrefab);
		aniObj.transform.position = skill.srcCell.worldPos;
		AniRainbowWater aniScript = aniObj.GetComponent<AniRainbowWater>();
		aniScript.Rotate(skill.srcCell.tile.tileDir);
		aniScript.PlayShot();
		
		while(aniScript.IsPlay())
		{
			yield return null;
		}

		aniScript.Stop();
	
		while(skill.targetCells.Count > 0)
		{
			for(int i = skill.targetCells.Count - 1; i >= 0; i--)
			{
				Cell target = skill.targetCells[i];
				BoardEffectMgr.instance.DoBoardEffect(EFFECT_TYPE.JOIN, target.posX, target.posY);

				RainbowWaterInfo info = InGameSpecialData.instance.rainbowWaterInfo;
				int sumPercent = 0;
				for (int j = 0; j < info.makePercents.Length; j++)
				{
					sumPercent += info.makePercents[j];
				}
				        
				int rndNum = Random.Range(0, sumPercent);

				if (target.isFilled && target.block.abilityType == BLOCK_A_TYPE.BOMB)
				{
					InGameData.AddBreakBombCount(target.block.blockColor, 1);
				}

				if (rndNum > info.makePercents[0])
				{
					target.SetChangeBlock(BLOCK_TYPE.CIRCLE);
				}
				else
				{
					target.SetChangeBlock(BLOCK_TYPE.CROSS);
				}
						
				target.matchReady = false;
				target.isBulletHit = false;
				skill.targetCells.RemoveAt(i);
			}
		}

		skill.srcCell.CompleteRainbowWater();
		skill.CompleteSkill();
	}

	public void CheckShotBullets(EventSkill skill)
	{
		if(skill.targetCells != null)
		{
			for(int i = skill.targetCells.Count - 1; i >= 0; i--)
			{
				Cell target = skill.targetCells[i];

				if(target.isBulletHit)
				{
					target.DestroyBox();
					int score = target.GetScoreAfterDestroy(ScoreType.LAST_EVENT);
					gm.AddScore(score, target.localPos);

					target.matchReady = false;
					target.isBulletHit = false;
					skill.targetCells.RemoveAt(i);
				}
			}
		}
	}

	// ! ============================================================================== ! //
	// ! Item Skill Process Functions ! //

	public void UseStartItem(string itemCode, bool animation)
	{
		if(itemCode == "S_Ring")
		{
			ChangeRing(animation, 2);
		}
		else if(itemCode == "S_Cross")
		{
			ChangeCross(animation, 2);
		}
		else if(itemCode == "S_RingCross")
		{
			ChangeCross(animation, 1);
			ChangeRing(animation, 1);
		}
		else if(itemCode == "S_RainBowCandy")
		{
			ChangeRainBowCandy(animation, 1);
		}
		else if(itemCode == "S_RainbowWater")
		{
			ChangeRainBowWater(animation, 1);
		}
		else if(itemCode == "S_AddMove_3")
		{
			AddMove(animation, 3);
		}
	}

	// ! ============================================================================== ! //
	// ! InGame Item Process Functions ! //

	public void UseInGameItem(string itemCode)
	{
		switch(itemCode)
		{
		case "I_AddMove" :
			AddMove(true, 5);
			break;
			
		case "I_SwitchBlock" :
			SwitchBlocks();
			break;

		case "I_RemoveBlock" :
			RemoveBlocks();
			break;

		case "I_Topping" :
			MakeTopping();
			break;
			
		case "I_Recovery_Rblocks" :
			RecoveryBlocks();
			break;
			
		case "I_Shuffle_Block" :
			ShuffleBlock();
			break;

		case "I_AddBomb" :
			AddBomb();
			break;
		}
	}
	
	public void ClickCell(Cell cell)
	{
		if(_currentUseItemCode == "I_RemoveBlock")
		{
			if(_removeBlockStep == SkillMgr.RemoveBlockStep.STEP2)
			{
				_clickCell1 = cell;
				DoRemoveBlockStep2();
			}
		}
		else if(_currentUseItemCode == "I_SwitchBlock")
		{
			if(_switchBlockStep == SkillMgr.SwitchBlockStep.STEP2)
			{
				if(cell.IsSwitchable())
				{
					_clickCell1 = cell;
					DoSwitchBlockStep2();
				}
			}
			else if(_switchBlockStep == SkillMgr.SwitchBlockStep.STEP3)
			{
				_clickCell2 = cell;
				DoSwitchBlockStep3();
			}
		}
		else if(_currentUseItemCode == "I_Topping")
		{
			if(_makeToppingStep == SkillMgr.MakeToppingStep.STEP2)
			{
				if (cell.block.blockType == BLOCK_TYPE.CIRCLE)
				{
					_clickCell1 = cell;
					DoToppingStep2();
				}
			}
		}
	}

	void DoItemSkill()
	{

	}

	void UpdateItem()
	{

	}

	void ChangeRing(bool isMark, int changeCount)
	{
		for(int i = changeCount; i > 0; i--)
		{
			int blockCount = gm.GetChangeNormalCellCount();

			if(blockCount > 0)
			{
				int cellIndex = Random.Range(0, blockCount);
				Cell cell = gm.GetChangeNormalCell(cellIndex);
				cell.SetChangeBlock(BLOCK_TYPE.CIRCLE);
				
				if(isMark)
				{
					cell.OnMark(MarkType.DotLine);
					StartCoroutine(RotateCellAnimation(cell));
					gm.AddMarkCell(cell);
				}
			}
		}
	}

	void ChangeCross(bool isMark, int changeCount)
	{
		for(int i = changeCount; i > 0; i--)
		{
			int blockCount = gm.GetChangeNormalCellCount();

			if(blockCount > 0)
			{
				int cellIndex = Random.Range(0, blockCount);
				Cell cell = gm.GetChangeNormalCell(cellIndex);
				cell.SetChangeBlock(BLOCK_TYPE.CROSS);

				if(isMark)
				{
					cell.OnMark(MarkType.DotLine);
					StartCoroutine(RotateCellAnimation(cell));
					gm.AddMarkCell(cell);
				}
			}
		}
	}

	void ChangeRainBowCandy(bool isMark, int changeCount)
	{
		for(int i = changeCount; i > 0; i--)
		{
			int blockCount = gm.GetChangeNormalCellCount();

			if(blockCount > 0)
			{
				int cellIndex = Random.Range(0, blockCount);
				Cell cell = gm.GetChangeNormalCell(cellIndex);
				cell.SetChangeBlock(BLOCK_TYPE.RAINBOW);

				if(isMark)
				{
					cell.OnMark(MarkType.DotLine);
					StartCoroutine(RotateCellAnimation(cell));
					gm.AddMarkCell(cell);
				}
			}
		}
	}

	void ChangeRainBowWater(bool isMark, int changeCount)
	{
		for(int i = changeCount; i > 0; i--)
		{
			int blockCount = gm.GetChangeNormalCellCount();

			if(blockCount > 0)
			{
				int cellIndex = Random.Range(0, blockCount);
				Cell cell = gm.GetChangeNormalCell(cellIndex);
				cell.SetChangeTile(TILE_TYPE.RAINBOW_WATER);

				if(isMark)
				{
					cell.OnMark(MarkType.DotLine);
					StartCoroutine(RotateCellAnimation(cell));
					gm.AddMarkCell(cell);
				}
			}
		}
	}

	IEnumerator RotateCellAnimation(Cell cell)
	{
		if(cell.isFilled)
		{
			cell.isFalling = true;
			cell.block.Show();
			yield return new WaitForSeconds(0.42f);
			cell.isFalling = false;
		}
	}

	void AddMove(bool inGame, int addCount)
	{
		_currentMoveCount = InGameData.GetMove();
		_targetMoveCount = _currentMoveCount - addCount;
		_gm.SetEventMode(true, false);

		if(inGame)
		{
			_currentUseItemCode = "I_AddMove";
			UseInGameItemLastStep();
		}
		else
		{
			StartCoroutine(AddMoveAnimation());
		}
	}

	void SuccessAddMove()
	{
		StartCoroutine(AddMoveAnimation());
	}

	IEnumerator AddMoveAnimation()
	{
		_gm.OnBoardBackDimmed();

		int addCount = _currentMoveCount - _targetMoveCount;
		SoundManager.instance.Play(Sound.item_add_move);
		
		_pnlUseItemInfo = CreateGameInfo.ShowUseItemInfo(GAME_INFO_TYPE.ITEM_ADD_MOVE);
		_pnlUseItemInfo.PlayAnimation();
		
		if(addCount == 3)
		{
			_pnlUseItemInfo.SetImageIcon(ImageNameData.GetImage("S_AddMove_3"));
			
			// 3개
			_pnlUseItemInfo.SetInfo(TextDatas.GetText(TEXT_CATEGORY.Shop, 0));
		}
		else if(addCount == 5)
		{
			_pnlUseItemInfo.SetImageIcon(ImageNameData.GetImage("I_AddMove"));
			// 5개
			_pnlUseItemInfo.SetInfo(TextDatas.GetText(TEXT_CATEGORY.Shop, 12));
		}

		while(!_pnlUseItemInfo.IsEndAnimation())
		{
			yield return null;
		}

		yield return new WaitForEndOfFrame();
		
		_gm.OffBoardBackDimmed();
		
		while(_currentMoveCount != _targetMoveCount)
		{
			_currentMoveCount--;
            gm.uiInGame.SetMoveCount(_currentMoveCount);
			yield return new WaitForSeconds(0.05f);
		}
		
		InGameData.SetMove(_targetMoveCount);
		CompleteUseItem();
	}

	void AddBomb()
	{
		// 갯수 채우기 아이템
        _currentUseItemCode = "I_AddBomb";
        _gm.SetEventMode(true, false);
		UseInGameItemLastStep();
	}

	void SuccessAddBomb()
	{
		StartCoroutine(AddBombAnimation());
	}

	IEnumerator AddBombAnimation()
	{
		gm.SetEventMode(true, false);
        _gm.OnBoardBackDimmed();
        _gm.tileMgr.SetHighlightTiles();
		_pnlUseItemInfo = CreateGameInfo.ShowUseItemInfo(GAME_INFO_TYPE.ITEM_ADD_BOMB_COUNT);
		_pnlUseItemInfo.PlayAnimation();
		_pnlUseItemInfo.SetInfo(TextDatas.GetText(TEXT_CATEGORY.Shop, 15));

		yield return new WaitForSeconds(1f);

        SoundManager.instance.Play(Sound.item_add_bomb);
		gm.AddBombCount(5, true);

		while(!_pnlUseItemInfo.IsEndAnimation())
		{
			yield return null;
		}

		CompleteUseItem();
	}
	
	void SwitchBlocks()
	{
		_currentUseItemCode = "I_SwitchBlock";
		_gm.SetEventMode(true, true);
        _gm.AllStopHint();
		_switchBlockStep = SkillMgr.SwitchBlockStep.STEP1;
		DoSwitchBlockStep1();
	}
	
	void DoSwitchBlockStep1()
	{
		StoreItemData storeItem = StoreDatas.instance.GetMyStoreItemData(_currentUseItemCode);
		_pnlUseItemInfo = CreateGameInfo.ShowUseItemInfo(GAME_INFO_TYPE.ITEM_SWITCH_BLOCK);
		_pnlUseItemInfo.OnPopup(TextDatas.GetText(TEXT_CATEGORY.Shop, 21), ImageNameData.GetImage(storeItem.itemCode), OnClose);
		gm.charaMgr.OffBubble();
		_gm.OnBoardBackDimmed();
		_gm.tileMgr.SetHighlightTiles();
		_switchBlockStep = SkillMgr.SwitchBlockStep.STEP2;
	}
	
	void DoSwitchBlockStep2()
	{
		switchBlockArea.Show();
		switchBlockArea.CheckArea(_clickCell1.posX, _clickCell1.posY);
		_switchBlockStep = SkillMgr.SwitchBlockStep.STEP3;
	}
	
	void DoSwitchBlockStep3()
	{
		if(gm.IsForceSwitchBlocks(_clickCell1, _clickCell2))
		{
			_switchBlockStep = SkillMgr.SwitchBlockStep.END;
			UseInGameItemLastStep();
		}
		else
		{
			if(_clickCell2.IsSwitchable())
			{
				_clickCell1 = _clickCell2;
				switchBlockArea.CheckArea(_clickCell1.posX, _clickCell1.posY);
			}
			
			_clickCell2 = null;
		}
	}
	
	void SuccessSwitchBlock()
	{
		StartCoroutine(gm.ForceSwitchBlock(_clickCell1, _clickCell2));
        SoundManager.instance.Play(Sound.item_changeplace);
		_gm.SetEventMode(false, false);
		switchBlockArea.Hide();
		CompleteUseItem();
	}
	
	void RemoveBlocks()
	{
		// 선택한 블럭 지우기 
		_currentUseItemCode = "I_RemoveBlock";
		_gm.SetEventMode(true, true);

		_gm.AllStopHint();
		DoRemoveBlockStep1();
	}
	
	void DoRemoveBlockStep1()
	{
		StoreItemData storeItem = StoreDatas.instance.GetMyStoreItemData(_currentUseItemCode);
		_pnlUseItemInfo = CreateGameInfo.ShowUseItemInfo(GAME_INFO_TYPE.ITEM_REMOVE_BLOCK);
		_pnlUseItemInfo.OnPopup(TextDatas.GetText(TEXT_CATEGORY.Shop, 18), ImageNameData.GetImage(storeItem.itemCode), OnClose );
		gm.charaMgr.OffBubble();
		_gm.OnBoardBackDimmed();
		_gm.tileMgr.SetHighlightTiles();
		_removeBlockStep = SkillMgr.RemoveBlockStep.STEP2;
	}
	
	void DoRemoveBlockStep2()
	{
		_removeBlockStep = SkillMgr.RemoveBlockStep.END;
		UseInGameItemLastStep();
	}
	
	void SuccessRemoveBlock()
	{
		StartCoroutine(RemoveAnimation());
	}

    IEnumerator RemoveAnimation()
    {
        goRemoveItem.SetActive(true);
		goRemoveItem.transform.localPosition = _clickCell1.localPos + removeItemOffset;
        SoundManager.instance.Play(Sound.item_scoopup);

        if (_removeAnimation == null)
        {
            _removeAnimation = goRemoveItem.GetComponentInChildren<Animation>();
        }

        _removeAnimation.Play();
        _clickCell1.OnMark(MarkType.DotLine);

        while(_removeAnimation.isPlaying)
        {
            yield return null;
        }

        goRemoveItem.SetActive(false);
        SoundManager.instance.Play(Sound.item_remove);
        _clickCell1.DestroyBox();
        _clickCell1.OffMark();
        _removeBlockStep = SkillMgr.RemoveBlockStep.END;
        CompleteUseItem();
    }

	void RecoveryBlocks()
	{
		_currentUseItemCode = "I_Recovery_Rblocks";
		UseInGameItemLastStep();
	}
	
	void SuccessRecoveryBlockItem()
	{
        List<Cell> targetList = gm.GetObstacleCellList(OBSTACLE_TYPE.ROTTEN);
		StartCoroutine(RecoveryBlocks(targetList));
	}
	
	IEnumerator RecoveryBlocks(List<Cell> targetList)
	{
		gm.SetEventMode(true, false);
		_gm.OnBoardBackDimmed();
		_gm.tileMgr.SetHighlightTiles();
		_pnlUseItemInfo = CreateGameInfo.ShowUseItemInfo(GAME_INFO_TYPE.ITEM_RECOVERY_BLOCK);
		_pnlUseItemInfo.PlayAnimation();
		_pnlUseItemInfo.SetInfo(TextDatas.GetText(TEXT_CATEGORY.Shop, 30));

		yield return new WaitForSeconds(1f);
		SoundManager.instance.Play(Sound.useitem_mgspice);

		for(int i = targetList.Count - 1; i >= 0; i--)
		{
			targetList[i].RemoveObstacle();
			BoardEffectMgr.instance.DoBoardEffect(EFFECT_TYPE.ROT_REFRESH, targetList[i].posX, targetList[i].posY);
		}
		

		while(!_pnlUseItemInfo.IsEndAnimation())
		{
			yield return null;
		}

		yield return new WaitForEndOfFrame();
		CompleteUseItem();
	}
	
	void MakeTopping()
	{
		_currentUseItemCode = "I_Topping";
		_gm.SetEventMode(true, true);
        _gm.AllStopHint();
		_makeToppingStep = SkillMgr.MakeToppingStep.STEP1;
		DoToppingStep1();
	}
	
	void DoToppingStep1()
	{
		StoreItemData storeItem = StoreDatas.instance.GetMyStoreItemData(_currentUseItemCode);
		_pnlUseItemInfo = CreateGameInfo.ShowUseItemInfo(GAME_INFO_TYPE.ITEM_TOPPING);
		_pnlUseItemInfo.OnPopup(TextDatas.GetText(TEXT_CATEGORY.Shop, 27), ImageNameData.GetImage(storeItem.itemCode), OnClose);
		gm.charaMgr.OffBubble();
		_gm.OnBoardBackDimmed();
		_gm.tileMgr.SetHighlightTiles();
		_makeToppingStep = SkillMgr.MakeToppingStep.STEP2;
	}
	
	void DoToppingStep2()
	{
		_makeToppingStep = SkillMgr.MakeToppingStep.END;
		UseInGameItemLastStep();
	}
	
	void SuccessTopping()
	{
		StartCoroutine(ToppingAnimation());
	}

	IEnumerator ToppingAnimation()
	{
		goItemToping.SetActive(true);
		goItemToping.transform.localPosition = _clickCell1.localPos + toppingOffset;
        SoundManager.instance.Play(Sound.item_topping);

		_toppingAnimation = goItemToping.GetComponentInChildren<Animation>();
		_toppingAnimation.Play();
		_clickCell1.OnMark(MarkType.DotLine);

		while(_toppingAnimation.isPlaying)
		{
			yield return null;
		}

		_clickCell1.OffMark();
		goItemToping.SetActive(false);
        _clickCell1.MakeTopping();
		CompleteUseItem();
	}
	
	void ShuffleBlock()
	{
		_currentUseItemCode = "I_Shuffle_Block";
		_gm.SetEventMode(true, false);
		_gm.OnBoardBackDimmed();
		_gm.tileMgr.SetHighlightTiles();
		UseInGameItemLastStep();
	}
	
	void SuccessShuffleBlock()
	{
		StartCoroutine(ShuffleAnimataion());
	}
	
	IEnumerator ShuffleAnimataion()
	{
		_pnlUseItemInfo = CreateGameInfo.ShowUseItemInfo(GAME_INFO_TYPE.ITEM_SHUFFLE);
		_pnlUseItemInfo.PlayAnimation();
		_pnlUseItemInfo.SetInfo(TextDatas.GetText(TEXT_CATEGORY.Shop, 24));

		yield return new WaitForSeconds(0.6f);
		SoundManager.instance.Play(Sound.item_shuffle);
        gm.DoShuffleBlock();
		while(!_pnlUseItemInfo.IsEndAnimation())
		{
			yield return null;
		}
		
		CompleteUseItem();
	}
	
	void CompleteUseItem()
	{
		if(_currentUseItemCode != null)
		{
			StoreDatas.instance.UseItem(_currentUseItemCode);
		}
		
		_gm.charaMgr.OnBubble();
		_gm.OffBoardBackDimmed();
		_gm.tileMgr.SetNormalTiles();
		UIMgr.instance.HidePanel(UI_VIEW.PLAY_USEITEM_INFO);
		
		if(_currentUseItemCode == "I_Topping" || 
			_currentUseItemCode == "I_RemoveBlock" || 
			_currentUseItemCode == "I_SwitchBlock")
		{
            _gm.StopHint();
		}
        
        Messenger.Broadcast<string>("refrshItemNum", _currentUseItemCode);
		_currentUseItemCode = null;
	}

	void OnClose(GameObject go)
	{
		_currentUseItemCode = null;
		_gm.OffBoardBackDimmed();
		_gm.tileMgr.SetNormalTiles();
		_gm.charaMgr.OnBubble();
		switchBlockArea.Hide();
		UIMgr.instance.HidePanel(UI_VIEW.PLAY_USEITEM_INFO);
	}

	public void UseInGameItemLastStep()
	{
		if(NetworkManager.online)
		{
			LormevexServer.instance.SendUseGameItem(_currentUseItemCode, 1);
		}
		else
		{
			SuccessInGameItem();
		}
	}
	
	public void SuccessInGameItem()
	{
		switch(_currentUseItemCode)
		{
		case "I_AddMove" :
			SuccessAddMove();
			break;
			
		case "I_Recovery_Rblocks" :
			SuccessRecoveryBlockItem();
			break;
			
		case "I_RemoveBlock" :
			SuccessRemoveBlock();
			break;
			
		case "I_Shuffle_Block" :
			SuccessShuffleBlock();
			break;	
			
		case "I_SwitchBlock" :
			SuccessSwitchBlock();
			break;
			
		case "I_Topping" :
			SuccessTopping();
			break;
			
		case "I_AddBomb":
			SuccessAddBomb();
			break;
		}
	}
	
	private enum MakeToppingStep
	{
		STEP1,
		STEP2,
		END
	}
	
	private enum RemoveBlockStep
	{
		STEP1,
		STEP2,
		END
	}
	
	private enum SwitchBlockStep
	{
		STEP1,
		STEP2,
		STEP3,
		END
	}

	public void FailInGameItem()
	{
        Debug.Log("Fail");
		CompleteUseItem();
	}
	
	// for animation event
	void OnAnimationEvent(AniTrggerEvent eventKind)
	{
		if(eventKind == AniTrggerEvent.RemoveBlockWithEffect)
		{
			_clickCell1.OffMark();
            BoardEffectMgr.instance.DoBoardEffect(EFFECT_TYPE.REMOVE_BLOCK, _clickCell1.posX, _clickCell1.posY);
		}
	}
}
