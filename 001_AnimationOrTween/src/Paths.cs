/*
 * Lays out 38 Path objects as four staggered rows of 8, 9, 10 and 11 lanes, and answers fixed
 * lookups of paths by slot. InitPaths reads each child's id from its name, stores the child in an
 * id-indexed table and sets its local position. It then links each path to up to six neighbours in
 * the rows around it and collects the paths whose x lies close to its own. The getters read that
 * table and map an alignedIndex from 0 to 3, plus a second index for fever, to fixed path ids or
 * id lists. Most of them return null for any other index.
 */
using UnityEngine;
using System.Collections.Generic;

public class Paths : MonoBehaviour
{
	/// <summary>
	/// Indexed by path id 0..37. InitPaths stores each child here under the id parsed from its
	/// name, and the layout and link passes expect all 38 slots to be filled.
	/// </summary>
	public Path[] paths = new Path[38];

	
	/// <summary>
	/// Plain array lookup by path id, so an index outside the array throws.
	/// </summary>
	public Path this[int i]
	{
		get
		{
			return paths[i];
		}
	}
	
	public void InitPaths()
	{
		// 子要素数分配列確保しなおす
		for(int i = 0; i < this.transform.childCount; i++ )
		{
			// Every child must carry a Path component. Its six link slots are reallocated and its
			// overlap list is cleared, so calling InitPaths again does not add duplicates.
			Path workPath = this.transform.GetChild(i).GetComponent<Path>();
			workPath.linkPaths = new Path[6];
			workPath.overlapPaths.Clear();
			string name = workPath.gameObject.name;
			// The id is the two characters at positions 2 and 3 of the object name: "07" there
			// gives id 7. A pair that is not numeric makes int.Parse throw.
			string idStr = name.Substring(2, 2);
			workPath.pathId = int.Parse(idStr);
			paths[workPath.pathId] = workPath;
		}
		
		// レーン位置の再設定
		int pathCount = 8;
		float startX = -1.4f;
		float lineZ = 3.5f;
		// Spacing is 2.8 / 9, about 0.311. Starting from -1.4 + 0.311 = -1.089, row 0's eight
		// paths run to +1.089, centred on x = 0.
		float defaultIval = 2.8f / (pathCount + 1);
		float ival = 0.5f;
		
		startX += defaultIval;
		// Only y is kept from path 0's local position; x and z are overwritten for every path.
		Vector3 linePos = paths[0].transform.localPosition;
		int workLane = 0;
		
		// Paths are placed in id order: row 0 gets ids 0-7, row 1 gets 8-16, row 2 gets 17-26 and
		// row 3 gets 27-37, matching GetRowPathIdx. Each row sits 0.5 further along z.
		for( int lane = 0; lane < 4; lane++ )
		{
			linePos.z = lineZ + (lane * ival);
			
			for( int num = 0; num < pathCount; num++ )
			{
				linePos.x = startX + (defaultIval * num);
				paths[workLane].transform.localPosition = linePos;
				workLane++;
			}
			
			// Each following row holds one more path and starts half a spacing further left (about
			// -1.244 for row 1), so the rows are staggered and stay centred.
			pathCount++;
			startX -= defaultIval * 0.5f;
		}
		
		// 隣接path決定
		for( int i = 0; i < paths.Length; i++ )
		{
			Path workPath = paths[i];
			SetLinkPaths(workPath);
			
			for( int j = 0; j < paths.Length; j++ )
			{
				if( i == j ) continue;
				if( IsOverlapPath(workPath, paths[j])) workPath.overlapPaths.Add(paths[j]);
			}
		}
		
	}
	
	/// <summary>
	/// Rows hold 8, 9, 10 and 11 ids. Any id outside 0..37 gives -1, and SetLinkPaths relies on
	/// that to reject neighbour ids that fall off the table.
	/// </summary>
	public int GetRowPathIdx(int pathId)
	{
		if( 0 <= pathId && pathId <= 7 ) return 0;
		if( 8 <= pathId && pathId <= 16) return 1;
		if( 17 <= pathId && pathId <= 26) return 2;
		if( 27 <= pathId && pathId <= 37) return 3;
		
		return -1;
	}
	
	/// <summary>
	/// Fills six fixed slots: 0 and 1 are lower-row left and right, 2 and 3 are the previous and
	/// next path in the same row, 4 and 5 are upper-row left and right. Empty slots are null, and
	/// linkPathCount counts the filled ones. The offset between rows is 8 + row because row r holds
	/// 8 + r ids. For id 10 (row 1) the links are 1, 2, 9, 11, 19 and 20.
	/// </summary>
	private void SetLinkPaths(Path path)
	{
		// リンク上限６
		int pathRow = GetRowPathIdx(path.pathId);
		int idx = 0;
		int iniIdx = (path.pathId - (8 + pathRow));
		
		path.linkPathCount = 0;
		
		// 一つ下段 左側
		if( iniIdx >= 0 && GetRowPathIdx(iniIdx)+1 == pathRow)
		{
			path.linkPaths[idx] = paths[iniIdx];
			path.linkPathCount++;
		}
		else path.linkPaths[idx] = null;
		
		idx = 1;
		int prevLeftIdx = iniIdx + 1;
		
		// 一つ下段 右側
		if( prevLeftIdx >= 0 && GetRowPathIdx(prevLeftIdx)+1 == pathRow)
		{
			path.linkPaths[idx] = paths[prevLeftIdx];
			path.linkPathCount++;
		}
		else path.linkPaths[idx] = null;
		
		idx = 2;
		int prevIdx = path.pathId - 1;
		
		// 一つ手前
		if( prevIdx >= 0 && GetRowPathIdx(prevIdx) == pathRow)
		{
			path.linkPaths[idx] = paths[prevIdx];
			path.linkPathCount++;
		}
		else path.linkPaths[idx] = null;
		
		idx = 3;
		int nextIdx = path.pathId + 1;
		
		// 一つ先
		if( nextIdx <= paths.Length && GetRowPathIdx(nextIdx) == pathRow)
		{
			path.linkPaths[idx] = paths[nextIdx];
			path.linkPathCount++;
		}
		else path.linkPaths[idx] = null;
		
		idx = 4;
		int iniNextIdx = path.pathId + 8 + pathRow;
		
		// 一つ上段 左側
		if( iniNextIdx <= paths.Length && GetRowPathIdx(iniNextIdx)-1 == pathRow)
		{
			path.linkPaths[idx] = paths[iniNextIdx];
			path.linkPathCount++;
		}
		else path.linkPaths[idx] = null;
		
		idx = 5;
		int nextLeftIdx = iniNextIdx + 1;
		
		//一つ上段 右側
		if( nextLeftIdx <= paths.Length && GetRowPathIdx(nextLeftIdx)-1 == pathRow)
		{
			path.linkPaths[idx] = paths[nextLeftIdx];
			path.linkPathCount++;
		}
		else path.linkPaths[idx] = null;
	}
	
	public void SetCharacterMovePaths(int alignedIndex, Character chara) 
	{
	}
	
	/// <summary>
	/// True when the 3D distance is at least 0.2 and below 0.6.
	/// </summary>
	private bool IslinkPath(Path path, Path linkPath)
	{
		float dist = Vector3.Distance(path.position,linkPath.position);
		if( dist >= 0.2f && dist < 0.6f )
		{
			return true;
		}
		return false;
	}
	
	//オーバーラップパスかどうかを返す
	private bool IsOverlapPath(Path path, Path overlapPath)
	{
		// Only x is compared, so paths in different rows also count as overlapping when their x
		// values differ by less than 0.4.
		float dist = Mathf.Abs(path.position.x - overlapPath.position.x);
		
		if( dist < 0.4f)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Start path for each slot 0..3. Ids 8 and 16 are the two ends of row 1, and 20 and 23 lie in
	/// row 2.
	/// </summary>
	public Path InitPositionPath(int alignedIndex)
	{
		if( alignedIndex == 0) return paths[8];
		else if( alignedIndex == 1) return paths[20];
		else if( alignedIndex == 2) return paths[23];
		else if( alignedIndex == 3) return paths[16];
		
		return null;
	}


	/// <summary>
	/// Returns the same ids as GetGloomyMaxPath, all in the back row (27-37).
	/// </summary>
	public Path GetNormalPath(int alignedIndex)
	{
		if( alignedIndex == 0) return paths[28];
		else if( alignedIndex == 1) return paths[31];
		else if( alignedIndex == 2) return paths[34];
		else if( alignedIndex == 3) return paths[37];
		
		return null;
	}
	
	/// <summary>
	/// Three paths in order from row 2 down to row 0. An unknown index yields an empty list rather
	/// than null.
	/// </summary>
	public List<Path> GetWantFoodPathList(int alignedIndex)
	{
		List<Path> pathList = new List<Path>();
		
		if( alignedIndex == 0) 
		{
			pathList.Add(paths[18]);
			pathList.Add(paths[10]);
			pathList.Add(paths[2]);
		}
		else if( alignedIndex == 1) 
		{
			pathList.Add(paths[20]);
			pathList.Add(paths[11]);
			pathList.Add(paths[3]);
		}
		else if( alignedIndex == 2) 
		{
			pathList.Add(paths[23]);
			pathList.Add(paths[13]);
			pathList.Add(paths[4]);
		}
		else if( alignedIndex == 3) 
		{
			pathList.Add(paths[25]);
			pathList.Add(paths[14]);
			pathList.Add(paths[5]);
		}
		
		return pathList;
	}

	/// <summary>
	/// Returns the last, row 0, entry of GetWantFoodPathList for the same index.
	/// </summary>
	public Path GetWantFoodPath(int alignedIndex)
	{
		if( alignedIndex == 0) return paths[2];
		else if( alignedIndex == 1) return paths[3];
		else if( alignedIndex == 2) return paths[4];
		else if( alignedIndex == 3) return paths[5];
		
		return null;
	}
	
	public Path GetGloomyMaxPath(int alignedIndex)
	{
		if( alignedIndex == 0) return paths[28];
		else if( alignedIndex == 1) return paths[31];
		else if( alignedIndex == 2) return paths[34];
		else if( alignedIndex == 3) return paths[37];
		
		return null;
	}

	/// <summary>
	/// When both indices match, the result is path 3 or 4 in row 0. Otherwise it depends on whether
	/// feaverCharaIndex is 0-1 or 2-3: fever index 0 with aligned index 2 gives path 34. Unmatched
	/// indices give null.
	/// </summary>
	public Path GetFeaverPath(int alignedIndex, int feaverCharaIndex)
	{
		if( feaverCharaIndex == alignedIndex)
		{
			if( alignedIndex == 0 || alignedIndex == 1) return paths[3];
			else if( alignedIndex == 2 || alignedIndex == 3) return paths[4];
		}
		else if( feaverCharaIndex == 0 || feaverCharaIndex == 1)
		{
			if( alignedIndex == 0 ) return paths[18];
			else if( alignedIndex == 1 ) return paths[18];
			else if( alignedIndex == 2 ) return paths[34];
			else if( alignedIndex == 3 ) return paths[26];
		}
		else if(feaverCharaIndex == 2 || feaverCharaIndex == 3)
		{
			if( alignedIndex == 0 ) return paths[17];
			else if( alignedIndex == 1 ) return paths[30];
			else if( alignedIndex == 2 ) return paths[25];
			else if( alignedIndex == 3 ) return paths[25];
		}
		
		return null;
	}


	
	/// <summary>
	/// Four ids per slot. Unlike GetWantFoodPathList, an unknown index returns null.
	/// </summary>
	public List<Path> GetWinHappyRunPaths(int alignedIndex)
	{
		List<Path> returnPaths = new List<Path>();

		if( alignedIndex == 0) 
		{
			returnPaths.Add(paths[18]);
			returnPaths.Add(paths[17]);
			returnPaths.Add(paths[8]);
			returnPaths.Add(paths[9]);
		}
		else if( alignedIndex == 1) 
		{
			returnPaths.Add(paths[29]);
			returnPaths.Add(paths[20]);
			returnPaths.Add(paths[21]);
			returnPaths.Add(paths[31]);
		}
		else if( alignedIndex == 2) 
		{
			returnPaths.Add(paths[13]);
			returnPaths.Add(paths[4]);
			returnPaths.Add(paths[5]);
			returnPaths.Add(paths[14]);
		}
		else if( alignedIndex == 3) 
		{
			returnPaths.Add(paths[37]);
			returnPaths.Add(paths[36]);
			returnPaths.Add(paths[25]);
			returnPaths.Add(paths[26]);
		}
		else
		{
			return null;
		}
		return returnPaths;
	}
	
	/// <summary>
	/// Slot 2 gets three paths; the other slots get four.
	/// </summary>
	public List<Path> GetHappyMaxIdlePaths(int alignedIndex)
	{
		List<Path> returnPaths = new List<Path>();
		
		if( alignedIndex == 0) 
		{
			returnPaths.Add(paths[28]);
			returnPaths.Add(paths[27]);
			returnPaths.Add(paths[17]);
			returnPaths.Add(paths[18]);
		}
		else if( alignedIndex == 1) 
		{
			returnPaths.Add(paths[30]);
			returnPaths.Add(paths[20]);
			returnPaths.Add(paths[21]);
			returnPaths.Add(paths[31]);
		}
		else if( alignedIndex == 2) 
		{
			returnPaths.Add(paths[34]);
			returnPaths.Add(paths[33]);
			returnPaths.Add(paths[23]);
		}
		else if( alignedIndex == 3) 
		{
			returnPaths.Add(paths[37]);
			returnPaths.Add(paths[36]);
			returnPaths.Add(paths[25]);
			returnPaths.Add(paths[26]);
		}
		else
		{
			return null;
		}
		return returnPaths;
	}
	
	/// <summary>
	/// alignedIndex is not read. The list walks row 0 from id 2 to 5, then row 1 back from id 14 to
	/// 10.
	/// </summary>
	public List<Path> GetHappyMaxWantFoodPaths(int alignedIndex)
	{
		List<Path> returnPaths = new List<Path>();
		returnPaths.Add(paths[2]);
		returnPaths.Add(paths[3]);
		returnPaths.Add(paths[4]);
		returnPaths.Add(paths[5]);
		returnPaths.Add(paths[14]);
		returnPaths.Add(paths[13]);
		returnPaths.Add(paths[12]);
		returnPaths.Add(paths[11]);
		returnPaths.Add(paths[10]);
		
		return returnPaths;
	}
}
