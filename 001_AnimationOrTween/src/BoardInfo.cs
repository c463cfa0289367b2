/*
 * Describes a rectangular board for XML serialization: its width, its height, and two flat lists
 * of per-cell tile and block data. Both lists are stored column by column, so cell (x, y) sits at
 * index x * height + y. The sizing constructor fills each list with width * height default
 * entries, and every accessor uses that same index formula. GetTileData is the only accessor that
 * checks bounds. CreateDefaultBoard builds an 8x8 board of normal blocks on normal tiles.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

[System.Serializable]
public class BoardInfo
{
	/// <summary>
	/// Width and height serialize as attributes; each list entry becomes its own repeated element,
	/// with no wrapper.
	/// </summary>
	[XmlAttribute]
	public int height;

	[XmlAttribute]
	public int width;

	[XmlElement( "TileList" )]
	public List<TileData> _tileList = new List<TileData>();

	[XmlElement( "BlockList" )]
	public List<BlockData> _blockList = new List<BlockData>();

	/// <summary>
	/// XmlSerializer needs this parameterless constructor to deserialize a board.
	/// </summary>
	public BoardInfo()
	{
	}

	public BoardInfo( int w, int h )
	{
		width = w;
		height = h;

		// Adds exactly w * h entries to each list; the loop order does not matter because every
		// entry starts as a default.
		for( int x = 0; x < width; ++x )
		{
			for( int y = 0; y < height; ++y )
			{
				_blockList.Add( new BlockData() );
				_tileList.Add( new TileData() );
			}
		}
	}

	/// <summary>
	/// Checks only that the tile list exists, is non-empty and has a non-null first entry; later
	/// entries are not checked.
	/// </summary>
	public bool isVailedStage()
	{
		if( _tileList == null || _tileList.Count == 0 )
			return false;
		if( _tileList[0] == null )
			return false;

		return true;
	}

	public void CopyTo( BoardInfo info )
	{
		info.height = height;
		info.width = width;

		// Clears the target's lists first, so copying into a used board replaces its entries
		// rather than appending to them.
		info._tileList.Clear();
		for( int i = 0; i < _tileList.Count; ++i )
		{
			TileData copy = new TileData(); 
			_tileList[i].CopyTo( copy );			
			info._tileList.Add( copy );
		}

		info._blockList.Clear();
		for( int i = 0; i < _blockList.Count; ++i )
		{
			BlockData copy = new BlockData();
			_blockList[i].CopyTo( copy );			
			info._blockList.Add( copy );
		}
	}

	public void SetBlockData( BlockData data, int x, int y )
	{
		// For example, with height 8, cell (2, 3) maps to index 2 * 8 + 3 = 19.
		int idx = x * height + y;
		_blockList[ idx ] = data;
	}

	public void SetBlockType( BLOCK_TYPE type, int x, int y )
	{
		BlockData blockData = GetBlockData( x, y );
		blockData.type = type;
	}

	public void SetBlockColor( BLOCK_COLOR color, int x, int y )
	{
		BlockData blockData = GetBlockData( x, y );
		blockData.color = color;		
	}

	public BlockData GetBlockData( int x, int y )
	{
		int idx = x * height + y;
		return _blockList[ idx ];
	}

	public BLOCK_TYPE GetBlockType( int x, int y )
	{
		return GetBlockData( x,y ).type;
	}

	public BLOCK_COLOR GetBlockColor( int x, int y )
	{
		return GetBlockData( x,y ).color;
	}

	/*************************************
	 * tile
	 * *************************************/

	public void SetTileData( TileData data, int x, int y )
	{
		int idx = x * height + y;
		_tileList[ idx ] = data;
	}

	public void SetTileType( TILE_TYPE type, int x, int y )
	{
		TileData tileData = GetTileData( x, y );
		tileData.type = type;
	}

	public void SetTileDurability( int durability, int x, int y )
	{
		TileData tileData = GetTileData( x, y );
		tileData.durability = durability;
	}

	public TileData GetTileData( int x, int y )
	{
		// Off-board coordinates return null instead of throwing; IsEmptyTile relies on this to
		// count them as empty.
		if( x < 0 || x >= width || y < 0 || y >= height )
		{
			return null;
		}
		int idx = x * height + y;
		return _tileList[ idx ];
	}

	public TILE_TYPE GetTileType( int x, int y )
	{
		return GetTileData( x,y ).type;
	}

	public int GetTileDurability( int x, int y )
	{
		return GetTileData( x, y ).durability;
	}

	/// <summary>
	/// Counts cells, not jelly amounts: each non-empty tile whose jellyCount is above zero adds
	/// one.
	/// </summary>
	public int GetMaxJelly()
	{
		int jellyCount = 0;
		for( int x = 0; x < width; ++x )
		{
			for( int y = 0; y < height; ++y )
			{
				TileData tileData = GetTileData( x, y );
				if( tileData.type == TILE_TYPE.EMPTY || tileData.type == TILE_TYPE.PASS_EMPTY )
					continue;
					
				if( tileData.jellyCount > 0 )
					++jellyCount;
			}
		}
		return jellyCount;
	}

	public bool IsEmptyTile( int x, int y )
	{
		TileData td = GetTileData(x, y);
		if(td == null || td.type == TILE_TYPE.EMPTY || td.type == TILE_TYPE.PASS_EMPTY)
			return true;
			
		return false;
	}

	/// <summary>
	/// tile이 채워져 있고 무지개 물이 아닌 Cell들의 개수
	/// </summary>
	/// <returns></returns>
	public int GetValidCelCount()
	{
		int cnt = 0;
		for (int x = 0; x < width; ++x) {
			for (int y = 0; y < height; ++y) {
				
				TILE_TYPE type = GetTileData(x, y).type;
			
				if(!IsEmptyTile(x, y) && type != TILE_TYPE.RAINBOW_WATER)
					++cnt;
			}
		}

		return cnt;
	}


	public static BoardInfo CreateDefaultBoard()
	{
		int width = 8;
		int height = 8;
	
		BoardInfo newBoard = new BoardInfo( width, height );
	
		for( int x = 0; x < width; ++x )
		{
			for( int y = 0; y < height; ++y )
			{
				BlockData blockData = newBoard.GetBlockData( x, y );
				blockData.type = BLOCK_TYPE.NORMAL;
				blockData.color = BLOCK_COLOR.NULL;
				newBoard.SetBlockData( blockData, x, y );

				TileData tileData = newBoard.GetTileData( x, y );
				tileData.type = TILE_TYPE.NORMAL;
				// A durability of -1 marks the default normal tile.
				tileData.durability = -1;
			}
		}

		return newBoard;
	}

}
