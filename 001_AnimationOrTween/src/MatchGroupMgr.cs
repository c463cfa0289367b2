/*
 * Queues pending board matches and power-piece activations, then plays each one out as a coroutine
 * once its delay has passed. CreateGroup and CreatePowerGroup build a group, call Ready on it and
 * append it to a list. Each frame, Update adds the frame time to every inactive group's timer and,
 * once the timer reaches the group's delay, sends the group to DoMatch or DoPower. Every coroutine
 * sets isActive before its first yield, so later frames do not dispatch the group again. Each
 * coroutine then destroys or converts cells, adds score, waits, calls Destroy on the group and
 * removes it from its list, while Reset stops all coroutines and empties both lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MatchGroupMgr : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null before Awake runs and after this object
	/// is destroyed.
	/// </summary>
	public static MatchGroupMgr instance			= null;
	
	// 여러번 순차 수행되서 게임판을 멈춰지게 만드는 플래그.
	public bool extraEvent							= false;

	/// <summary>
	/// A group stays in its list from creation until its coroutine's final wait ends, so it is here
	/// both while waiting and while animating.
	/// </summary>
	private List<MatchGroup> groups					= new List<MatchGroup>();
	private List<PowerGroup> powerGroups			= new List<PowerGroup>();
	
	/// <summary>
	/// Reads GameMgr.instance on every access instead of caching it.
	/// </summary>
	private GameMgr gm
	{
		get
		{
			return GameMgr.instance;
		}
	}
	
	/// <summary>
	/// The group is only queued here; it starts on the first Update in which its timer reaches its
	/// delay.
	/// </summary>
	public void CreateGroup( MATCH_TYPE matchType, Cell targetCell, List<Cell> linkedBlocksX, List<Cell> linkedBlocksY )
	{
		MatchGroup group = new MatchGroup( matchType, targetCell, linkedBlocksX, linkedBlocksY );
		group.Ready();
		groups.Add(group);
	}

	/// <summary>
	/// Returns the queued group so the caller can still set fields on it before Update dispatches
	/// it, such as newType and checkColor, which DoMergeFiveOther reads.
	/// </summary>
	public PowerGroup CreatePowerGroup( POWER_TYPE specialType, Cell targetCell, Cell targetCell2, List<Cell> linkedBlocks )
	{
		PowerGroup group = new PowerGroup( specialType, targetCell, targetCell2, linkedBlocks );
		group.Ready();
		powerGroups.Add(group);
		return group;
	}
	
	public void Reset()
	{
		// Stopping the coroutines first means no running coroutine later removes a group or adds
		// score after the lists are cleared.
		StopAllCoroutines();
		groups.Clear();
		powerGroups.Clear();
	}
	
	void Awake()
	{
		instance = this;
		// GameMgr.instance must already exist when this Awake runs, because gm is dereferenced
		// here.
		gm.mgMgr = this;
	}
	
	void Start()
	{
		extraEvent = false;
	}
	
	void OnDestroy()
	{
		Reset();
		instance = null;
	}
	
	/// <summary>
	/// Power groups are checked before match groups in each frame. For example, with a delay of 0.2
	/// and frames of 0.1 seconds, the timer reaches 0.2 on the second frame and the group is
	/// dispatched then.
	/// </summary>
	void Update()
	{
		// check power
		for(int i = 0; i < powerGroups.Count; ++i)
		{
			PowerGroup group = powerGroups[i];
			if(!group.isActive)
			{
				group.timer += Time.deltaTime;
				if(group.timer >= group.delay)
				{
					DoPower( group );
				}
			}
		}
		
		for(int i = 0; i < groups.Count; ++i)
		{
			MatchGroup group = groups[i];
			if(!group.isActive)
			{
				group.timer += Time.deltaTime;
				if(group.timer >= group.delay)
				{
					DoMatch( group );
				}
			}
		}
	}
	
	/// <summary>
	/// Checks the target cell and both linked lists of every queued or running group, so a cell
	/// still counts while its match is animating.
	/// </summary>
	public bool IsMatchContain(Cell cell)
	{
		for(int i=0; i<groups.Count; i++)
		{
			if(groups[i].targetCell == cell || groups[i].linkedBlocksX.Contains(cell) || groups[i].linkedBlocksY.Contains(cell))
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Stays false until the last match group has finished its closing wait and been removed.
	/// </summary>
	public bool IsMatchEmpty()
	{
		if(groups == null || groups.Count == 0)
			return true;
		
		return false;
	}
	
	public bool IsPowerEmpty()
	{
		if(powerGroups == null || powerGroups.Count == 0)
			return true;
		
		return false;
	}
	
	void DoMatch( MatchGroup group )
	{
		// A rotten cell in the group overrides the match type, so the group is handled as rotten
		// whatever its shape.
		if( group.HasRotten() )
		{
			group.ChangeRotten();
			group.isRot = true;
		}
		
		if( group.isRot )
		{
			StartCoroutine(DoRottenMatch( group ));
		}
		else if( group.matchType == MATCH_TYPE.THREE_MATCH )
		{
			StartCoroutine(DoNormalMatch( group ));
		}
		else if( group.matchType == MATCH_TYPE.FOUR_MATCH )
		{
			StartCoroutine(DoFourMatch( group ));
		}
		else if( group.matchType == MATCH_TYPE.T_MATCH )
		{
			StartCoroutine(DoTMatch( group ));
		}
		else if( group.matchType == MATCH_TYPE.FIVE_MATCH )
		{
			StartCoroutine(DoFiveMatch( group ));
		}
		
		// GOLD
		if( !group.isRot && gm.winInfo.HasGoal( GAME_GOAL.FILL_GOLD_TILE ) )
		{
			StartCoroutine(FillGoldTile( group ) );
		}
	}
	
	IEnumerator DoRottenMatch( MatchGroup group )
	{
		group.isActive = true;
		// Rotten groups wait 0.5 seconds before clearing and then a further 0.3 seconds, so each
		// stays queued for 0.8 seconds after dispatch.
		yield return new WaitForSeconds(0.5f);
		
		// Cells are cleared with false and give no score, splash or sound.
		group.targetCell.DestroyBox( null, false );
		
		foreach( Cell cellX in group.linkedBlocksX )
		{
			cellX.DestroyBox( null, false );
		}
		
		foreach( Cell cellY in group.linkedBlocksY )
		{
			cellY.DestroyBox( null, false );
		}

		yield return new WaitForSeconds(0.3f);
		group.Destroy();
		groups.Remove( group );
	}
	
	
	IEnumerator DoNormalMatch( MatchGroup group )
	{
		group.isActive = true;
		int score = 0;
		
		group.targetCell.DestroyBox( null, true );
		// Each cell's score is read right after its own DestroyBox call and added to the running
		// total.
		score = group.targetCell.GetScoreAfterDestroy( ScoreType.NORMAL );
		gm.SplashFromHere( group.targetCell.posX, group.targetCell.posY );
		group.targetCell.ShowSplashScoreFromHere( ScoreType.NORMAL );
		
		foreach( Cell cellX in group.linkedBlocksX )
		{
			cellX.DestroyBox( null, true );
			score += cellX.GetScoreAfterDestroy( ScoreType.NORMAL );
			gm.SplashFromHere( cellX.posX, cellX.posY );
			cellX.ShowSplashScoreFromHere( ScoreType.NORMAL );
		}
		
		foreach( Cell cellY in group.linkedBlocksY )
		{
			cellY.DestroyBox( null, true );
			score += cellY.GetScoreAfterDestroy( ScoreType.NORMAL );
			gm.SplashFromHere( cellY.posX, cellY.posY );
			cellY.ShowSplashScoreFromHere( ScoreType.NORMAL );
		}
		
		// The total is shown once, at the centre of the group's bounding box, not at each cell.
		Vector3 localPos = CalculateScoreLocalPostion(group);
		gm.AddScore( score, localPos );
		SoundManager.instance.Play( Sound.block_pang );

		yield return new WaitForSeconds(0.3f);
		group.Destroy();
		groups.Remove( group );
	}
	
	
	IEnumerator DoFourMatch( MatchGroup group )
	{
		int score = 0;
		group.isActive = true;
		
		// Instead of being destroyed, the target cell becomes a CIRCLE piece, and the linked cells
		// pass it to DestroyBox, where a normal match passes null.
		group.targetCell.ConvertAfterMatch( BLOCK_TYPE.CIRCLE );
		score = group.targetCell.GetScoreAfterDestroy( ScoreType.NORMAL );
		gm.SplashFromHere( group.targetCell.posX, group.targetCell.posY );
		group.targetCell.ShowSplashScoreFromHere( ScoreType.NORMAL );
		
		SoundManager.instance.Play( Sound.ring_create );
		
		foreach( Cell cellX in group.linkedBlocksX )
		{
			cellX.DestroyBox( group.targetCell, true );
			score += cellX.GetScoreAfterDestroy(ScoreType.NORMAL);
			gm.SplashFromHere( cellX.posX, cellX.posY );
			cellX.ShowSplashScoreFromHere( ScoreType.NORMAL );
		}
		
		foreach( Cell cellY in group.linkedBlocksY )
		{
			cellY.DestroyBox( group.targetCell, true );
			score += cellY.GetScoreAfterDestroy(ScoreType.NORMAL);
			gm.SplashFromHere( cellY.posX, cellY.posY );
			cellY.ShowSplashScoreFromHere( ScoreType.NORMAL );
		}
		
		Vector3 localPos = CalculateScoreLocalPostion(group);
		gm.AddScore( score, localPos );
		yield return new WaitForSeconds(0.3f);
		group.Destroy();
		groups.Remove( group );
	}
	
	
	IEnumerator DoTMatch( MatchGroup group )
	{
		int score = 0;
		group.isActive = true;
		
		// Same flow as the four-match, except that the target becomes a CROSS piece.
		group.targetCell.ConvertAfterMatch( BLOCK_TYPE.CROSS );
		score += group.targetCell.GetScoreAfterDestroy(ScoreType.NORMAL);
		gm.SplashFromHere( group.targetCell.posX, group.targetCell.posY );
		group.targetCell.ShowSplashScoreFromHere( ScoreType.NORMAL );
		
		SoundManager.instance.Play( Sound.cross_create );
		
		foreach( Cell cellX in group.linkedBlocksX )
		{
			cellX.DestroyBox( group.targetCell, true );
			score += cellX.GetScoreAfterDestroy(ScoreType.NORMAL);
			gm.SplashFromHere( cellX.posX, cellX.posY );
			cellX.ShowSplashScoreFromHere( ScoreType.NORMAL );
		}
		
		foreach( Cell cellY in group.linkedBlocksY )
		{
			cellY.DestroyBox( group.targetCell, true );
			score += cellY.GetScoreAfterDestroy(ScoreType.NORMAL);
			gm.SplashFromHere( cellY.posX, cellY.posY );
			cellY.ShowSplashScoreFromHere( ScoreType.NORMAL );
		}
		
		Vector3 localPos = CalculateScoreLocalPostion(group);
		gm.AddScore( score, localPos );
		
		yield return new WaitForSeconds(0.3f);
		group.Destroy();
		groups.Remove( group );
	}
	
	
	/// <summary>
	/// The target cell becomes a RAINBOW piece. The target's and the linked cells' scores are
	/// summed, as in the four and T matches.
	/// </summary>
	IEnumerator DoFiveMatch( MatchGroup group )
	{
		int score = 0;
		group.isActive = true;
		
		SoundManager.instance.Play( Sound.candy_create );

		group.targetCell.ConvertAfterMatch( BLOCK_TYPE.RAINBOW );
		score = group.targetCell.GetScoreAfterDestroy(ScoreType.NORMAL);
		gm.SplashFromHere( group.targetCell.posX, group.targetCell.posY );
		group.targetCell.ShowSplashScoreFromHere( ScoreType.NORMAL );
		
		foreach( Cell cellX in group.linkedBlocksX )
		{
			cellX.DestroyBox( group.targetCell, true );
			score += cellX.GetScoreAfterDestroy(ScoreType.NORMAL);
			gm.SplashFromHere( cellX.posX, cellX.posY );
			cellX.ShowSplashScoreFromHere( ScoreType.NORMAL );
		}
		
		foreach( Cell cellY in group.linkedBlocksY )
		{
			cellY.DestroyBox( group.targetCell, true );
			score += cellY.GetScoreAfterDestroy(ScoreType.NORMAL);
			gm.SplashFromHere( cellY.posX, cellY.posY );
			cellY.ShowSplashScoreFromHere( ScoreType.NORMAL );
		}
		
		Vector3 localPos = CalculateScoreLocalPostion(group);
		gm.AddScore( score, localPos );
		
		yield return new WaitForSeconds(0.3f);
		group.Destroy();
		groups.Remove( group );
	}
	
	
	// 황금블록을 채우는 코루틴.
	IEnumerator FillGoldTile( MatchGroup group )
	{
		// 황금블록 만드는 중에 다른 매치같은거 있으면 황금 블록이 중복되지 않음.	
		extraEvent = true;
		
		int posX = group.targetCell.posX;
		int posY = group.targetCell.posY;
		
		bool isVertical		= false;
		bool isHorizontal	= false;
		
		// A group with horizontal links spreads left and right, and a group with vertical links
		// spreads up and down; a group with both does both.
		if( group.linkedBlocksX.Count > 0 ) 	isHorizontal = true;
		else									isHorizontal = false;
		
		if( group.linkedBlocksY.Count > 0 ) 	isVertical = true;
		else									isVertical = false;
		
		// maxLine is the largest distance from the target to any board edge. For example, with
		// width 9, height 9, posX 2 and posY 5, it is max(2, 7, 5, 4) = 7.
		int maxLine = Mathf.Max(posX, (gm.boardWidth-posX));
		maxLine = Mathf.Max( maxLine, posY );
		maxLine = Mathf.Max( maxLine, (gm.boardHeight-posY));
		
		gm.GetCell( posX, posY ).ChangeGoldTile();
		yield return new WaitForSeconds(0.2f);
		
		bool isLeftStop		= false;
		bool isRightStop	= false;
		bool isUpStop		= false;
		bool isBottomStop	= false;
		
		Cell cell1 = null, cell2 = null;
		// Step i gilds the cell i away on each active side, and each step is followed by a 0.2
		// second wait.
		for(int i=1 ; i<=maxLine ; i++)
		{
			// The loop ends early only once both horizontal sides are blocked and, when spreading
			// vertically, both vertical sides too. A vertical-only spread runs through all maxLine steps.
			if( isLeftStop && isRightStop && (!isVertical || (isUpStop && isBottomStop)))
			{
				break;
			}
			
			if( isHorizontal )
			{
				cell1 = gm.GetCell( posX-i, posY );
				cell2 = gm.GetCell( posX+i, posY );
				
				// A side stops at the first null, empty or STONE cell and stays stopped, so cells
				// beyond that point are never gilded.
				if(cell1 == null || cell1.IsEmptyCell() || cell1.tile.tileType == TILE_TYPE.STONE) isLeftStop	= true;
				if(cell2 == null || cell2.IsEmptyCell() || cell2.tile.tileType == TILE_TYPE.STONE) isRightStop	= true;
				
				if( !isLeftStop ) 	cell1.ChangeGoldTile();
				if( !isRightStop )	cell2.ChangeGoldTile();
			}
			
			if( isVertical )
			{
				cell1 = gm.GetCell( posX, posY+i );
				cell2 = gm.GetCell( posX, posY-i );
				
				if(cell1 == null || cell1.IsEmptyCell() || cell1.tile.tileType == TILE_TYPE.STONE) isUpStop		= true;
				if(cell2 == null || cell2.IsEmptyCell() || cell2.tile.tileType == TILE_TYPE.STONE) isBottomStop	= true;
				
				if( !isUpStop ) 	cell1.ChangeGoldTile();
				if( !isBottomStop )	cell2.ChangeGoldTile();
			}
			
			yield return new WaitForSeconds(0.2f);
		}
		
		// Reached only if the coroutine runs to the end. Reset stops it midway and leaves the flag
		// as it was.
		extraEvent = false;
	}
	
	
	/// <summary>
	/// Any type not listed starts no coroutine.
	/// </summary>
	void DoPower( PowerGroup group )
	{
		switch( group.type )
		{
			case POWER_TYPE.CIRCLE:
				StartCoroutine(DoCircleBomb( group ));
				break;
			case POWER_TYPE.CROSS:
				StartCoroutine(DoCrossBomb( group ));
				break;
			case POWER_TYPE.FIVE:
				StartCoroutine(DoFiveBomb( group ));
				break;
			case POWER_TYPE.MERGE_CIRCLE_2X:
				StartCoroutine(DoMergeCircle( group ));
				break;
			case POWER_TYPE.MERGE_CROSS_2X:
				StartCoroutine(DoMergeCross( group ));
				break;
			case POWER_TYPE.MERGE_RING_CROSS:
				StartCoroutine(DoMergeRingCross( group ));
				break;
			case POWER_TYPE.MERGE_FIVE_OTHER:
				StartCoroutine(DoMergeFiveOther( group ));
				break;
			case POWER_TYPE.MERGE_FIVE_2X:
				StartCoroutine(DoMergeFive( group ));
				break;
		}
	}
	
	IEnumerator DoCircleBomb( PowerGroup group )
	{
		group.isActive = true;
		BoardEffectMgr.instance.DoBoardEffect( EFFECT_TYPE.RING, group.targetCell.posX, group.targetCell.posY );
		
		int score = 0;
		SoundManager.instance.Play( Sound.ribon_pang );
		
		// A fixed ring score is added at the target first, and then each destroyed cell adds its
		// own RING score at its own position.
		score = (int)ScoreData.instance.ring;
		gm.AddScore( score, group.targetCell.localPos );
		
		foreach(Cell cell in group.linkedBlocks)
		{
			// The wait comes before the null check, so null entries still use up 0.05 seconds. For
			// example, 10 entries take 0.5 seconds plus the closing 0.3.
			yield return new WaitForSeconds(0.05f);
			
			if( cell != null )
			{
				cell.DestroyBox( null, true );
				score = cell.GetScoreAfterDestroy( ScoreType.RING );
				gm.AddScore( score, cell.localPos );
			}
		}

		yield return new WaitForSeconds(0.3f);
		group.Destroy();
		powerGroups.Remove( group );
	}
	
	IEnumerator DoCrossBomb( PowerGroup group )
	{
		group.isActive = true;
		group.Sort();
		
		BulletMgr bulletMgr = GameMgr.instance.bulletMgr;
		int score = 0;
		int order = 0;
		
		SoundManager.instance.Play( Sound.cross_pang );
		
		// Four ONE_LINE_BOMB bullets are fired from the target, one for each direction index from
		// 0 to 3.
		bulletMgr.ShotPowerBlock( BULLET_TYPE.ONE_LINE_BOMB, group.targetCell.worldPos, 0 );
		bulletMgr.ShotPowerBlock( BULLET_TYPE.ONE_LINE_BOMB, group.targetCell.worldPos, 1 );
		bulletMgr.ShotPowerBlock( BULLET_TYPE.ONE_LINE_BOMB, group.targetCell.worldPos, 2 );
		bulletMgr.ShotPowerBlock( BULLET_TYPE.ONE_LINE_BOMB, group.targetCell.worldPos, 3 );
		
		yield return new WaitForSeconds(0.03f);
		
		score = (int)ScoreData.instance.cross;
		gm.AddScore( score, group.targetCell.localPos );
		
		foreach(Cell cell in group.linkedBlocks)
		{
			if( cell != null )
			{
				// Waits 0.03 seconds each time destroyOrder goes above the last value seen, so
				// cells that share an order are destroyed in the same frame. For example, orders
				// 1, 1, 2, 3 wait before the first cell, before the 2 and before the 3. This
				// relies on Sort leaving the cells in nondecreasing order, because a lower value
				// later gets no wait.
				if(cell.destroyOrder > order)
				{
					yield return new WaitForSeconds(0.03f);
					order = cell.destroyOrder;
				}
				
				cell.DestroyBox( null, true );
				score = cell.GetScoreAfterDestroy( ScoreType.CROSS );
				gm.AddScore( score, cell.localPos );
			}
		}
		
		yield return new WaitForSeconds(0.3f);
		group.Destroy();
		powerGroups.Remove( group );
	}
	
	IEnumerator DoFiveBomb( PowerGroup group )
	{
		group.isActive = true;
		int score = 0;
		
		score = (int)ScoreData.instance.rainbowCandy;
		gm.AddScore( score, group.targetCell.localPos );
		SoundManager.instance.Play( Sound.candy_pang );

		// First a bullet is fired from the target to every linked cell, and then, after 0.3
		// seconds, all of those cells are destroyed in the same frame.
		foreach(Cell cell in group.linkedBlocks)
		{
			if( cell != null )
			{
				BulletMgr.instance.ShotPowerBlock( BULLET_TYPE.ONE_LINE_BOMB2, group.targetCell.worldPos, cell.worldPos );
			}
		}
		
		yield return new WaitForSeconds(0.3f);
		foreach(Cell cell in group.linkedBlocks)
		{
			if( cell != null )
			{
				cell.DestroyBox( null, true );
				score = cell.GetScoreAfterDestroy( ScoreType.RAINBOW_CANDY );
				gm.AddScore( score, cell.localPos );
			}
		}

		yield return new WaitForSeconds(0.3f);
		group.Destroy();
		powerGroups.Remove( group );
	}
	
	IEnumerator DoMergeCircle( PowerGroup group )
	{
		group.isActive = true;
		group.Sort();
		int order = 0;
		int score = 0;
		
		// targetCell이 앞쪽인 경우가 아니기 때문에 이들을 구함.
		group.targetCell.DestroyBox( null, false );
		group.targetCell2.DestroyBox( null, false );
		
		score = (int)ScoreData.instance.mergeRingRing;
		Vector3 localPos = Vector3.zero;
		localPos.x = ( group.targetCell.localPos.x + group.targetCell2.localPos.x )/2.0f;
		localPos.y = ( group.targetCell.localPos.y + group.targetCell2.localPos.y )/2.0f;
		localPos.z = ( group.targetCell.localPos.z + group.targetCell2.localPos.z )/2.0f;
		// The merge score is placed at targetCell, not at the midpoint computed above.
		gm.AddScore( score, group.targetCell.localPos );
		
		BulletMgr bulletMgr = GameMgr.instance.bulletMgr;
		
		// Which pair of direction indices is fired from targetCell2 depends on whether the two
		// targets share a column (equal posX).
		if( group.targetCell.posX != group.targetCell2.posX )
		{
			bulletMgr.ShotPowerBlock( BULLET_TYPE.THREE_LINE_BOMB, group.targetCell2.worldPos, 0 );
			bulletMgr.ShotPowerBlock( BULLET_TYPE.THREE_LINE_BOMB, group.targetCell2.worldPos, 1 );
		}
		else
		{
			bulletMgr.ShotPowerBlock( BULLET_TYPE.THREE_LINE_BOMB, group.targetCell2.worldPos, 2 );
			bulletMgr.ShotPowerBlock( BULLET_TYPE.THREE_LINE_BOMB, group.targetCell2.worldPos, 3 );
		}
		
		SoundManager.instance.Play( Sound.ring_2x );
		
		yield return new WaitForSeconds(0.03f);
		
		foreach(Cell cell in group.linkedBlocks)
		{
			if( cell != null )
			{
				if(cell.destroyOrder > order)
				{
					yield return new WaitForSeconds(0.03f);
					order = cell.destroyOrder;
				}
				
				cell.DestroyBox( null, true );
				score = cell.GetScoreAfterDestroy( ScoreType.MERGE_RING_2X );
				gm.AddScore( score, cell.localPos );
			}
		}
		
		yield return new WaitForSeconds(0.3f);
		group.Destroy();
		powerGroups.Remove( group );
	}
	
	IEnumerator DoMergeCross( PowerGroup group )
	{
		group.isActive = true;
		group.Sort();
		int order = 0;
		
		group.targetCell.DestroyBox( null, false );
		group.targetCell2.DestroyBox( null, false );
		
		int score = (int)ScoreData.instance.mergeCrossCross;
		Vector3 localPos = Vector3.zero;
		localPos.x = ( group.targetCell.localPos.x + group.targetCell2.localPos.x )/2.0f;
		localPos.y = ( group.targetCell.localPos.y + group.targetCell2.localPos.y )/2.0f;
		localPos.z = ( group.targetCell.localPos.z + group.targetCell2.localPos.z )/2.0f;
		gm.AddScore( score, group.targetCell.localPos );
		SoundManager.instance.Play( Sound.cross_2x );
		
		yield return new WaitForSeconds(0.03f);
		
		BulletMgr bulletMgr = GameMgr.instance.bulletMgr;
		// All four direction indices are fired from targetCell2 after the 0.03 second pause.
		bulletMgr.ShotPowerBlock( BULLET_TYPE.THREE_LINE_BOMB, group.targetCell2.worldPos, 0 );
		bulletMgr.ShotPowerBlock( BULLET_TYPE.THREE_LINE_BOMB, group.targetCell2.worldPos, 1 );
		bulletMgr.ShotPowerBlock( BULLET_TYPE.THREE_LINE_BOMB, group.targetCell2.worldPos, 2 );
		bulletMgr.ShotPowerBlock( BULLET_TYPE.THREE_LINE_BOMB, group.targetCell2.worldPos, 3 );
		
		foreach(Cell cell in group.linkedBlocks)
		{
			if( cell != null )
			{
				if(cell.destroyOrder > order)
				{
					yield return new WaitForSeconds(0.03f);
					order = cell.destroyOrder;
				}
				
				cell.DestroyBox( null, true );
				score = cell.GetScoreAfterDestroy( ScoreType.MERGE_CROSS_2X );
				gm.AddScore( score, cell.localPos );
			}
		}
		
		yield return new WaitForSeconds(0.3f);
		group.Destroy();
		powerGroups.Remove( group );
	}
	
	IEnumerator DoMergeRingCross( PowerGroup group )
	{
		group.isActive = true;
		group.Sort();
		int order = 0;
		
		group.targetCell.DestroyBox( null, false );
		group.targetCell2.DestroyBox( null, false );
		
		int score = (int)ScoreData.instance.mergeRingCross;
		Vector3 localPos = Vector3.zero;
		localPos.x = ( group.targetCell.localPos.x + group.targetCell2.localPos.x )/2.0f;
		localPos.y = ( group.targetCell.localPos.y + group.targetCell2.localPos.y )/2.0f;
		localPos.z = ( group.targetCell.localPos.z + group.targetCell2.localPos.z )/2.0f;
		// Unlike the other merges, this score appears at the midpoint of the two targets.
		gm.AddScore( score, localPos );
		SoundManager.instance.Play( Sound.ring_cross );
		// The board effect starts at targetCell2, the same cell the other merges fire their
		// bullets from.
		BoardEffectMgr.instance.DoBoardEffect( EFFECT_TYPE.RING_CROSS, group.targetCell2.posX, group.targetCell2.posY );
		
		yield return new WaitForSeconds(0.03f);
		
		foreach(Cell cell in group.linkedBlocks)
		{
			if( cell != null )
			{
				if(cell.destroyOrder > order)
				{
					yield return new WaitForSeconds(0.03f);
					order = cell.destroyOrder;
				}
				
				cell.DestroyBox( null, true );
				score = cell.GetScoreAfterDestroy( ScoreType.MERGE_RING_CROSS );
				gm.AddScore( score, cell.localPos );
			}
		}
		
		yield return new WaitForSeconds(0.3f);
		group.Destroy();
		powerGroups.Remove( group );
	}


    // 오징어 + 줄무늬 사탕 또는 포장지 사탕.
	IEnumerator DoMergeFiveOther( PowerGroup group )
	{
		group.isActive = true;
		group.Sort();
		int order = 0;
		
		yield return new WaitForSeconds(0.04f);
		
		// First pass: each linked cell is turned into newType with checkColor, staggered by 0.04
		// seconds per destroyOrder step.
		foreach(Cell cell in group.linkedBlocks)
		{
			if( cell != null )
			{
				if(cell.destroyOrder > order)
				{
					yield return new WaitForSeconds(0.04f);
					order = cell.destroyOrder;
				}
				
				cell.SetChangeBlock( group.newType, group.checkColor );
			}
		}
		
		// order is reset so that the second pass, which destroys the cells, restarts the stagger
		// with 0.2 second steps.
		order = 0;
		foreach(Cell cell in group.linkedBlocks)
		{
			if( cell != null )
			{
				if(cell.destroyOrder > order)
				{
					yield return new WaitForSeconds(0.2f);
					order = cell.destroyOrder;
				}
				
				// No score is added in this coroutine, apart from whatever DestroyBox itself does.
				cell.DestroyBox( null, true );
			}
		}
		
		yield return new WaitForSeconds(0.3f);
		group.Destroy();
		powerGroups.Remove( group );
	}
	
	IEnumerator DoMergeFive( PowerGroup group )
	{
		group.isActive = true;
		group.targetCell.DestroyBox( null, false );
		group.targetCell2.DestroyBox( null, false );
		
		int score = (int)ScoreData.instance.mergeRainbowRainbow;
		Vector3 localPos = Vector3.zero;
		localPos.x = ( group.targetCell.localPos.x + group.targetCell2.localPos.x )/2.0f;
		localPos.y = ( group.targetCell.localPos.y + group.targetCell2.localPos.y )/2.0f;
		localPos.z = ( group.targetCell.localPos.z + group.targetCell2.localPos.z )/2.0f;
		
		// All linked cells are cleared in one frame with false, and their scores are added to the
		// base merge score.
		foreach(Cell cell in group.linkedBlocks)
		{
			if( cell != null )
			{
				
				cell.DestroyBox( null, false );
				score += cell.GetScoreAfterDestroy( ScoreType.MERGE_RAINBOW_2X );
			}
		}
		
		// The sum is added once, at targetCell.
		gm.AddScore( score, group.targetCell.localPos );
		
		yield return new WaitForSeconds(0.3f);
		group.Destroy();
		powerGroups.Remove( group );
	}
	
	/// <summary>
	/// Takes the bounding box in board coordinates of the target and all linked cells and returns
	/// the local position of its centre, using the target's z. For example, a target at (3,4) with
	/// links at (4,4) and (5,4) gives the midpoint of local x for 3 and 5, at local y for 4.
	/// </summary>
	Vector3 CalculateScoreLocalPostion( MatchGroup group )
	{
		Vector3 ret = Vector3.zero;
		
		int minX, maxX;
		minX = maxX = group.targetCell.posX;
		int minY, maxY;
		minY = maxY = group.targetCell.posY;
		
		foreach(Cell cell in group.linkedBlocksX)
		{
			int x = cell.posX;
			int y = cell.posY;
			
			// min and max start out equal, so a coordinate cannot be both below min and above max,
			// and else-if is enough.
			if( x < minX )
			{
				minX = x;
			}
			else if( x > maxX )
			{
				maxX = x;
			}
			
			if( y < minY )
			{
				minY = y;
			}
			else if( y > maxY )
			{
				maxY = y;
			}
		}
		
		foreach(Cell cell in group.linkedBlocksY)
		{
			int x = cell.posX;
			int y = cell.posY;
			
			if( x < minX )
			{
				minX = x;
			}
			else if( x > maxX )
			{
				maxX = x;
			}
			
			if( y < minY )
			{
				minY = y;
			}
			else if( y > maxY )
			{
				maxY = y;
			}
		}
		
		ret.x = (GameMgr.ConvertBoardPosXToLocalPosX(minX) + GameMgr.ConvertBoardPosXToLocalPosX(maxX))*0.5f;
		ret.y = (GameMgr.ConvertBoardPosYToLocalPosY(minY) + GameMgr.ConvertBoardPosYToLocalPosY(maxY))*0.5f; 
		ret.z = group.targetCell.localPos.z;
		
		return ret;
	}
}
