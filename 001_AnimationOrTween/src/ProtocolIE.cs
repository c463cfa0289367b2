/*
 * Plain data shapes used as fields inside the request and response messages, with no behaviour of
 * their own. For example, P_Friend and P_StageFriend arrays arrive in friend and finish-game
 * responses, and P_Mail values fill the mail list dictionaries. Store entries share their price
 * fields through P_BasePrice.
 */
using System.Collections.Generic;

public class P_Friend
{
	public string userId;
	public int stageNumber;
	public int stageStar;
	public string[] equipCharacter;

	public int socialFlag;
	public Dictionary<string, int> mailResetTime;
}

public class P_Mail
{
	public int type;
	public string text;
	public int expiredTime;
	public string reward;
	public int amount;
	public Dictionary<string, string> options;
}

public class P_Episode
{
	public int episodeIndex;
	public int unlockType;
	public string[] friends;
	public int unlockAnimation;
}

public class P_RandomReward
{
	public string type;
	public string rewardCode;
	public int amount;
}

public class P_Stage
{
	public int score;
	public int star;
}

public class P_StageFriend
{
	public int stageNumber;
	public string[] friendId;
}

public class P_StageScore
{
	public string userId;
	public int score;
	public int rank;
	public int star;
}

public class P_Ruby
{
	public string itemCode;
	public string p_code;
	public string displayCash;
	public int cash;
	public int amount;
	public string icon;
	public string desc;
}

public class P_BasePrice
{
	public string itemCode;
	public string priceType;
	public int price;
	public int original_price;
	public int amount;
	public string icon;
	public string desc;
}

public class P_RandomBoxItem
{
	public string itemType;
	public string itemName;
}

/// <summary>
/// A price entry plus the items the box can contain.
/// </summary>
public class P_RandomBox : P_BasePrice
{
	public P_RandomBoxItem[] items;
}

public class P_ChangedLife
{
	/// <summary>
	/// Each P_Changed type pairs a changed value with the current value of one resource.
	/// </summary>
	public int changed;
	public int life;
    public int nextLifeTime;
}

public class P_ChangedGold
{
	public int changed;
	public int gold;
}

public class P_ChangedRuby
{
	public int changed;
	public int ruby;
}

public class P_ChangedFP
{
	public int changed;
	public int fp;
}

/// <summary>
/// A price entry plus a badge level.
/// </summary>
public class P_BadgeStore : P_BasePrice
{
	public int badgeLevel;
}
