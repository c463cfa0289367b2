// Stand-in for the Growthy analytics SDK's native layer (the SWIG P/Invoke class Growthy.cs calls). No data
// leaves the machine: each call is written to the log with its arguments.
using System.Runtime.InteropServices;
using UnityEngine;

namespace Growthy
{
	public class GrowthyPluginPINVOKE
	{
		/// <summary>Carries a string in swigCPtr; the handle's wrapper is this object, so the text can be logged.</summary>
		public class SWIGStringMarshal
		{
			public readonly HandleRef swigCPtr;
			readonly string text;

			public SWIGStringMarshal(string str)
			{
				text = str;
				swigCPtr = new HandleRef(this, System.IntPtr.Zero);
			}

			internal static string Text(HandleRef h) { return h.Wrapper is SWIGStringMarshal m ? m.text : null; }
		}

		static void Log(string call, params object[] args)
		{
			for (int i = 0; i < args.Length; i++)
				if (args[i] is HandleRef h) args[i] = "\"" + SWIGStringMarshal.Text(h) + "\"";
			Debug.Log("Growthy." + call + "(" + string.Join(", ", args) + ")");
		}

		/// <summary>
		/// Every entry point here is an ordinary static method with a body, whereas a
		/// SWIG-generated PINVOKE class declares them as static extern methods bound by DllImport
		/// to the native library.
		/// </summary>
		public static void CSharp_Growthy_initialize__SWIG_0(HandleRef appId, HandleRef configKey) { Log("initialize", appId, configKey); }
		public static void CSharp_Growthy_initialize__SWIG_1(HandleRef appId, int phase) { Log("initialize", appId, phase); }
		public static void CSharp_Growthy_setLoginUser(HandleRef userId, int loginType) { Log("setLoginUser", userId, loginType); }
		public static void CSharp_Growthy_start() { Log("start"); }
		public static void CSharp_Growthy_stop() { Log("stop"); }
		public static void CSharp_Growthy_saveLaunchUri(HandleRef launchUrl) { Log("saveLaunchUri", launchUrl); }
		public static void CSharp_Growthy_sendProfile(HandleRef profileJson, bool isUpdate) { Log("sendProfile", profileJson, isUpdate); }
		public static void CSharp_Growthy_trackCustomEvent(HandleRef eventJson, HandleRef eventName) { Log("trackCustomEvent", eventJson, eventName); }
		public static void CSharp_Growthy_flushCustomEvents() { Log("flushCustomEvents"); }
		public static void CSharp_Growthy_trackSequentialEvent(HandleRef seqValue, HandleRef seqName) { Log("trackSequentialEvent", seqValue, seqName); }
		public static void CSharp_Growthy_flushSequentialEvents() { Log("flushSequentialEvents"); }
		public static void CSharp_Growthy_trackPresentSentEvent(HandleRef content, HandleRef mid, HandleRef tags) { Log("trackPresentSentEvent", content, mid, tags); }
		public static void CSharp_Growthy_flushPresentSentEvents() { Log("flushPresentSentEvents"); }
		public static void CSharp_Growthy_trackPresentReceivedEventFromUser(HandleRef content, HandleRef mid, HandleRef tags) { Log("trackPresentReceivedEventFromUser", content, mid, tags); }
		public static void CSharp_Growthy_trackPresentReceivedEventFromAdmin(HandleRef content, HandleRef tags) { Log("trackPresentReceivedEventFromAdmin", content, tags); }
		public static void CSharp_Growthy_flushPresentReceivedEvents() { Log("flushPresentReceivedEvents"); }
		public static void CSharp_Growthy_flushAllEvents() { Log("flushAllEvents"); }
	}
}
