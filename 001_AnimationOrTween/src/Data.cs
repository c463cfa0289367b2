/*
 * Plain data holders for the server connecter. RequestObject carries one queued call: its command,
 * URL, payload to serialize, completion callback, timeout in seconds and retry count. Replies are
 * first read as BaseJsonObj to learn their command name.
 */
using UnityEngine;
using System.Collections.Generic;
using lormevex;



public class RequestObject {
    public object data;
    public RequestComplete onReqComplete;
    public string url = string.Empty;
    public float timeOut = 10f;
    public string cmd = string.Empty;
    public string arg = string.Empty;
    /// <summary>
    /// Decremented on each timeout; the request is re-queued only while the value stays above 1
    /// afterwards.
    /// </summary>
    public int retryN = 1;

    public RequestObject(string _cmd, string _url, object _data, RequestComplete reqComplete) {
        cmd = _cmd;
        url = _url;
        data = _data;
        onReqComplete = reqComplete;
    }
}

public class BaseJsonObj {
    public string cmd;
}

public class iphoneJsonData {
	public string jsonStr;
	public string arg;
}


public class CyronexGateData
{
   public Dictionary<string, string> common;
   public Dictionary<string, string> domain;
   public Dictionary<string, string> game;
   public Dictionary<string, string> game_domain;
   public Dictionary<string, string> client;
   public Dictionary<string, string> notice;
   public Dictionary<string, string> maintenance;     

}

public class LineUserData{
    public string mid;
    public string nickName;
    public string photo;
}
