/*
 * Turns tk2dUIItem press, release and click events on a block into board actions. DownPressed arms
 * a drag when input is allowed and records the start point in NGUI coordinates. Update waits until
 * the pointer moves 22.8 units on an axis, then reports one direction through DraggedFromHere. A
 * click only matters in item-input mode.
 */
using UnityEngine;

public class BlockTouch : MonoBehaviour {
	
	private GameMgr _gm;
	private GameMgr gm
	{
		get
		{
			if(_gm== null)
			{
				_gm = GameMgr.instance;
			}
			
			return _gm;
		}
	}
	
	private Block block;
	
	public int boardPosX;
	public int boardPosY;
	
	private bool isBeingDragged;
	private Vector3 startTouch;
	private tk2dUIItem item;
	private bool _initTouch;
	/// <summary>
	/// Subscribes on enable and unsubscribes on disable, keeping one subscription per handler.
	/// </summary>
	void OnEnable()
	{
		item = gameObject.GetComponent<tk2dUIItem>();
		
		item.OnDown += DownPressed;
		item.OnRelease += Released;
		item.OnClick += ClickAction;
	}
	
	
	private void OnDisable()
	{
		item.OnDown -= DownPressed;
		item.OnRelease -= Released;
		item.OnClick -= ClickAction;
	}
	
	public void Init(Block myBlock, int posX, int posY)
	{
		block = myBlock;
		boardPosX = posX;
		boardPosY = posY;
		
		_initTouch = true;
	}
	
	public void SetBoardPosition(int x, int y)
	{
		boardPosX = x;
		boardPosY = y;
	}
	
	void Update()
	{
		// Drag handling runs only while initialised and in PLAY. The state check in DownPressed
		// stops new drags from starting.
		if(!_initTouch || gm.playState != PLAY_STATE.PLAY)
		{
			return;
		}
		
		if(isBeingDragged)
		{
			Vector3 touchPos = (Vector3)Util.ConvertScreenToNGUIPos((Vector2)Input.mousePosition);
			float sqrMag = 22.8f;
			
			// x and y are start minus current; positive x maps to RIGHT and positive y to UP, and
			// equal axes take the vertical branch.
			float x = startTouch.x - touchPos.x;
			float y = startTouch.y - touchPos.y;
			float absX = Mathf.Abs(x);
			float absY = Mathf.Abs(y);
			
			if(absX < sqrMag && absY < sqrMag)
			{
				return;
			}
			
			DIR_CHECK dirState = DIR_CHECK.RIGHT;
			if(absX > absY)
			{
				if(x > 0.0f)
				{
					dirState = DIR_CHECK.RIGHT;
				}
				else if(x < 0.0f)
				{
					dirState = DIR_CHECK.LEFT;
				}
			}
			else
			{
				if(y > 0.0f)
				{
					dirState = DIR_CHECK.UP;
				}
				else if(y < 0.0f)
				{
					dirState = DIR_CHECK.DOWN;
				}
			}
			
			TutorialMgr tutorial = TutorialMgr.instance;
			
			// In a forced-match tutorial, only the expected direction is accepted; other
			// directions leave the drag armed.
			if(tutorial.IsForceMatchStage() && tutorial.IsShowHand())
			{
				if(tutorial.GetMatchDirCheck() == dirState)
				{
					gm.DraggedFromHere(boardPosX, boardPosY, dirState);
					isBeingDragged = false;
					
					tutorial.EndForceMatch();
				}

			}
			else
			{
				gm.DraggedFromHere(boardPosX, boardPosY, dirState);
				isBeingDragged = false;
			}
		}
	}
	
	private void DownPressed()
	{
		
		if(gm.playState != PLAY_STATE.PLAY)
		{
			return ;
		}
		
		// Blocked in event or item mode, or when not in fever mode and no moves are left.
		if(gm.IsEventMode() || gm.IsInputItemMode() || !gm.charaMgr.IsFeverMode && gm.GetAllowMoveCount() <= 0)
		{
			return ;		
		}
		
		TutorialMgr tutorial = TutorialMgr.instance;
		// While a tutorial hand is shown, only the hinted cell can start a drag.
		if(tutorial.IsTutorialStage() && tutorial.IsShowHand())
		{
			Vector2 pos = tutorial.GetMatchPostion();
			int xx = (int)pos.x;
			int yy = (int)pos.y;
			
			if(xx == boardPosX && yy == boardPosY)
			{
				isBeingDragged = true;
				startTouch = 
					(Vector3)Util.ConvertScreenToNGUIPos((Vector2)Input.mousePosition);
			}
		}
		else
		{
			if(UIMgr.instance.IsTopView(UI_VIEW.PLAY) || UIMgr.instance.IsTopView(UI_VIEW.PLAY_INFO))
			{
				isBeingDragged = true;
				startTouch = Util.ConvertScreenToNGUIPos(Input.mousePosition); 	
			}
			
		}
		
	}
	
	private void Released()
	{
		// In event mode a release is ignored, so the drag stays armed.
		if(gm.IsEventMode() )
		{
			return ;
		}
		
		isBeingDragged = false;
	}
	
	private void ClickAction()
	{
		if(gm.IsInputItemMode())
		{
			gm.skillMgr.ClickCell(block.master);
		}
		
		
	}
	
	
}
