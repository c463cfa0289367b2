/*
 * Message classes with public fields only and no logic: ToS_ types derive from ToS_BASE and ToC_
 * types from ToC_BASE, paired by name such as ToS_INVITE_FRIEND and ToC_INVITE_FRIEND. ToC_ERROR
 * stands alone with a command name, an action code and a message.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using JsonFx.Json;

public class ToS_INVITED_LIST : ToS_BASE
{
}

public class ToC_INVITED_LIST : ToC_BASE
{
	public string[] friendIds;
	public int inviteCount;
	public string[] inviteReward;
	public int[]  inviteRewardProgress;
	public int inviteRewardFlag;
}

public class ToS_INVITE_FRIEND : ToS_BASE
{
	public string friendId;
}

public class ToC_INVITE_FRIEND : ToC_BASE
{
	public int inviteCount;
	public string[] reward;
}

public class ToS_REMOVE_USER : ToS_BASE
{
	public int removeStatus;
}

public class ToS_VERIFY_USER : ToS_BASE
{
}

public class ToC_VERIFY_USER : ToC_BASE
{
	public int verifyFlag;
}


public class ToS_EVENT : ToS_BASE
{
	public string eventId;
	public string eventVal;
	/// <summary>
	/// Extra string key/value pairs carried alongside eventId and eventVal.
	/// </summary>
	public Dictionary<string, string> options;
}
public class ToC_EVENT : ToC_BASE
{
}

public class ToC_ERROR
{
    public string cmd;
    public int action;
    public string message;
}
