/*
 * Friend data record: head stage, ratings and character info strings, plus extra string pairs.
 */
using System.Collections.Generic;

public class P_FriendData
{
	public int headStg;
	public string ratings;
	public string charInfo;
    public Dictionary<string, string> ext;
}
