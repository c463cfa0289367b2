/*
 * Holds one finished game's score and star level, set at construction and read back by two
 * getters.
 */
using UnityEngine;

public class ResultData 
{
	private int _resultScore = -1;
	private int _resultStar = -1;
	
	public ResultData(int score, int starLevel)
	{
		_resultScore = score;
		_resultStar = starLevel;
	}
	
	public int GetResultScore()
	{
		return _resultScore;
	}
	
	public int GetResultStar()
	{
		return _resultStar;
	}
}
