/*
 * Routes log text to one sink chosen by mode: an on-screen GUIText, a log file under
 * persistentDataPath, or a TCP socket. Awake stores this component as Instance, hooks Unity's log
 * callback unless mode is CONSOLE, and prepares the sink. HandleLog maps each Unity log type to
 * LOGE, LOGW or LOGI, which differ only by a color string. LOGI writes to the current mode's sink
 * and, on iPhone, also passes the text to NativeConniOS.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net.Sockets;
using System.Net;
using System.Text;

public class ELog : MonoBehaviour {
	
	public enum MODE {SCREEN, CONSOLE, FILE, NETWOLK, NONE};
	
	public MODE mode = MODE.CONSOLE;
	public GameObject logscreen;
	public string logFileName = "TEST";

	private static FileInfo logfile;
	private static StreamWriter sw;
	
	private GUIText gt;
	private GameObject go;
	public string ServerIPAdress = "203.0.113.28";
	public int ServerPort = 3001;
	private Socket m_Socket;
	private bool m_Connecting = false;
		
	byte[] Sendbyte;
	
	private static ELog _instance = null;

	
	private static readonly object padlock = new object();
	
	private static string logscreentemp = string.Empty;
	
	private static UTF8Encoding Encoding = new UTF8Encoding();
	
	/// <summary>
	/// Returns the ELog whose Awake ran last, or null before any has; the static LOG methods use it
	/// without a null check.
	/// </summary>
	public static ELog Instance {
		get {
			lock (padlock) {
				return _instance;
			}
		}
	}

	public void makeScreen(Transform parent)
	{
		go = (GameObject)Instantiate(logscreen);
		Instance.gt = (GUIText)go.AddComponent (typeof(GUIText));
		go.name = "LOG TEXT";
		go.transform.parent = parent;
		Instance.gt.anchor = TextAnchor.LowerLeft;
	}
	
	public void connectServer() {
		// Skips while a connect is under way or the socket is already connected; a socket that
		// failed to connect is kept and retried, and a SocketException is only logged.
		if (!m_Connecting && (m_Socket == null || !m_Socket.Connected)) {
			m_Connecting = true;
			try {
				if (m_Socket == null) {
					m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
					m_Socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 1000);
					m_Socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 1000);
				}
				
				IPAddress serverAddr = IPAddress.Parse(ServerIPAdress);
				IPEndPoint endPoint = new IPEndPoint(serverAddr, ServerPort);
				m_Socket.Connect(endPoint);
			}
			catch (SocketException ex) {
				Debug.Log("Socket connect error! : " + ex.ToString());
			}
			finally {
				m_Connecting = false;
			}
		}
	}
	
	void HandleLog(string logString, string stackTrace, LogType type)
	{
		switch(type)
		{
		case LogType.Error:
		case LogType.Exception:
			LOGE(logString+"\r\n"+stackTrace);
			break;
		case LogType.Warning:
			LOGW(logString+"\r\n"+stackTrace);
			break;
		default:
			LOGI(logString+"\r\n"+stackTrace, "#ffffff");
			break;			
		}
	}
	
	void Awake() {
		lock (padlock) {
			_instance = this;
		}

		if(mode != MODE.CONSOLE)
			Application.RegisterLogCallback(HandleLog);
		
		switch(mode){
		case MODE.NETWOLK:
			connectServer();
			break;
		case MODE.SCREEN:
			makeScreen(gameObject.transform);
			break;
		case MODE.FILE:
			logfile = new FileInfo(Application.persistentDataPath+"/"+logFileName+".log");
			if(logfile.Exists)			{
				// Only the day of month is compared: a file created on day 3 is renamed with its
				// creation date on day 4, and the next file write starts a new file.
				if(logfile.CreationTime.Day != DateTime.Now.Day)
				{
					logfile.MoveTo(Application.persistentDataPath+"/"+logFileName+"-"+logfile.CreationTime.ToString("yyyy-MM-dd")+".log");
				}
			}
			break;
		}
	}
	
	static void LOGI(object message, string color = "#ffffff")
	{
		string smessage = message.ToString();

		switch(Instance.mode){
		case MODE.SCREEN:
			if(Instance.go==null){
				GameObject canvus = new GameObject();
				canvus.name = "ELog";
				Instance.makeScreen(canvus.transform);
				Debug.Log(Instance.go);
			}
			// Splitting on "</color>" gives one piece more than the number of entries, so at 50
			// entries (51 pieces) the oldest entry is cut off before the new one is added, keeping
			// 50 lines.
			int strcount = System.Text.RegularExpressions.Regex.Split(logscreentemp, "</color>").Length;
			if(strcount > 50){
				logscreentemp = logscreentemp.Substring(logscreentemp.IndexOf("</color>")+"</color>".Length);
			}
			logscreentemp += "<color="+color+">"+DateTime.Now.ToString("[HH:mm.ss] ")+smessage +"\n</color>";
			Instance.gt.text = logscreentemp;
			break;
		case MODE.FILE:
			sw = new StreamWriter(Application.persistentDataPath+"/"+Instance.logFileName+".log", true);
			sw.WriteLine(DateTime.Now.ToString("[HH:mm.ss] ")+smessage);
			sw.Flush();
			sw.Close();
			break;
		case MODE.NETWOLK:
			// The color picks the network prefix: red sends "E", yellow "W", anything else "I",
			// framed by "/:/" and "/;/".
			if(color == "#ff0000"){
				SEND("E/:/"+smessage+"/;/");
			}else if(color == "#ffff00"){
				SEND("W/:/"+smessage+"/;/");
			}else{
				SEND("I/:/"+smessage+"/;/");
			}
			break;
		}
		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			NativeConniOS.iosLog(smessage);
		}
	}
	
	static void LOGW(object message)
	{
		LOGI(message, "#ffff00");
	}
	
	static void LOGE(object message)
	{
		LOGI(message, "#ff0000");
	}

	/// <summary>
	/// Sends UTF-8 bytes only when connected; on a SocketException the socket is closed and set to
	/// null, so the next call builds a new one.
	/// </summary>
	public static void SEND(string str) {
		Instance.connectServer();
		
		try {
			if (Instance.m_Socket.Connected) {
				Instance.Sendbyte = Encoding.GetBytes(str);
				Instance.m_Socket.Send(Instance.Sendbyte, Instance.Sendbyte.Length, 0);
			}
		}
		catch (SocketException ex) {
			Instance.m_Socket.Close();
			Instance.m_Socket = null;
			Debug.Log("Socket send or receive error! : " + ex.ToString());
		}
	}
	
	void OnApplicationQuit()
	{
		switch(mode)
		{
		case MODE.NETWOLK:
			m_Socket.Close();
			m_Socket = null;
			break;
		}
	}
}
