/*
 * Request and response messages, named ToS_ for requests and ToC_ for responses and mostly built
 * on ToS_BASE and ToC_BASE, so each one also carries the base members. Requests and responses
 * usually come in pairs with the same suffix. Their payloads reuse the P_ data types, and several
 * of them hold no fields beyond the base. Option data is sometimes a string and sometimes a string
 * dictionary, depending on the message.
 */
using System.Collections.Generic;

/// <summary>
/// Unlike the other requests, this one does not derive from ToS_BASE.
/// </summary>
public class ToS_CHECK
{
}

public class ToS_LIFE_TICK : ToS_BASE
{

}

public class ToC_LIFE_TICK : ToC_BASE
{

}

public class ToS_PLAY_GAME : ToS_BASE
{
	public string mode;
	public int stageNumber;
	public string[] equipCharacter;
	public string[] items;
	public string options;
}

public class ToC_PLAY_GAME : ToC_BASE
{
	public string[] items;
	public string sKey;
	public string continueItems;
}

public class ToS_FINISH_GAME : ToS_BASE
{
	public int playScore;
	public string sCode;

	public string playData;
	/// <summary>
	/// The reward map is sent with the result, and the response returns a map of the same shape.
	/// </summary>
	public Dictionary<string, int> playReward;
	public Dictionary<string, string> options;
}

/// <summary>
/// Adds best results, updated friend and stage-friend data, and two score rankings to the finished
/// stage.
/// </summary>
public class ToC_FINISH_GAME : ToC_BASE
{
	public int playScore;
	public int bestScore;
	public int playStar;
	public int bestStar;

	public int stageNumber;
	public int stageStar;
	public P_Friend[] updatedFriendDatas;
	public P_StageFriend[] updatedStageFriendDatas;

	public Dictionary<string, int> playReward;
	public P_StageScore[] topScore;
	public P_StageScore[] nearScore;
}

public class ToS_MAIL_LIST : ToS_BASE
{
	public string options;
}

public class ToC_MAIL_LIST : ToC_BASE
{
	public Dictionary<string, P_Mail> mailList;

	public string options;
}

public class ToS_ACCEPT_MAIL : ToS_BASE
{
	public string mailCode;

	public string options;
}

public class ToC_ACCEPT_MAIL : ToC_BASE
{
	public string mailCode;
	public int remainAmount;
	public string[] reward;
	public int openStage;

	/// <summary>
	/// The response returns the mail list again along with the accepted mail's result.
	/// </summary>
	public Dictionary<string, P_Mail> mailList;
}

public class ToS_REQUEST_TICKET : ToS_BASE
{
	public string friendId;
}

public class ToC_REQUEST_TICKET : ToC_BASE
{
}

public class ToS_SEND_MAIL : ToS_BASE
{
	public string friendId;
	public int mailType;
	public Dictionary<string, string> options;
}

/// <summary>
/// Echoes the request's fields and adds resetTime, which has the same shape as
/// P_Friend.mailResetTime.
/// </summary>
public class ToC_SEND_MAIL : ToC_BASE
{
	public string friendId;
	public int mailType;
	public Dictionary<string, string> options;

	public Dictionary<string, int> resetTime;
}

public class ToS_USE_GAME_ITEM : ToS_BASE
{
	public string itemCode;
	public int amount;
}

public class ToC_USE_GAME_ITEM : ToC_BASE
{
	public int useFlag;
}

public class ToS_STAGE_SCORE_LIST : ToS_BASE
{
	public int stageNumber;
	public string options;
}

/// <summary>
/// Holds the same two ranking arrays that the finish-game response carries.
/// </summary>
public class ToC_STAGE_SCORE_LIST : ToC_BASE
{
	public int stageNumber;
	public P_StageScore[] topScore;
	public P_StageScore[] nearScore;
}

public class ToS_EQUIP_CHARACTER : ToS_BASE
{
	public string[] equipCharacter;
}

public class ToC_EQUIP_CHARACTER : ToC_BASE
{
}

public class ToS_FRIENDS_DATAS : ToS_BASE
{
	public int friendLoadFlag;
}

/// <summary>
/// Uses the same array types as the updated friend fields of the finish-game response.
/// </summary>
public class ToC_FRIENDS_DATAS : ToC_BASE
{
	public P_Friend[] friendDatas;
	public P_StageFriend[] stageFriendDatas;
}
