/*
 * Scene node in a path graph: holds up to six linked nodes, an id, a link count, occupied and used
 * flags and a list of overlapping nodes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Path : MonoBehaviour
{
	private Transform _myTrans;
	/// <summary>
	/// Fetches the Transform lazily if Awake has not yet cached it.
	/// </summary>
	public Vector3 position { get { if( _myTrans == null) _myTrans = transform; return _myTrans.position; } }
	[SerializeField]
	public Path[] linkPaths = new Path[6];
	public int pathId;
	/// <summary>
	/// Set separately and not counted from linkPaths here.
	/// </summary>
	public int linkPathCount;
	private bool _isOccupy;
	private bool _alreadyUsePath;
	
	//중복되는 Path.
	public List<Path> overlapPaths = new List<Path>();
	
	public bool IsOccypy
	{
		get	{ return _isOccupy; }
		set	{ _isOccupy = value; }
	}
	
	public bool AlreadyUsePath
	{
		get { return _alreadyUsePath; }
		set { _alreadyUsePath = value; }
	}
	
	void Awake()
	{
		_myTrans = transform;
	}
}
