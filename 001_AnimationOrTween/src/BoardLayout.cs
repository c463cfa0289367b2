using UnityEngine;

/// <summary>
/// Reads and edits the live board held by GameMgr rather than a stored copy. Outside play mode each
/// edit rebuilds the game; during play it stops hints instead.
/// </summary>
public class BoardLayout : MonoBehaviour {

	public bool isInit;
	// this is the number of columns on the board
	public int Width{
		get{ return GameMgr.instance.boardWidth; }
	}

	// this is the number of rows on the board
	public int Height{
		get{ return GameMgr.instance.boardHeight; }
	}
	
	// this is the actual 2D grid that we will use to keep track of the pieces while playing
	public Cell[,] board{
		get{ return GameMgr.instance.GetBoard(); }	
	}

	// clear the board to its default state
	public void Reset()
	{
		isInit = true;
	}
		
	public BLOCK_TYPE GetBlockType( int x, int y )
	{
		// Cells without a block give index 0, which is then cast to a block type.
		int val = GetBlockDefIdx( x, y );
		return (BLOCK_TYPE)val;
	}

	public BLOCK_COLOR GetBlockColor( int x, int y )
	{
		return GetColorType( x, y );
	}
	

	public BLOCK_A_TYPE GetBlockAbilityType( int x, int y )
	{
		// Checks isFilled rather than a null block, unlike the other getters.
		if (board [x, y].isFilled)
			return board [x, y].block.abilityType;
		return BLOCK_A_TYPE.NULL;
	}

	/// <summary>
	///  get block index
	/// </summary>
	/// <param name="posX"></param>
	/// <param name="posY"></param>
	public int GetBlockDefIdx( int posX, int posY )
	{
		int blockIdx = 0;
		if (board [posX, posY].block != null)
			blockIdx = (int)board [posX, posY].block.blockType;
		return blockIdx;
	}
		
	/// <summary>
	/// get color type for posX, posY
	/// </summary>
	/// <returns>The color type.</returns>
	/// <param name="posX">Position x.</param>
	/// <param name="posY">Position y.</param>
	public BLOCK_COLOR GetColorType( int posX, int posY )
	{
		if (board [posX, posY].block != null)
			return board [posX, posY].block.blockColor;
		// With no block, C1 is returned, so an empty cell cannot be told apart from a C1 block
		// here.
		return BLOCK_COLOR.C1;
	}

	/// <summary>
	/// Ignores the data and position; outside play mode it only rebuilds the game.
	/// </summary>
	public void SetBlockData( BlockData data, int posX, int posY )
	{
		if (!Application.isPlaying) {
			GameMgr.instance.InitGame ();
		}	
	}

	public void SetBlockType( BLOCK_TYPE type, int posX, int posY )
	{
		Cell cell = board [posX, posY];
		Block block = cell.block;
		// Assumes the cell has a block; an empty cell throws here. DressMe runs after the change
		// so the block's look follows the new type.
		block.blockType = type;
		block.DressMe ();
		// Marks the cell active again after any edit.
		cell.isActive = true;

		if (!Application.isPlaying) {
			GameMgr.instance.InitGame ();
		}
	}

	public void SetBlockColorType( BLOCK_COLOR color, int posX, int posY )
	{
		Cell cell = board [posX, posY];
		Block block = cell.block;
		block.blockColor = color;
		block.DressMe ();
		cell.isActive = true;
		
		if (!Application.isPlaying) {
			GameMgr.instance.InitGame ();
		} else {
			GameMgr.instance.StopHint ();
			GameMgr.instance.AllStopHint (); // 게임 진행중에 블럭 색바꾸면 포지션 다시 맞춤
		}
	}

	public void SetBlockAbilityType( BLOCK_A_TYPE aType, int posX, int posY )
	{
		Cell cell = board [posX, posY];
		Block block = cell.block;
		block.abilityType = aType;
		block.DressMe ();
		cell.isActive = true;

		if (!Application.isPlaying) {
			GameMgr.instance.InitGame ();
		} else {
			GameMgr.instance.StopHint ();
			GameMgr.instance.AllStopHint ();
		}
	}



	public TILE_TYPE GetTileType( int posX, int posY )
	{
		Cell cell = board [posX, posY];
		return cell.tile.tileType;
	}

	public void SetTileType( TILE_TYPE type, int posX, int posY )
	{
		Cell cell = board [posX, posY];
		Tile tileItem = cell.tile;
		tileItem.tileType = type;

		if (!Application.isPlaying) {
			GameMgr.instance.InitGame ();
		} else {
			GameMgr.instance.StopHint ();
			GameMgr.instance.AllStopHint ();
		}
	}

	public void SetTileDir( TILE_DIR tileDir, int posX, int posY )
	{
		Cell cell = board [posX, posY];
		Tile tileItem = cell.tile;
		tileItem.tileDir = tileDir;

		if (!Application.isPlaying) {
			GameMgr.instance.InitGame ();
		} else {
			GameMgr.instance.StopHint ();
			GameMgr.instance.AllStopHint ();
		}
	}

}
