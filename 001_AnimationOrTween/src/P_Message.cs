/*
 * Message record: ID, sender, postbox, type, icon, text, reward, options, and the counts leftSec
 * and sentSec.
 */
using System.Collections.Generic;

public class P_Message
{
    public string id;
    public string from;
	public string postbox;
	public string type;
	public string icon;
    public string text;
	public string reward;
	public Dictionary<string, string> opts;
    public int leftSec;
    public int sentSec;
}
