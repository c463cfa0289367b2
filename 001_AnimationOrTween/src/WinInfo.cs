/*
 * Holds a stage's win conditions: game type, move and time limits, up to three goals, per-block
 * and per-special counts, and the score needed for each star. Fields are marked for XmlSerializer
 * as attributes or arrays. CopyTo overwrites an existing instance field by field, and GetStarLevel
 * compares the current score from InGameData with the three thresholds.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

[System.Serializable ]
public class WinInfo
{
    /// <summary>
    /// MAX takes the numeric value of BREAK_SPECIAL.NULL.
    /// </summary>
    public enum GoalSpecial { MAX = (int)BREAK_SPECIAL.NULL }
    [XmlAttribute]
    public GAME_TYPE type;
    [XmlAttribute]
    public int allowMoves;
    [XmlAttribute]
    public float limitTime;

    [XmlAttribute]
    public GAME_GOAL goal1;

    [XmlAttribute]
    public GAME_GOAL goal2 = GAME_GOAL.NULL;

    [XmlAttribute]
    public GAME_GOAL goal3 = GAME_GOAL.NULL;

    [XmlAttribute]
    public int reachScore;

    [XmlArray("breakBlock")]
    public int[] breakBlocks = new int[ 6 ];

    [XmlArray("breakSpecial")]
    public int[] breakSpecials = new int[10];

    [XmlAttribute]
    public int breakJellyCount;

    [XmlArray("GoalBlock")]
    public int[] goalDropBlocks = new int[ 3 ];

    [XmlAttribute]
    public int optionValue = 1;

    [XmlAttribute]
    public int scoreStar1 = 1000;

    [XmlAttribute]
    public int scoreStar2 = 1500;

    [XmlAttribute]
    public int scoreStar3 = 2000;

    [XmlAttribute]
    public bool reachGoalGameEnd = true;

    public WinInfo()
    {
        
    }


	public void CopyTo( WinInfo info )
	{
		info.type = this.type;
		info.allowMoves = this.allowMoves;
        info.limitTime = this.limitTime;

		info.goal1 = this.goal1;
		info.goal2 = this.goal2;
		info.goal3 = this.goal3;

		info.reachScore = this.reachScore;

		// Assumes both instances hold at least 6 breakBlocks and 3 goalDropBlocks.
		for(int i = 0; i < 6; i++)
		{
			info.breakBlocks[ i ] = this.breakBlocks[ i ];
		}
		info.breakJellyCount = this.breakJellyCount;

        // breakSpecials is resized to 10 and padded with zeros, so a source holding 8 values
        // leaves the last two at 0.
        if(info.breakSpecials.Length != 10)
            info.breakSpecials = new int[10];
        for (int i = 0; i < 10; ++i)
        {
            if (this.breakSpecials.Length > i)
                info.breakSpecials[i] = this.breakSpecials[i];
            else
                info.breakSpecials[i] = 0;
        }

        for (int i = 0; i < 3; i++)
		{ 
			info.goalDropBlocks[ i ] = this.goalDropBlocks[ i ];
		}

		info.optionValue = this.optionValue;
		
		info.scoreStar1 = this.scoreStar1;
		info.scoreStar2 = this.scoreStar2;
		info.scoreStar3 = this.scoreStar3;

        info.reachGoalGameEnd = this.reachGoalGameEnd;
	}

	public bool HasGoal( GAME_GOAL goal )
	{
		// Passing GAME_GOAL.NULL returns true whenever goal2 or goal3 is unset.
		if( goal == goal1 || goal == goal2 || goal == goal3 )
		{ 
			return true;
		}
		return false;
	}

    public int GoalScore()
    {
        return scoreStar1;
    }

    public int GetStarLevel()
    {
        int score = InGameData.GetScore();
        // With the default thresholds 1000, 1500 and 2000, a score of 1600 gives 2 stars and 999
        // gives 0.
        int star = (score >= scoreStar3) ? 3 : ((score >= scoreStar2) ? 2 : ((score >= scoreStar1) ? 1 : 0));
        return star;
    }

    public static WinInfo CreateDefaultWinInfo()
    {
        WinInfo winInfo = new WinInfo();

        winInfo.type = GAME_TYPE.MOVE;

        winInfo.allowMoves = 40;
        winInfo.limitTime = 120;

        winInfo.goal1 = GAME_GOAL.SCORE;
        winInfo.goal2 = GAME_GOAL.NULL;
        winInfo.goal3 = GAME_GOAL.NULL;

        winInfo.reachScore = 10000;

       
        winInfo.scoreStar1 = 10000;
        winInfo.scoreStar2 = 12000;
        winInfo.scoreStar3 = 14000;

        return winInfo;
    }

	public static WinInfo CreateWinInfo( StageInfo stageInfo )
	{
        // Returns the stage's own object, not a copy, so changes to it also change stageInfo.
        return stageInfo.winInfo;
	}

}
