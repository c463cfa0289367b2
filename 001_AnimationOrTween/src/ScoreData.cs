/*
 * Holds named score values and multipliers, loaded from row lists into a lazily created shared
 * instance. LoadDatas first zeroes every field, then reads each row's key from cell 1, its base
 * value from cell 2 and, for rows such as RING and the merge rows, a multiplier from cell 3. Keys
 * it does not know are ignored and leave their fields at zero.
 */
using System;
using System.Collections.Generic;

public class ScoreData {
	public Xint normal;
	public Xint ring;
	public Xint cross;
	public Xint rainbowCandy;
	public Xint mergeRingRing;
	public Xint mergeRingCross;
	public Xint mergeCrossCross;
	public Xint mergeRainbowRainbow;
	public Xint jelly;
	public Xint stoneTile;
	public Xint lockTile;
	public Xint guardBlock;
	public Xint goalBlock;
	public Xint lastEvent;
	
	public Xint ringAroundMult;
	public Xint crossAroundMult;
	public Xint rainBowAroundMult;
	public Xint mergeRingRingMult;
	public Xint mergeRingCrossMult;
	public Xint mergeCrossCrossMult;
	public Xint mergeRainbowRainbowMult;
	public Xint characterBreakMult;
	
	private static ScoreData _instance;
	/// <summary>
	/// Created on first access; its fields keep their defaults until LoadDatas runs.
	/// </summary>
	public static ScoreData instance {
		get {
        	if (_instance == null) {
				_instance = new ScoreData();
            }
            return _instance;
        }
	}
	
	public ScoreData() {
	}
	
	/// <summary>
	/// Resetting first means a key missing from a new load ends at 0 instead of keeping an earlier
	/// load's value.
	/// </summary>
	private void InitValues() {
		this.normal = (Xint)0;
		this.ring = (Xint)0;
		this.cross = (Xint)0;
		this.rainbowCandy = (Xint)0;
		this.mergeRingRing = (Xint)0;
		this.mergeRingCross = (Xint)0;
		this.mergeCrossCross = (Xint)0;
		this.mergeRainbowRainbow = (Xint)0;
		this.jelly = (Xint)0;
		this.stoneTile = (Xint)0;
		this.lockTile = (Xint)0;
		this.guardBlock = (Xint)0;
		this.goalBlock = (Xint)0;
		this.lastEvent = (Xint)0;

		this.ringAroundMult = (Xint)0;
		this.crossAroundMult = (Xint)0;
		this.rainBowAroundMult = (Xint)0;
		this.mergeRingRingMult = (Xint)0;
		this.mergeRingCrossMult = (Xint)0;
		this.mergeCrossCrossMult = (Xint)0;
		this.mergeRainbowRainbowMult = (Xint)0;
		this.characterBreakMult = (Xint)0;
	}
	
	public void LoadDatas(List<object> dataList) {
		this.InitValues();
		foreach (List<object> dic in dataList) {
			// Processing stops at the first null or empty row, so rows after it are skipped.
			if (dic == null || dic.Count == 0) {
				break;
			}
			// Cell 1 holds the key; cell 0 is not read.
			string key = (string)dic[1];
			if (key.Equals("NORMAL")) {
				// Numeric cells are unboxed as long before narrowing to int, so each must hold a
				// boxed long.
				this.normal = (Xint)(int)(long)dic[2];
			}
			else if (key.Equals("RING")) {
				this.ring = (Xint)(int)(long)dic[2];
				this.ringAroundMult = (Xint)(int)(long)dic[3];
			}
			else if (key.Equals("CROSS")) {
				this.cross = (Xint)(int)(long)dic[2];
				this.crossAroundMult = (Xint)(int)(long)dic[3];
			}
			else if (key.Equals("RAINBOW_CANDY")) {
				this.rainbowCandy = (Xint)(int)(long)dic[2];
				this.rainBowAroundMult = (Xint)(int)(long)dic[3];
			}
			else if (key.Equals("MERGE_RING_2X")) {
				this.mergeRingRing = (Xint)(int)(long)dic[2];
				this.mergeRingRingMult = (Xint)(int)(long)dic[3];
			}
			else if (key.Equals("MERGE_CROSS_2X")) {
				this.mergeCrossCross = (Xint)(int)(long)dic[2];
				this.mergeCrossCrossMult = (Xint)(int)(long)dic[3];
			}
			else if (key.Equals("MERGE_RAINBOW_2X")) {
				this.mergeRainbowRainbow = (Xint)(int)(long)dic[2];
				this.mergeRainbowRainbowMult = (Xint)(int)(long)dic[3];
			}
			else if (key.Equals("MERGE_RING_CROSS")) {
				this.mergeRingCross = (Xint)(int)(long)dic[2];
				this.mergeRingCrossMult = (Xint)(int)(long)dic[3];
			}
			else if (key.Equals("JELLY")) {
				this.jelly = (Xint)(int)(long)dic[2];
			}
			else if (key.Equals("STONE")) {
				this.stoneTile = (Xint)(int)(long)dic[2];
			}
			else if (key.Equals("LOCK")) {
				this.lockTile = (Xint)(int)(long)dic[2];
			}
			else if (key.Equals("DROP")) {
				// The DROP row fills goalBlock.
				this.goalBlock = (Xint)(int)(long)dic[2];
			}
			else if (key.Equals("LAST_EVENT")) {
				this.lastEvent = (Xint)(int)(long)dic[2];
			}
			else if (key.Equals("CHACTER_SKILL")) {
				// This row takes its multiplier from cell 3 as a string and parses it; cell 2 is
				// not read.
				this.characterBreakMult = (Xint)(int.Parse((string)dic[3]));
			}
			else if (key.Equals("GUARD")) {
				this.guardBlock = (Xint)(int)(long)dic[2];
			}
		}
	}
	
}
