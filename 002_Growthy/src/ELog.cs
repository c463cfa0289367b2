/*
 * Routes log messages to one of several sinks, chosen by the mode field: Unity's console, an
 * on-screen GUIText, a log file under persistentDataPath, or a TCP server. Awake stores the
 * component as the static Instance, hooks Unity's log callback for every mode except CONSOLE, and
 * prepares the chosen sink. Each captured message passes from HandleLog through LOGW or LOGE into
 * LOGI, where the color argument carries the level, and LOGI writes it to the sink. The network
 * path goes through SEND and connectServer, which share one socket held on the instance. The
 * static helpers read Instance, so Awake must run before any message arrives.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Net.Sockets;
using System.Net;
using System.IO;

public class ELog : MonoBehaviour {

	/// <summary>
	/// Selects the sink. NONE has no case in LOGI, so in that mode captured messages are dropped.
	/// </summary>
	public enum MODE
	{
		SCREEN,
		CONSOLE,
		FILE,
		NETWOLK,
		NONE
	}
	public GameObject logscreen;

	public MODE mode = MODE.CONSOLE; 
	public string logFileName = "TEST";
	public string ServerIPAdress = "203.0.113.10"; 
	public int ServerPort = 3001;

    private static FileInfo logfile;
    private static StreamWriter sw;

	private GUIText gt;
	private GameObject go;
	private Socket m_Socket;
	private bool m_Connecting = false;
	private byte[] Sendbyte;



	/// <summary>
	/// Set only in Awake and read under padlock by Instance, so it is null until that Awake has
	/// run.
	/// </summary>
	private static ELog _instance = null;
	private static readonly object padlock = new object();

	public static ELog Instance
    {
        get
        {
            lock (padlock)
            {
                return _instance;
            }
        }
    }

	public void makeScreen(Transform parent)
	{
		go = (GameObject)Instantiate( logscreen );
		Instance.gt = (GUIText)go.AddComponent(typeof(GUIText));			
		go.name = "LOG TEXT";
		go.transform.parent = parent;
		Instance.gt.anchor = TextAnchor.LowerLeft;
	}

	public void connectServer()
	{		
		// m_Connecting stays true while the catch below logs through Debug.Log. If that log
		// re-enters here through HandleLog and SEND, the nested call skips the connect instead of
		// recursing.
		if(!m_Connecting && (m_Socket==null||!m_Socket.Connected))
		{
			m_Connecting = true;
			try {
				// The socket is built once with 1000 ms send and receive timeouts. It is reused
				// until SEND closes and clears it after a failure.
				if(m_Socket==null)
				{
					m_Socket = new Socket( AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp );
					m_Socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 1000);
					m_Socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 1000);
				}
				IPAddress ip = IPAddress.Parse(ServerIPAdress);
				IPEndPoint iep = new IPEndPoint(ip, ServerPort);
		
				m_Socket.Connect(iep);	
			
			} catch (SocketException SocketEX) {
				Debug.Log("Socket connect error! : "+SocketEX.ToString());
			} finally {
				m_Connecting = false;
			}
		}

	}

	//Application.RegisterLogCallback 에 등록되어 어플리케이션에서 발생되는 모든 로그에 대해 호출됨.
	private void HandleLog( string logString, string stackTrace, LogType type )
	{
				// The stack trace is appended to every message. Error and Exception go to LOGE
				// (red), Warning goes to LOGW (yellow), and anything else is logged as white.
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
						LOGI(logString+"\r\n"+stackTrace,"#ffffff");
						break;
				}
	}

	void Awake()
	{
		lock (padlock)
		{
			_instance = this;
		}

		if( mode != MODE.CONSOLE )
		{
			Application.RegisterLogCallback( HandleLog );
		}
		switch( mode )	
		{
		case MODE.NETWOLK:
			connectServer();
			break;
		case MODE.SCREEN:
			makeScreen( this.gameObject.transform );
			break;
        case MODE.FILE:
            //progress when it first running.
            logfile = new FileInfo(Application.persistentDataPath + "/" + logFileName + ".log");

            if (logfile.Exists)//if the file is exist
            {
                // Only the day of the month is compared, so a file created on the same day number
                // of another month is kept. Otherwise the file is renamed with its creation date
                // as yyyy-MM-dd, and LOGI then starts a new file.
                if (logfile.CreationTime.Day != System.DateTime.Now.Day)//when a day is updated
                    logfile.MoveTo(Application.persistentDataPath + "/" + logFileName + "-" + logfile.CreationTime.ToString("yyyy-MM-dd") + ".log");
            }
            break;
		}
	}
		

	private static  void LOGI(object message,string color = "#ffffff")
	{
		string logtext = message.ToString();
	
		switch(Instance.mode)
		{
		case MODE.SCREEN:
			if(Instance.go==null)
			{
				GameObject go = new GameObject();
				go.name = "ELog";
				Instance.makeScreen(go.transform);
				Debug.Log(Instance.go);
			
			}

			// Each entry ends with </color>, so the split count is the number of entries plus one.
			// Once it exceeds 50, the text up to the first closing tag, which is the oldest entry,
			// is cut.
			int cnt = Regex.Split(logscreentemp,"</color>").Length;
		
			if( cnt > 50 )
			{
				logscreentemp = Instance.gt.text.Substring(logscreentemp.IndexOf("</color>")+"</color>".Length);
			}
			logscreentemp+="<color="+color+">"+System.DateTime.Now.ToString("[HH:mm.ss] ")+logtext+"\n</color>";

			Instance.gt.text = logscreentemp;
			break;
		case MODE.FILE:
			// The file is opened in append mode and closed again for every message, so nothing
			// stays open between calls.
			sw = new StreamWriter(Application.persistentDataPath +"/"+Instance.logFileName + ".log", true);
			sw.WriteLine(System.DateTime.Now.ToString("[HH:mm.ss] ")+logtext );
			sw.Flush();
			sw.Close();
			break;
		case MODE.NETWOLK:
				if(color == "#ff0000")
				{
					SEND("E/:/"+logtext+"/;/");
				}else if(color == "#ffff00")
				{
					SEND("W/:/"+logtext+"/;/");
				}else
				{
					SEND("I/:/"+logtext+"/;/");
				}
			break;
		}
	}

	private static void LOGW(object message)
	{
		LOGI(message,"#ffff00");
	}

	private static void LOGE(object message)
	{
		LOGI(message,"#ff0000");
	}

	private static string logscreentemp = string.Empty;
	public static void SEND(string str)
	{
		Instance.connectServer();
		try {
			if(Instance.m_Socket.Connected)
			{
				Instance.Sendbyte = Encoding.GetBytes(str);
				Instance.m_Socket.Send(Instance.Sendbyte ,Instance.Sendbyte.Length, SocketFlags.None);
			}
		} catch (SocketException SocketEX) {
			Instance.m_Socket.Close();
			Instance.m_Socket = null;
			Debug.Log("Socket send or receive error! : "+SocketEX.ToString());
		}
	}

	static  System.Text.UTF8Encoding   Encoding =  new System.Text.UTF8Encoding();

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
