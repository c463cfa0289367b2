/*
 * Holds a stage number with two arrays of stage score entries.
 */
using UnityEngine;

public class StagePassData
{
    public int   stageNumber;
    public P_StageScore[] topScore;
    public P_StageScore[] nearScore;
}
