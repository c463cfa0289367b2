/*
 * Holds the running state of one match in static counters: gold, score, combo, moves, fever
 * results, play time, and break tallies per block type and per color. It also has loaders for
 * special-block and level tables, the ranking results of a finished game, and PlayerPrefs-backed
 * character and stage records. AddBreakInfo takes one BreakInfo for a destroyed piece and routes
 * it to the matching counters. Many Add methods then broadcast their new total on the
 * "refrshGoalCount" event, keyed by a WinDefine.GoalType. ResetData must run before a match's
 * first break, because the break dictionaries only gain their keys there and the Add methods index
 * them directly.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static, so one set of counters lives for the whole app; values carry over between matches until
/// ResetData or the single Reset methods clear them.
/// </summary>
public static class InGameData
{
    static Xint _gold;
    static Xint _combo;
    static Xint _moveCount;
    static Xint _score;

    static Xint _feverFailCount;	//fever에 실패한 횟수
    static Xint _feaverSuccessCount;	//fever에 성공한 횟수
    static Xfloat _startTime;

    /// <summary>
    /// Tallies keyed by block type (seven keys) and, in the following dictionaries, by color (six
    /// keys). ResetBreakInfo creates the keys, and every Add and Get here uses the indexer, which
    /// throws KeyNotFoundException for a key never created.
    /// </summary>
    static Dictionary<BLOCK_TYPE, Xint> _dicBreakTypeCounts = new Dictionary<BLOCK_TYPE, Xint>();
    static Dictionary<BLOCK_COLOR, Xint> _dicBreakNormalCounts = new Dictionary<BLOCK_COLOR, Xint>();
    static Dictionary<BLOCK_COLOR, Xint> _dicBreakCircleCounts = new Dictionary<BLOCK_COLOR, Xint>();
    static Dictionary<BLOCK_COLOR, Xint> _dicBreakCrossCounts = new Dictionary<BLOCK_COLOR, Xint>();
    static Dictionary<BLOCK_COLOR, Xint> _dicBreakGoldCounts = new Dictionary<BLOCK_COLOR, Xint>();
    static Dictionary<BLOCK_COLOR, Xint> _dicBreakBombCounts = new Dictionary<BLOCK_COLOR, Xint>();
    static Dictionary<BLOCK_COLOR, Xint> _dicBreakRotCounts = new Dictionary<BLOCK_COLOR, Xint>();

    /// <summary>
    /// Three slots indexed by a color's integer value, so only colors with values 0 through 2 fit;
    /// a higher value throws IndexOutOfRangeException.
    /// </summary>
    static Xint[] _goalDropBlocks = new Xint[3];

    static Xint _breakLockCount = 0;
    static Xint _breakStoneCount = 0;
    static Xint _breakJellyCount = 0;
    static Xint _breakRainbowWaterCount = 0;

    /// <summary>
    /// Two slots for fill levels 1 and 2, stored at index level minus one.
    /// </summary>
    static Xint[] _fillTileCount = new Xint[2];

    /// <summary>
    /// continueInfo is cleared by ResetData each match; rewardData is created once and ResetData
    /// does not touch it.
    /// </summary>
    public static ContinueInfo continueInfo = new ContinueInfo();
    public static RewardData rewardData = new RewardData();

    public static void ResetData()
    {
        // Application.isPlaying is false outside play mode in the editor, so the call does nothing
        // there.
        if (Application.isPlaying)
        {
            _dicBreakRotCounts.Clear();
            ResetScore();
            ResetCombo();
            ResetMove();
            ResetFeaverSuccess();
            ResetFeverFail();
            ResetGold();
            ResetGoalBlocks();
            // This call creates the dictionary keys, so it has to happen before any AddBreak or
            // GetBreak call of a match.
            ResetBreakInfo();
            ResetFillTileInfo();
            continueInfo.ResetData();
            // Marks the match start that GetPlayTime measures from.
            _startTime = Time.time;
        }
    }

    #region _gold method
    public static void ResetGold()
    {
        _gold = 0;
    }

    public static int GetGold()
    {
        return _gold;
    }

    public static void AddGold(int addGold)
    {
        _gold += addGold;
    }

    public static void MinusGold(int minusGold)
    {
        // Clamps at zero: gold 5 minus 8 gives 0, not -3.
        _gold -= minusGold;
        if (_gold < 0)
            _gold = 0;
    }
    #endregion

    #region _goalDropBlocks method
    public static void ResetGoalBlocks()
    {
        for (int i = 0; i < 3; ++i)
            _goalDropBlocks[i] = 0;
    }

    public static int GetGoalDropBlock(BLOCK_COLOR kind)
    {
        // GetHashCode on an enum returns its underlying integer, so the color's numeric value is
        // the array index.
        return _goalDropBlocks[kind.GetHashCode()];
    }

    public static void AddGoalDropBlocks(BLOCK_COLOR kind, int addCount)
    {
        _goalDropBlocks[kind.GetHashCode()] += addCount;

        // Any color other than C2 ends with FORK, including C1, which sets it explicitly.
        WinDefine.GoalType goalType = WinDefine.GoalType.FORK;
        switch (kind)
        {
            case BLOCK_COLOR.C1:
                goalType = WinDefine.GoalType.FORK;
                break;
            case BLOCK_COLOR.C2:
                goalType = WinDefine.GoalType.KNIFE;
                break;
        }

        // Listeners get the new total for that color, not the amount just added.
        Messenger.Broadcast<WinDefine.GoalType, int>("refrshGoalCount", goalType, _goalDropBlocks[kind.GetHashCode()]);
    }
    #endregion

    #region ResetBreakInfo & AddBreakInfo method
    public static void ResetBreakInfo()
    {
        //타일, 젤리 저장
        _breakLockCount = 0;
        _breakStoneCount = 0;
        _breakJellyCount = 0;
        _breakRainbowWaterCount = 0;

        //블럭 타입 저장
        for (int i = 0; i < 7; ++i)
        {
            // Seven block types, values 0 to 6, are seeded; an existing key is zeroed instead of
            // re-added because Dictionary.Add throws on a duplicate key.
            if (!_dicBreakTypeCounts.ContainsKey((BLOCK_TYPE)i))
                _dicBreakTypeCounts.Add((BLOCK_TYPE)i, 0);
            else
                _dicBreakTypeCounts[(BLOCK_TYPE)i] = 0;
        }

        //블럭 색상 저장
        for (int i = 0; i < 6; ++i)
        {
            // Six colors, values 0 to 5, are seeded the same way in all six color dictionaries.
            if (!_dicBreakNormalCounts.ContainsKey((BLOCK_COLOR)i))
                _dicBreakNormalCounts.Add((BLOCK_COLOR)i, 0);
            else
                _dicBreakNormalCounts[(BLOCK_COLOR)i] = 0;

            if (!_dicBreakCircleCounts.ContainsKey((BLOCK_COLOR)i))
                _dicBreakCircleCounts.Add((BLOCK_COLOR)i, 0);
            else
                _dicBreakCircleCounts[(BLOCK_COLOR)i] = 0;

            if (!_dicBreakCrossCounts.ContainsKey((BLOCK_COLOR)i))
                _dicBreakCrossCounts.Add((BLOCK_COLOR)i, 0);
            else
                _dicBreakCrossCounts[(BLOCK_COLOR)i] = 0;

            if (!_dicBreakGoldCounts.ContainsKey((BLOCK_COLOR)i))
                _dicBreakGoldCounts.Add((BLOCK_COLOR)i, 0);
            else
                _dicBreakGoldCounts[(BLOCK_COLOR)i] = 0;

            if (!_dicBreakBombCounts.ContainsKey((BLOCK_COLOR)i))
                _dicBreakBombCounts.Add((BLOCK_COLOR)i, 0);
            else
                _dicBreakBombCounts[(BLOCK_COLOR)i] = 0;

            if (!_dicBreakRotCounts.ContainsKey((BLOCK_COLOR)i))
                _dicBreakRotCounts.Add((BLOCK_COLOR)i, 0);
            else
                _dicBreakRotCounts[(BLOCK_COLOR)i] = 0;
        }
    }

    public static void ResetFillTileInfo()
    {
        for (int i = 0; i < 2; ++i)
            _fillTileCount[i] = 0;
    }
    #endregion

    #region _score method
    public static int GetScore()
    {
        return _score;
    }

    public static void AddScore(int addScore)
    {
        _score += addScore;
        // The broadcast carries the running total after the add.
        Messenger.Broadcast<int>("refreshScore", _score);
    }

    public static void ResetScore()
    {
        _score = 0;
    }
    #endregion

    #region _combo method
    public static int GetCombo()
    {
        return _combo;
    }

    public static void AddCombo()
    {
        // Increments only; unlike score and moves there is no broadcast.
        _combo++;
    }

    public static void ResetCombo()
    {
        _combo = 0;
    }
    #endregion

    #region _moveCount method
    public static int GetMove()
    {
        return _moveCount;
    }

    public static void AddMove(int addMove)
    {
        _moveCount += addMove;
        // AddMove and SetMove broadcast the new count; ResetMove does not, so listeners see the
        // change only on the next AddMove or SetMove.
        Messenger.Broadcast<int>("refreshMoveCount", _moveCount);
    }

    public static void SetMove(int moveValue)
    {
        _moveCount = moveValue;
        Messenger.Broadcast<int>("refreshMoveCount", _moveCount);
    }

    public static void ResetMove()
    {
        _moveCount = 0;
    }
    #endregion

    #region feaver method
    public static void ResetFeaverSuccess()
    {
        _feaverSuccessCount = 0;
    }

    public static void AddFeaverSuccess()
    {
        _feaverSuccessCount += 1;
        // Fever successes report under GoalType.FEVER; fever failures below are counted without
        // any broadcast.
        Messenger.Broadcast<WinDefine.GoalType, int>("refrshGoalCount", WinDefine.GoalType.FEVER, _feaverSuccessCount);
    }
    #endregion

    public static int GetFeaverSuccessCount()
    {
        return _feaverSuccessCount;
    }

    #region feverFail method
    public static void ResetFeverFail()
    {
        _feverFailCount = 0;
    }

    public static void AddFeverFail()
    {
        _feverFailCount += 1;
    }
    #endregion

    public static int GetFeverFailCount()
    {
        return _feverFailCount;
    }

    public static void ResetTime()
    {
        // Restarts the clock without clearing any counter.
        _startTime = Time.time;
    }

    public static void AdjustStartTime(float adjustValue)
    {
        //멈춘 시간만큼 시작시간 계산을 다시해줌, 이렇게 해주어야 계산이 정확함.
        _startTime += adjustValue;
    }

    /// <summary>
    /// Example: start at 10, a pause of 5 passed to AdjustStartTime moves the start to 15, so at
    /// Time.time 30 this returns 15.
    /// </summary>
    public static float GetPlayTime()
    {
        return Time.time - _startTime;
    }

    public static void AddBreakInfo(BreakInfo breakInfo)
    {
        // Tile, jelly and block parts are checked independently, so one BreakInfo can raise
        // several counters at once.
        if (breakInfo.isBreakTile)
        {
            // Tile types other than LOCK and STONE are not counted.
            if (breakInfo.tileType == TILE_TYPE.LOCK)
                AddBreakLockTileCount(1);
            else if (breakInfo.tileType == TILE_TYPE.STONE)
                AddBreakStoneCount(1);
        }
        if (breakInfo.isBreakJelly)
            AddBreakJellyCount(1);
        if (breakInfo.isBreakBlock)
        {
            // Rotten blocks skip the type and color tallies and are counted only in the rot tally
            // below; a gold or bomb block still counts in its type tally as well as its ability
            // tally.
            if (breakInfo.blockAbility != BLOCK_A_TYPE.ROTTEN)
            {
                AddBreakBlcokTypeCount(breakInfo.blockType, 1);
                // The normal tally includes circle and cross blocks: a CIRCLE block of color C1
                // raises the CIRCLE type count, the C1 normal count and the C1 circle count.
                if (breakInfo.blockType == BLOCK_TYPE.NORMAL ||
                    breakInfo.blockType == BLOCK_TYPE.CIRCLE ||
                    breakInfo.blockType == BLOCK_TYPE.CROSS)
                    AddBreakNormalCount(breakInfo.blockColor, 1);

                if (breakInfo.blockType == BLOCK_TYPE.CIRCLE)
                    AddBreakCircleCount(breakInfo.blockColor, 1);
                else if (breakInfo.blockType == BLOCK_TYPE.CROSS)
                    AddBreakCrossCount(breakInfo.blockColor, 1);
            }

            if (breakInfo.blockAbility == BLOCK_A_TYPE.GOLD)
                AddBreakGoldCount(breakInfo.blockColor, 1);
            else if (breakInfo.blockAbility == BLOCK_A_TYPE.BOMB)
                AddBreakBombCount(breakInfo.blockColor, 1);
            else if (breakInfo.blockAbility == BLOCK_A_TYPE.ROTTEN)
                AddBreakRotCount(breakInfo.blockColor, 1);
        }
    }

    public static void AddBreakLockTileCount(int addCount)
    {
        _breakLockCount += addCount;
        // Lock tiles report under GoalType.RIBON.
        WinDefine.GoalType goalType = WinDefine.GoalType.RIBON;
        Messenger.Broadcast<WinDefine.GoalType, int>("refrshGoalCount", goalType, _breakLockCount);
    }
    public static int GetBreakLockTileCount()
    {
        return _breakLockCount;
    }

    public static void AddBreakStoneCount(int addCount)
    {
        _breakStoneCount += addCount;
        WinDefine.GoalType goalType = WinDefine.GoalType.STONE;
        Messenger.Broadcast<WinDefine.GoalType, int>("refrshGoalCount", goalType, _breakStoneCount);
    }
    public static int GetBreakStoneCount()
    {
        return _breakStoneCount;
    }

    public static void AddBreakJellyCount(int addCount)
    {
        _breakJellyCount += addCount;
        WinDefine.GoalType goalType = WinDefine.GoalType.JELLY;
        Messenger.Broadcast<WinDefine.GoalType, int>("refrshGoalCount", goalType, _breakJellyCount);
    }
    public static int GetBreakJellyCount()
    {
        return _breakJellyCount;
    }

    public static void AddBreakRainbowWaterCount(int addCount)
    {
        // Not fed by AddBreakInfo and has no broadcast.
        _breakRainbowWaterCount += addCount;
    }
    public static int GetBreakRainbowWaterCount()
    {
        return _breakRainbowWaterCount;
    }
    

    public static void AddBreakBlcokTypeCount(BLOCK_TYPE type, int addCount)
    {
        // Throws KeyNotFoundException if ResetBreakInfo has not seeded this type.
        _dicBreakTypeCounts[type] += addCount;

        // Only CIRCLE, CROSS and RAINBOW have a goal broadcast; other types are counted silently.
        if (type == BLOCK_TYPE.CIRCLE)
            Messenger.Broadcast<WinDefine.GoalType, int>("refrshGoalCount", WinDefine.GoalType.RING, _dicBreakTypeCounts[type]);
        else if (type == BLOCK_TYPE.CROSS)
            Messenger.Broadcast<WinDefine.GoalType, int>("refrshGoalCount", WinDefine.GoalType.CROSS, _dicBreakTypeCounts[type]);
        else if (type == BLOCK_TYPE.RAINBOW)
            Messenger.Broadcast<WinDefine.GoalType, int>("refrshGoalCount", WinDefine.GoalType.RAINBOW_CANDY, _dicBreakTypeCounts[type]);
        
    }
    public static int GetBreakBlockTypeCount(BLOCK_TYPE type)
    {
        return _dicBreakTypeCounts[type];
    }

    public static void AddBreakNormalCount(BLOCK_COLOR color, int addCount)
    {
        _dicBreakNormalCounts[color] += addCount;

        // The goal type is the color's integer cast to GoalType, so GoalType values 0 to 5 must
        // line up with the block colors in the same order.
        WinDefine.GoalType goalType = (WinDefine.GoalType)color.GetHashCode();
        
        Messenger.Broadcast<WinDefine.GoalType, int>("refrshGoalCount", goalType, _dicBreakNormalCounts[color]);
    }
    public static int GetBreakNormalCount(BLOCK_COLOR color)
    {
        return _dicBreakNormalCounts[color];
    }

    public static void AddBreakCircleCount(BLOCK_COLOR color, int addCount)
    {
        // Per-color circle and cross counts have no broadcast; the RING and CROSS goals come from
        // the type counts in AddBreakBlcokTypeCount.
        _dicBreakCircleCounts[color] += addCount;
    }
    public static int GetBreakCircleCount(BLOCK_COLOR color)
    {
        return _dicBreakCircleCounts[color];
    }

    public static void AddBreakCrossCount(BLOCK_COLOR color, int addCount)
    {
        _dicBreakCrossCounts[color] += addCount;
    }
    public static int GetBreakCrossCount(BLOCK_COLOR color)
    {
        return _dicBreakCrossCounts[color];
    }

    public static void AddBreakGoldCount(BLOCK_COLOR color, int addCount)
    {
        _dicBreakGoldCounts[color] += addCount;
        // The broadcast carries the sum over all six colors, not this color's count.
        Messenger.Broadcast<WinDefine.GoalType, int>("refrshGoalCount", WinDefine.GoalType.GOLD, GetBreakAllGoldCount());
    }
    public static int GetBreakGoldCount(BLOCK_COLOR color)
    {
        return _dicBreakGoldCounts[color];
    }
    public static int GetBreakAllGoldCount()
    {
        int goldCount = 0;
        // Sums colors 0 through 5, the range ResetBreakInfo seeds.
        for (int i = 0; i < 6; ++i)
            goldCount += GetBreakGoldCount((BLOCK_COLOR)i);

        return goldCount;
    }

    public static void AddBreakBombCount(BLOCK_COLOR color, int addCount)
    {
        // Once the play state is OVER, bomb breaks are neither counted nor broadcast;
        // GameMgr.instance must exist whenever this runs.
        if (GameMgr.instance.playState != PLAY_STATE.OVER)
        {
            _dicBreakBombCounts[color] += addCount;

            WinDefine.GoalType goalType = WinDefine.GoalType.BOMB;

            Messenger.Broadcast<WinDefine.GoalType, int>("refrshGoalCount", goalType, GetBreakAllBombCount());
        }
    }
    public static int GetBreakBombCount(BLOCK_COLOR color)
    {
        return _dicBreakBombCounts[color];
    }
    public static int GetBreakAllBombCount()
    {
        int bombCount = 0;
        for (int i = 0; i < 6; ++i)
            bombCount += GetBreakBombCount((BLOCK_COLOR)i);

        return bombCount;
    }

    public static void AddBreakRotCount(BLOCK_COLOR color, int addCount)
    {
        // Rot breaks are counted without any broadcast.
        _dicBreakRotCounts[color] += addCount;
    }
    public static int GetBreakRotCount(BLOCK_COLOR color)
    {
        return _dicBreakRotCounts[color];
    }
    public static int GetBreakAllRotCount()
    {
        int rotCount = 0;
        for (int i = 0; i < 6; ++i)
            rotCount += GetBreakRotCount((BLOCK_COLOR)i);

        return rotCount;
    }

    public static void AddFillTileCount(int fillLv, int addCount)
    {
        // fillLv 1 or 2 maps to index 0 or 1; any other level throws IndexOutOfRangeException.
        _fillTileCount[fillLv - 1] += addCount;

        if (fillLv == 1)
            Messenger.Broadcast<WinDefine.GoalType, int>("refrshGoalCount", WinDefine.GoalType.FILL_TILE1, _fillTileCount[fillLv - 1]);
        else if (fillLv == 2)
            Messenger.Broadcast<WinDefine.GoalType, int>("refrshGoalCount", WinDefine.GoalType.FILL_TILE2, _fillTileCount[fillLv - 1]);
    }
    public static int GetFillTileCount(int fillLv)
    {
        return _fillTileCount[fillLv - 1];
    }
}

/// <summary>
/// Rainbow water settings, filled from the "RainbowWater" row by InGameSpecialData.LoadDatas.
/// </summary>
public class RainbowWaterInfo
{
    public int fillCount;
    public int makeMinBlock;
    public int makeMaxBlock;
    public int[] makePercents;
}

public class ToppingInfo
{
    public int[] makePercents;
}

public class QuestionBlockInfo
{
    public int[] makePercents;
}

/// <summary>
/// Lazily created single instance holding the special-block tables read by LoadDatas.
/// </summary>
public class InGameSpecialData
{
    static InGameSpecialData _instance;

    public RainbowWaterInfo rainbowWaterInfo = new RainbowWaterInfo();
    public ToppingInfo toppingInfo = new ToppingInfo();
    public QuestionBlockInfo questionBlockInfo = new QuestionBlockInfo();

    public static InGameSpecialData instance
    {
        get
        {
            if (_instance == null)
                _instance = new InGameSpecialData();

            return _instance;
        }
    }

    /// <summary>
    /// Each row is a List&lt;object&gt;: tokens[1] names the row, tokens[2] (and tokens[3] for
    /// RainbowWater) hold '|'-separated integers. Rows with other names are skipped.
    /// </summary>
    public void LoadDatas(List<object> dataList)
    {
        string[] values;
        List<int> intList = new List<int>();

        foreach (List<object> tokens in dataList)
        {
            // A null or empty row stops the loop, so rows after it are not read.
            if ((tokens == null) || (tokens.Count == 0))
                break;

            string name = (string)tokens[1];

            // intList is reused across rows; clearing it here and copying with ToArray gives each
            // info its own array.
            intList.Clear();

            if (name.Equals("RainbowWater"))
            {
                string tokenString2 = (string)tokens[2];
                // Example: "3|1|4" gives fillCount 3, makeMinBlock 1, makeMaxBlock 4. Fewer than
                // three fields throws IndexOutOfRangeException, and a non-number throws
                // FormatException from int.Parse.
                values = tokenString2.Split('|');

                rainbowWaterInfo.fillCount = int.Parse(values[0]);
                rainbowWaterInfo.makeMinBlock= int.Parse(values[1]);
                rainbowWaterInfo.makeMaxBlock = int.Parse(values[2]);

                string tokenString3 = (string)tokens[3];
                values = tokenString3.Split('|');
                for (int i = 0; i < values.Length; ++i)
                    intList.Add(int.Parse(values[i]));

                rainbowWaterInfo.makePercents = intList.ToArray();
            }
            else if (name.Equals("Topping"))
            {
                string tokenString2 = (string)tokens[2];
                values = tokenString2.Split('|');
                for (int i = 0; i < values.Length; ++i)
                    intList.Add(int.Parse(values[i]));

                toppingInfo.makePercents = intList.ToArray();
            }
            else if (name.Equals("Question"))
            {
                string tokenString2 = (string)tokens[2];
                values = tokenString2.Split('|');
                for (int i = 0; i < values.Length; ++i)
                    intList.Add(int.Parse(values[i]));

                questionBlockInfo.makePercents = intList.ToArray();
            }
        }
    }
}

/// <summary>
/// Per-level tuning values loaded from a table, plus the cumulative interval tables that
/// GetIntervalTurn samples.
/// </summary>
public class LevelData
{
    //등장인물 최대 턴
    public Xint character_max_turn;
    //골디가 나오기 위한 콤보
    public Xint create_gold_combo;
    //피버시간
    public Xfloat fever_duration;
    //피버시간에 부순 젤리갯수
    public Xint fever_eat_count;

    static LevelData _instance;

    /// <summary>
    /// _intervalPercent holds the running totals of the plain "turnInterval" row;
    /// _dicIntervalPercent holds one running-total list per numbered "turnIntervalN" row, keyed by
    /// N.
    /// </summary>
    List<Xint> _intervalPercent = new List<Xint>();
    Dictionary<int, List<Xint>> _dicIntervalPercent = new Dictionary<int, List<Xint>>();
    
    public LevelData()
    {
        //NO OP
    }

    public static LevelData instance
    {
        get
        {
            if (_instance == null)
                _instance = new LevelData();

            return _instance;
        }
    }

    /// <summary>
    /// _intervalPercent is left as is here and is cleared only when a plain turnInterval row is
    /// read.
    /// </summary>
    void InitValues()
    {
        character_max_turn = 0;
        create_gold_combo = 0;
        fever_duration = 0.0f;
        fever_eat_count = 0;

        _dicIntervalPercent.Clear();
    }

    public void LoadDatas(List<object> dataList)
    {
        // Clearing first keeps values from an earlier load out, and keeps Dictionary.Add below
        // from throwing on a key left by that load.
        InitValues();

        foreach (List<object> tokens in dataList)
        {
            // As in the special-data loader, a null or empty row ends reading.
            if ((tokens == null) || (tokens.Count == 0))
                break;

            string name = (string)tokens[1];
            // Numeric cells are unboxed as long and then narrowed, so the parser must hand them
            // over as boxed long; a boxed int or double throws InvalidCastException.
            if (name.Equals("max_turn"))
                character_max_turn = (int)(long)tokens[2];
            else if (name.Equals("create_gold_combo"))
                create_gold_combo = (int)(long)tokens[2];
            else if (name.Equals("fever_time"))
                fever_duration = (float)(long)tokens[2];
            else if (name.Equals("fever_eat_count"))
                fever_eat_count = (int)(long)tokens[2];
            else if (name.Equals("turnInterval"))
            {
                string tokenString2 = (string)tokens[2];
                string[] values = tokenString2.Split('|');
                // Values are stored as running totals: "10|20|30" becomes 10, 30, 60.
                int sum = 0;

                _intervalPercent.Clear();
                foreach (string value in values)
                {
                    sum += int.Parse(value);
                    _intervalPercent.Add(sum);
                }
            }
            else if (name.Contains("turnInterval"))
            {
                // This branch must stay after the exact match, since Contains also matches the
                // plain name. Substring(12) drops the 12 characters of "turnInterval", so
                // "turnInterval2" gives key 2; a repeated key makes Dictionary.Add throw.
                int nIdx = int.Parse(name.Substring(12));

                List<Xint> intervalList = new List<Xint>();
                string tokenString2 = (string)tokens[2];
                string[] values = tokenString2.Split('|');
                int sum = 0;

                foreach (string value in values)
                {
                    sum += int.Parse(value);
                    intervalList.Add(sum);
                }

                _dicIntervalPercent.Add(nIdx, intervalList);
            }
        }

        
    }

    /// <summary>
    /// Picks a random interval index. For each position i, it sums table j's running total at i
    /// times the costume count the character manager reports for j. It then draws from 1 to the
    /// last sum and returns the first position whose sum exceeds the draw.
    /// </summary>
    public int GetIntervalTurn()
    {
        TutorialMgr tutMgr = TutorialMgr.instance;

        // During a tutorial stage, until the forced match has ended, the result is 0.
        if (tutMgr.IsTutorialStage() && !tutMgr.IsForceMatchEnd())
            return 0;
        
        List<int> resultList = new List<int>();
        // Requires a table with key 0, keys running 0 to Count-1 without gaps, and every table at
        // least as long as table 0; otherwise the lookups throw.
        int cntInnerList = _dicIntervalPercent[0].Count;
        int cntOuterList = _dicIntervalPercent.Count;

        for (int i = 0; i < cntInnerList; i++)
        {
            int unitSum = 0;

            for (int j = 0; j < cntOuterList; ++j)
            {
                int costumeCount = GameMgr.instance.charaMgr.GetCostumeCount(j);
                unitSum += (int)_dicIntervalPercent[j][i] * costumeCount;
            }

            resultList.Add(unitSum);
        }

        // Random.Range with ints excludes its max, so the +1 makes the last sum itself a possible
        // draw. Example: table 0 [10,30,60] with costume count 1 and table 1 [0,20,40] with count
        // 2 give sums [10,70,140]; a draw of 50 returns 1.
        int randNo = Random.Range(1, resultList[resultList.Count - 1] + 1);

        for (int i = 0; i < resultList.Count; i++)
        {
            if (randNo < resultList[i])
            {
                return i;
            }
        }

        return 0;
    }
}

/// <summary>
/// Static results of the last finished stage built from the server reply, plus two flags for a
/// stage-clear event shown across the stage and world maps.
/// </summary>
public static class PlayResultData
{
    public static bool isNewRecord = false;
    public static int newRecordScore = 0;

    public static bool isChangeRanking = false;
    public static int myPrevStageRank;
    public static P_StageScore myRankInfo = null;
    public static P_StageScore changeFriendRankInfo = null;

    public static bool isClearEvent = false;
    public static bool isNextStageEvent = false;
    public static int clearStageNumber = -1;

    public static bool isFirstTimeClear;

    public static void Reset()
    {
        isNewRecord = false;
        newRecordScore = 0;
        isChangeRanking = false;
        myRankInfo = null;
        changeFriendRankInfo = null;
        isClearEvent = false;
        isNextStageEvent = false;
        clearStageNumber = -1;
        isFirstTimeClear = false;
    }

    public static void CreateResultData(ToC_FINISH_GAME retData, int stageNumber)
    {        
        // A best score of 0 leaves every flag as it was.
        if (retData.bestScore == 0)
        {
            return;
        }
        
        //신기록 달성
        if (retData.bestScore > 0 && retData.bestScore == retData.playScore)
        {
            // A new record is set only when this play's score equals the returned best score.
            isNewRecord = true;
            newRecordScore = retData.bestScore;
        }

        //내 랭킹변경 체크
        //1. 이전의 내 랭킹을 저장
        int prevRank = GameData.GetMyRanking(stageNumber);

        //2. 응답으로 온 랭킹을 설정
        GameData.stagePassDic[stageNumber].topScore = retData.topScore;
        GameData.stagePassDic[stageNumber].nearScore = retData.nearScore;

        // Rank is read before and after the stage's topScore and nearScore are replaced, so the
        // two calls compare the old and the new lists.
        int newRank = GameData.GetMyRanking(stageNumber);

        //내가 랭킹에 진입하거나 올랐을 경우
        if ((newRank < prevRank) || ((prevRank == -1) && (newRank != -1)))
        {
            // Going by the condition above, a smaller rank number is a better place and -1 means
            // unranked. myIdx stays 0 when the local user is not found in nearScore.
            int myIdx = 0;

            for(int i = 0; i < retData.nearScore.Length; i++)
            {
                if(retData.nearScore[i].userId == GameData.localUser.userID)
                {
                    myIdx = i;
                    break;
                }
            }

            // Ranking change is only recorded when an entry follows the local user in the list;
            // that next entry becomes changeFriendRankInfo.
            if(GameData.stagePassDic[stageNumber].nearScore.Length > myIdx + 1)
            {
                myPrevStageRank = prevRank;
                myRankInfo = GameData.stagePassDic[stageNumber].nearScore[myIdx];
                changeFriendRankInfo = GameData.stagePassDic[stageNumber].nearScore[myIdx + 1];

                isChangeRanking = true;
            }
        }
    }

    public static bool IsWorldMapEvent()
    {
        // True only while both flags are set; SetClearEvent raises both, and EndClearEvent and
        // EndNextStageEvent lower them one at a time.
        if (isClearEvent && isNextStageEvent)
            return true;

        return false;
    }

    public static void ResetEvent()
    {
        isClearEvent = false;
        isNextStageEvent = false;
    }
    public static void SetClearEvent(int stageNumber)
    {
        isClearEvent = true;
        isNextStageEvent = true;

        clearStageNumber = stageNumber;
    }
    /// <summary>
    /// 스테이지맵이 나왔을 시 호출할것.
    /// </summary>
    public static void EndClearEvent()
    {
        // Also returns clearStageNumber to -1, the same value Reset uses for no stage.
        clearStageNumber = -1;
        isClearEvent = false;
    }
    /// <summary>
    /// 월드맵이 나온 시점에 바로 호출할것.
    /// </summary>
    public static void EndNextStageEvent()
    {
        isNextStageEvent = false;
    }
}

/// <summary>
/// One character costume's record in PlayerPrefs under keys built from charaTypeId and costumeId;
/// both ids must be set before loading, saving or resetting.
/// </summary>
public class CharaData
{
    const string keySlotIdx = "Chara_{0}_{1}_SlotIdx";
    /// <summary>
    /// The Equipped and BelongTo keys use a double underscore; changing any format would lose
    /// access to values already saved.
    /// </summary>
    const string keyEquipped = "Chara_{0}_{1}__Equipped";
    const string keyBelongTo = "Chara_{0}_{1}__BelongTo";

    public int charaTypeId = 0;
    public int costumeId = 0;

    public int slotIndex = 0;
    public int isEquipped = 0;
    public int isBelongTo = 0;

    public void LoadLocalData()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a never-saved costume loads all three
        // fields as 0.
        slotIndex = PlayerPrefs.GetInt(string.Format(keySlotIdx, charaTypeId, costumeId));
        isEquipped = PlayerPrefs.GetInt(string.Format(keyEquipped, charaTypeId, costumeId));
        isBelongTo = PlayerPrefs.GetInt(string.Format(keyBelongTo, charaTypeId, costumeId));
    }

    public void SaveLocalData()
    {
        PlayerPrefs.SetInt(string.Format(keySlotIdx, charaTypeId, costumeId), slotIndex);
        PlayerPrefs.SetInt(string.Format(keyEquipped, charaTypeId, costumeId), isEquipped);
        PlayerPrefs.SetInt(string.Format(keyBelongTo, charaTypeId, costumeId), isBelongTo);
    }

    public void ResetData()
    {
        // Writes defaults to PlayerPrefs only, with slot -1 instead of the 0 a missing key would
        // give; the fields keep their values until LoadLocalData reads them back.
        PlayerPrefs.SetInt(string.Format(keySlotIdx, charaTypeId, costumeId), -1);
        PlayerPrefs.SetInt(string.Format(keyEquipped, charaTypeId, costumeId), 0);
        PlayerPrefs.SetInt(string.Format(keyBelongTo, charaTypeId, costumeId), 0);
    }

    public void Copy(CharaData data)
    {
        // Copies all five fields, ids included.
        this.charaTypeId = data.charaTypeId;
        this.costumeId = data.costumeId;
        this.slotIndex = data.slotIndex;
        this.isEquipped = data.isEquipped;
        this.isBelongTo = data.isBelongTo;
    }
}

#region 로컬 결과 데이터
/// <summary>
/// One stage's play count, fail count, last and best score and star level in PlayerPrefs, keyed by
/// stageNumber, which must be set first.
/// </summary>
public class StageResult
{
    const string keyPlayCount = "Stage{0}_pCount";
    const string keyFailCount = "Stage{0}_fCount";

    const string keyLastScore = "Stage{0}_lScore";
    const string keyLastStarLevel = "Stage{0}_lStarLevel";

    const string keyBestScore = "Stage{0}_bScore";
    const string keyBestStarLevel = "Stage{0}_bStarLevel";

    public int stageNumber;

    public int bestScore = 0;
    public int bestStarLevel = 0;
    public int lastScore = 0;
    public int lastStarLevel = 0;
    public int playCount = 0;
    public int failCount = 0;

    public void ResetData()
    {
        // Writes zeros to PlayerPrefs only; the fields are unchanged until LoadLocalData.
        PlayerPrefs.SetInt(string.Format(keyPlayCount, stageNumber), 0);
        PlayerPrefs.SetInt(string.Format(keyFailCount, stageNumber), 0);

        PlayerPrefs.SetInt(string.Format(keyLastScore, stageNumber), 0);
        PlayerPrefs.SetInt(string.Format(keyLastStarLevel, stageNumber), 0);

        PlayerPrefs.SetInt(string.Format(keyBestScore, stageNumber), 0);
        PlayerPrefs.SetInt(string.Format(keyBestStarLevel, stageNumber), 0);
    }

    public void LoadLocalData()
    {
        // Keys never saved load as 0.
        playCount = PlayerPrefs.GetInt(string.Format(keyPlayCount, stageNumber));
        failCount = PlayerPrefs.GetInt(string.Format(keyFailCount, stageNumber));

        lastScore = PlayerPrefs.GetInt(string.Format(keyLastScore, stageNumber));
        lastStarLevel = PlayerPrefs.GetInt(string.Format(keyLastStarLevel, stageNumber));

        bestScore = PlayerPrefs.GetInt(string.Format(keyBestScore, stageNumber));
        bestStarLevel = PlayerPrefs.GetInt(string.Format(keyBestStarLevel, stageNumber));
    }

    public void SaveLocalData()
    {
        PlayerPrefs.SetInt(string.Format(keyPlayCount, stageNumber), playCount);
        PlayerPrefs.SetInt(string.Format(keyFailCount, stageNumber), failCount);


        PlayerPrefs.SetInt(string.Format(keyLastScore, stageNumber), lastScore);
        PlayerPrefs.SetInt(string.Format(keyLastStarLevel, stageNumber), lastStarLevel);

        PlayerPrefs.SetInt(string.Format(keyBestScore, stageNumber), bestScore);
        PlayerPrefs.SetInt(string.Format(keyBestStarLevel, stageNumber), bestStarLevel);
    }
}
#endregion

#region 공용 타입

/// <summary>
/// Episode number, unlock settings and a list of friend strings for one episode.
/// </summary>
public class EpisodeData
{
    public int episodeNumber;
    public int unlockType;
    public bool unlockAnimation;

    public List<string> friends = new List<string>();

    public void Copy(EpisodeData data)
    {
        this.episodeNumber = data.episodeNumber;
        this.unlockType = data.unlockType;

        // Clears and refills this instance's own list instead of taking the source's list
        // reference, so later changes to either friends list do not reach the other.
        this.friends.Clear();
        this.friends.AddRange(data.friends);
        this.unlockAnimation = data.unlockAnimation;
    }
}
#endregion
