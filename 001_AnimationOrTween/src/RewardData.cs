/*
 * Maps reward kinds to amounts, filled from string-keyed amounts or one kind at a time. The
 * index-based getters walk the four RewardKind values from HEART upward and count only those
 * present, so index 0 means the first present kind in that order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RewardData 
{
	Dictionary<RewardKind, int> _datas = new Dictionary<RewardKind, int>();
	
	public RewardData()
	{
	}
	
	public void CreateRewardData( Dictionary< string, int > rewardData )
	{
		_datas.Clear();
		foreach(string key in rewardData.Keys)
		{
			// The first matching substring wins, so a key holding both FEVER and GOLD counts as
			// BOX; keys matching none are dropped.
			if(key.Contains("FEVER"))
			{
				_datas.Add( RewardKind.BOX, rewardData[key] );
			}
			else if(key.Contains("GOLD"))
			{
				_datas.Add( RewardKind.GOLD, rewardData[key] );
			}
			else if(key.Contains("LIFE"))
			{
				_datas.Add( RewardKind.HEART, rewardData[key] );
			}
			else if(key.Contains("RUBY"))
			{
				_datas.Add( RewardKind.RUBY, rewardData[key] );
			}
		}
	}
	
	public void AddRewardData( RewardKind kind, int num )
	{
		_datas.Add( kind, num );
	}
	
	public void Clear()
	{
		_datas.Clear();
	}
	
	public int GetReardCount()
	{
		return _datas.Count;
	}
	
	public int GetRewardNum( RewardKind kind )
	{
		if( _datas.ContainsKey( kind) )
			return _datas[kind];
		else
			return 0;
	}
	
	public int GetRewardNum(int index)
	{
		int tmpCnt = -1;
		
		RewardKind tmpKind = RewardKind.HEART;
		
		// If only the first and third of the four kinds are present, index 1 selects the third.
		for (int i = 0;  i < 4; i++) 
		{
			if( _datas.ContainsKey( (RewardKind)( RewardKind.HEART + i) ) )
			{
				tmpCnt++;
			}
			if(index == tmpCnt)
			{
				tmpKind = (RewardKind)( RewardKind.HEART + i);
				break;
				
			}
		}
		
		return _datas[tmpKind];
	}
	
	public RewardKind GetRewardKind(int index)
	{
		int tmpCnt = -1;
		
		RewardKind tmpKind = RewardKind.HEART;
		
		for (int i = 0;  i < 4; i++) 
		{
			if( _datas.ContainsKey( (RewardKind)( RewardKind.HEART + i) ) )
			{
				tmpCnt++;
			}
			if(index == tmpCnt)
			{
				tmpKind = (RewardKind)( RewardKind.HEART + i);
				break;				
			}
		}
		
		return tmpKind;
	}
}
