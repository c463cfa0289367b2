/*
 * Queues server calls and runs them one at a time. Each request overload wraps its arguments in a
 * RequestObject and appends it to requestList, and nextRequest starts the _request coroutine for
 * the queue head only while the state is READY. _request posts a sequence number, a salted hash of
 * the JSON payload, the command and the payload, which is DES-encrypted when isEncryptPacket is
 * set. It polls until done, error or timeout, then checks and decodes the reply and passes the
 * typed object to the callback. Failures go through ServerError to onServerReqError.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using  com.ootii.Messages;
using  JsonFx.Json;
using PlayerPrefs = CodeStage.AntiCheat.Storage.ObscuredPrefs;


public class GoogleOrder{
	public string orderId;
	public string notificationId;
}
public class GoogleOrderList{
	public GoogleOrder[] orders;
}

public class LormevexServerConnecter : MonoBehaviour {

	//---------------------------------------------------------
	#region SingleTone
	//---------------------------------------------------------
	static LormevexServerConnecter _instance = null;
	/// <summary>
	/// Returns the instance set by the latest Awake; before any Awake it logs an error and returns
	/// null.
	/// </summary>
	public static LormevexServerConnecter instance
	{
		get { 
            if (_instance == null)
			{
				Debug.LogError("LormevexServerConnecter is null");
			}

			return _instance;
		}
	}
	#endregion
	//---------------------------------------------------------
	#region private
	//---------------------------------------------------------
	private bool isEncryptPacket = true;
	/// <summary>
	/// When set, a reply must be "hash|body"; the body is decrypted if isEncryptPacket is set and
	/// then compared against the client-salted hash.
	/// </summary>
	public bool isCheckHash = true;
	
	private enum CONNECTER_STATE
	{
		READY=0,
		BUSY=1,
	}
	public delegate void ServerRequestError(string cmd, int action, string message);
	
	/// <summary>
	/// READY lets nextRequest start the next queued call; _request sets BUSY before its first yield
	/// and resets it to READY when it finishes.
	/// </summary>
	private CONNECTER_STATE state;
    public ServerRequestError onServerReqError;
	
	public float severTimeOutDelay = 10f;
	/// <summary>
	/// Sent as the seq field, incremented after each successful reply and reset to 1 by seqInit
	/// after a successful ToS_AUTH call.
	/// </summary>
	private int seqIndex;
	private List<RequestObject> requestList;
	private float checkTime;
	/// <summary>
	/// Counts log files written; at 0 the log folder is cleared before writing.
	/// </summary>
	private int logCount;
	//---------------------------------------------------------
	#endregion
	//---------------------------------------------------------


	//---------------------------------------------------------
	//---------------------------------------------------------
	public void seqInit()
	{
		seqIndex=1;
	}
	//---------------------------------------------------------
	//---------------------------------------------------------
	void Awake()
	{
		if(requestList==null){
			requestList =  new List<RequestObject>();
		}
		_instance = this;
	}

	#region ------ request with RequestObject ------

	/// <summary>
	/// Sends the request command to server 
	/// </summary>
	/// <param name="_cmd">command</param>
	/// <param name="serverURL">server U.R.L.</param>
	/// <param name="data">client request Data</param>
	/// <param name="reqComplete">Call back : success complete request</param>
	/// <param name="timeout">Timeout</param>
	/// <returns>The request.</returns>
	/// 
	public void request(string _cmd, string serverURL, System.Object data, RequestComplete reqComplete, int retry) {
		// These overloads fill in severTimeOutDelay, a retry count of 1 and empty args where those
		// are omitted.
		request(_cmd, serverURL, data, reqComplete, severTimeOutDelay, retry, string.Empty);
	}
	
	public void request(string _cmd, string serverURL, System.Object data, RequestComplete reqComplete, float timeout, int retry) {
		request(_cmd, serverURL, data, reqComplete, timeout, retry, string.Empty);
	}
	
	public void request(string _cmd, string serverURL, System.Object data, RequestComplete reqComplete, string args, int retry) {
		request(_cmd, serverURL, data, reqComplete, severTimeOutDelay, retry, args);
	}
	
	public void request(string _cmd, string serverURL, System.Object data, RequestComplete reqComplete) {
		request(_cmd, serverURL, data, reqComplete, severTimeOutDelay, 1, string.Empty);
	}
	
	public void request(string _cmd, string serverURL, System.Object data, RequestComplete reqComplete, float timeout) {
		request(_cmd, serverURL, data, reqComplete, timeout, 1, string.Empty);
	}
	
	public void request(string _cmd, string serverURL, System.Object data, RequestComplete reqComplete, string args) {
		request(_cmd, serverURL, data, reqComplete, severTimeOutDelay, 1, args);
	}

	public void request(string _cmd, string serverURL, System.Object data, RequestComplete reqComplete, float timeout, int retryN, string args) {
		RequestObject r = new RequestObject(_cmd, serverURL, data, reqComplete);
		r.timeOut = timeout;
		r.retryN = retryN;
		
		if(args != null && args != string.Empty) {
			r.arg = args;
		}
		
		checkTime = Time.time;
		requestList.Add(r);
		// Starts right away only if nothing is running; otherwise the request waits until a
		// finishing _request calls nextRequest.
		nextRequest();
	}
	#endregion
	
	#region ------ private function ------
	private void nextRequest() {
		if(state == CONNECTER_STATE.READY){			
			if(requestList.Count>0) {
				RequestObject r = (RequestObject)requestList[0];
				requestList.RemoveAt(0);
				StartCoroutine(_request(r));
			}
		}
	}
	
	/// <summary>
	/// Encrypts the UTF-8 bytes with DES in CBC mode with zero padding, using the request key and
	/// IV, and returns Base64; elzhemString reverses this with the response key and IV.
	/// </summary>
	public static string dlszhemString(string _value)
	{  
		
		String skeyStr = "REQKEY00";
		String sivStr = "REQIV000";
		
		byte[] key = System.Text.Encoding.UTF8.GetBytes(skeyStr);    
		byte[] skey = key;    
		
		byte[] ivec = System.Text.Encoding.UTF8.GetBytes(sivStr);      
		
		
		byte[] arrInput = Encoding.UTF8.GetBytes(_value);    
		DES DESalg = new DESCryptoServiceProvider();  
		DESalg.Key = skey;    
		DESalg.IV = ivec;    
		DESalg.Padding = PaddingMode.Zeros;     
		DESalg.Mode = CipherMode.CBC;      
		ICryptoTransform encryptor = DESalg.CreateEncryptor();    
		
		
		byte[] resultByte = encryptor.TransformFinalBlock(arrInput,0,arrInput.Length);
		
		
		string strConvert;    
		strConvert = Convert.ToBase64String(resultByte);    
		
		return strConvert;  
	}  
	
	public static string elzhemString(string _value)
	{  
		String skeyStr = "RESKEY00";
		String sivStr = "RESIV000";
		
		byte[] key = System.Text.Encoding.UTF8.GetBytes(skeyStr);    
		byte[] skey = key;    
		
		byte[] ivec = System.Text.Encoding.UTF8.GetBytes(sivStr);      
		
		// Throws FormatException on a body that is not Base64; inside _request the catch then
		// reports message 1070022.
		byte[] arrInput = Convert.FromBase64String(_value);  
		DES DESalg = new DESCryptoServiceProvider();  
		DESalg.Key = skey;    
		DESalg.IV = ivec;    
		DESalg.Padding = PaddingMode.Zeros;     
		DESalg.Mode = CipherMode.CBC;   
		ICryptoTransform decryptor = DESalg.CreateDecryptor();   
		
		byte[] resultByte = decryptor.TransformFinalBlock(arrInput, 0, arrInput.Length); 
		string result = Encoding.UTF8.GetString(resultByte);  
		
		return result;  
	}
	
	private IEnumerator _request(RequestObject reqObj) {
		
		if(state == CONNECTER_STATE.BUSY) {
			yield break;
		}

		// Reports action 3 and exits before the state changes; nothing here calls nextRequest, so
		// other queued requests start on the next request call.
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			string message = TextDatas.GetText(1070023);
			ServerError(reqObj.cmd,3, message);
			
			yield break;
		}
		
		WWWForm form = new WWWForm();

		form.AddField( "seq", seqIndex.ToString());
		string jsonStr = JsonWriter.Serialize(reqObj.data);
		
		WriteLogToLocalMemory("SND", reqObj.cmd, jsonStr);
		
		// The hash covers the plain JSON, not the encrypted data field.
		form.AddField( "hash", getditmxmfldToS(jsonStr) );
		
		form.AddField( "cmd", reqObj.cmd);
		
		if(isEncryptPacket){
			string encrytJsonStr = dlszhemString(jsonStr);
			form.AddField( "data", encrytJsonStr);
		}
		else {
			form.AddField( "data", jsonStr);
		}
		
		Debug.Log("SEND > cmd : "+reqObj.cmd);
		
		float temTimer = 0;
		WWW www = new WWW(reqObj.url, form);
		Debug.Log("url : " + reqObj.url);

		// Everything before the first yield runs synchronously inside StartCoroutine, so no second
		// _request can start before this line.
		state = CONNECTER_STATE.BUSY;

		float startTime = Time.time;
		// Polls every 0.3 s, so a timeout is noticed up to about 0.3 s late.
		while( !www.isDone && www.error == null && temTimer < reqObj.timeOut ) {
			yield return new WaitForSeconds(0.3f);
			temTimer = Time.time - startTime;
		}

		if(temTimer >= reqObj.timeOut ) 
		{
			Debug.Log("TIMEOUT");
			www.Dispose();
			// The count includes this attempt. For example, retryN 3 becomes 2 and is re-queued at
			// the front, then becomes 1 on the next timeout and is reported. With retryN 1, the
			// first timeout fails.
			reqObj.retryN--;
			if(reqObj.retryN > 1) 
			{
				Debug.Log("TIMEOUT_Retry");
				requestList.Insert(0,reqObj);
			}
			else
			{
				Debug.Log("requestTimeOut_ERR");
				string message = TextDatas.GetText(1070023);
				ServerError(reqObj.cmd,3, message);
			}
		}
		else if(www.error != null)
		{	
			Debug.Log(www.url + "  " + www.error);
			string message = TextDatas.GetText(1070022);
			ServerError(reqObj.cmd, 3, message);
			Debug.Log(www.error);
		}
		else if(www.isDone)
		{
			try {
			checkTime = Time.time-checkTime;
			
			string hashStr = string.Empty;
			string jStr;
			if(isCheckHash) {
				int splitIndex = www.text.IndexOf('|');
				if(splitIndex == -1) {
					Debug.LogError("ERROR FULL TEXT> "+www.text);
					
					WriteLogToLocalMemory("ERR", reqObj.cmd, www.text);
					ServerError("HASH",3, www.text);
					// The yield break skips the shared reset at the end, so the state and queue
					// are handled here.
					state = CONNECTER_STATE.READY;
					nextRequest();
					yield break;
				}
				
				
				hashStr = www.text.Substring(0,splitIndex);
				jStr = www.text.Substring(splitIndex+1);
				
				if(isEncryptPacket) {
					jStr = elzhemString(jStr);
				}
				
				Debug.Log("HASH : "+hashStr);
				
				WriteLogToLocalMemory("RCV", reqObj.cmd, jStr);
			}
			else {
				jStr = www.text;
			}
			
			BaseJsonObj jObj = JsonReader.Deserialize<BaseJsonObj>(jStr);
			Debug.Log("RECEIVE > "+jObj.cmd);
			
			// A reply with no cmd, or with a hash part containing ERROR, is read as ToC_ERROR, and
			// its own cmd, action and message are reported.
			if( jObj.cmd == null || hashStr.Contains("ERROR") ){
				ToC_ERROR err;
				err = JsonReader.Deserialize<ToC_ERROR>(jStr);
				Debug.Log(hashStr + " " + jStr);
				ServerError(err.cmd, err.action, err.message);
			}
			else if(isCheckHash && getditmxmfldToC(jStr) != hashStr) {
				string message = TextDatas.GetText(1070034)+" hash";
				ServerError(reqObj.cmd,3, message);
				Debug.LogError("hash");
			}
			else {
				// Failed and timed-out calls leave seqIndex unchanged, so a retry resends the same
				// sequence number.
				seqIndex++;
				if(reqObj.data is ToS_AUTH) {
					this.seqInit();
					
				}
				
				// If no type of that name resolves, tp is null and the code below throws, which
				// the catch reports as 1070022.
				Type tp = Type.GetType(jObj.cmd);
				System.Object bData = JsonReader.Deserialize(jStr, tp);
				
				if(tp.IsSubclassOf(Type.GetType("ToC_BASE")))
				{
					ToC_BASE b = (ToC_BASE) bData;
				}
				if(reqObj.onReqComplete != null) {
					// The callback receives the request's command, not the reply's, together with
					// the typed reply.
					reqObj.onReqComplete(reqObj.cmd, bData);
				}
			}
			} catch(Exception e) {
				Debug.LogError(e.Message);
				string message = TextDatas.GetText(1070022);
				ServerError(reqObj.cmd, 3, message);
			}
		}
		
		// Each path that reaches here, including retries and errors, frees the connecter and
		// starts the next queued request.
		state = CONNECTER_STATE.READY;
		nextRequest();
	}

    // [ log_NUMOFCOUNT_CMD_TYPE(REQ/RES/ERR) ]

    public void WriteLogToLocalMemory(string type_p, string cmd_p, string logText_p) {
		if(cmd_p == null)
			cmd_p = "NULL";
		
		// Writes logs only when the target server is ALPHA or BETA.
		if(LormevexServer.instance._targetServer == LormevexServer.SERVER.ALPHA || LormevexServer.instance._targetServer == LormevexServer.SERVER.BETA)	{
			string path = Application.temporaryCachePath+"/log/";			
			
			if(Directory.Exists(path)){
				if(logCount==0) {
					
				DirectoryInfo info = new DirectoryInfo(path);
				FileInfo[] fileInfoList = info.GetFiles();
				for(int i=0; i<fileInfoList.Length; i++)
				{
					fileInfoList[i].Delete();
				}
				}
			}
			else {
				Directory.CreateDirectory(path);
			}
			// For example, the first send of command X is written to log_0_SND_X.txt.
			path = path + "log_"+logCount+"_"+type_p+"_"+cmd_p+".txt";
			FileInfo fi = new FileInfo(path);
			File.WriteAllText(fi.FullName, logText_p);
			
			logCount++;
		}
	}
	
	private void ServerError(string cmd, int errCode, P_Popup popup) {
		int errLv = 0;
		if(lormevex.ErrorMsgString.msgDic.ContainsKey(errCode)) {
			errLv = lormevex.ErrorMsgString.msgDic[errCode].errlevel;
		}
	}
	
	/// <summary>
	/// Looks up the code's text in ErrorMsgString.msgDic, using an empty string if the code is
	/// absent, and reports it with action 0.
	/// </summary>
	private void ServerError(string cmd, int errCode) {
		string msg = string.Empty;
		if(lormevex.ErrorMsgString.msgDic.ContainsKey(errCode)) {
			msg = lormevex.ErrorMsgString.msgDic[errCode].msg;
		}
		ServerError(cmd, 0, msg);
		
	}
	
	/// <summary>
	/// Servers the error.
	/// </summary>
	/// <param name="cmd">cmd prt</param>
	/// <param name="action">Action.</param>
	/// <param name="message">Message.</param>
	private void ServerError(string cmd, int action, string message) {
		//Error Log
		Debug.Log("ERROR MSg : "+message);
		
		WriteLogToLocalMemory("ERR", cmd, message);
		
		if(onServerReqError != null) {
			onServerReqError(cmd,action, message);
		}
	}
	

	
	/// <summary>
	/// Parses "a=1&amp;b=2" into {a:1, b:2}. An empty string gives null, a repeated key makes
	/// Dictionary.Add throw, and a part without '=' throws IndexOutOfRangeException.
	/// </summary>
	Dictionary<string, string> dataParser(string dataStr) {
		
		if(dataStr == string.Empty) 
		{
			return null;
		}
		
		Dictionary<string, string> dataDic = new Dictionary<string, string>();
		string[] dataArr = dataStr.Split('&');
		
		foreach(string inputStr in dataArr) {
			string[] keyVal = inputStr.Split('=');
			dataDic.Add(keyVal[0], keyVal[1]);
		}
		
		return dataDic;
	}
	
	string getditmxmfldToC(string str) {
		return getditmxmfld(str, "HASH_SALT_TO_CLIENT");
	}

	string getditmxmfldToS(string str) {
		return getditmxmfld(str, "HASH_SALT_TO_SERVER");
	}
	
	/// <summary>
	/// Prefixes the salt and passes the result to SecurityData.SHAstring; the two wrappers above
	/// select the request or response salt.
	/// </summary>
	string getditmxmfld(string str, string pwd) {
		return SecurityData.SHAstring(pwd+str);
	}
	#endregion

}
