/*
 * Wraps two native functions linked into the iOS player through "__Internal". Each public method
 * calls its function only when running on iPhone, so on other platforms the calls do nothing.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class NativeConniOS
{

    [DllImport("__Internal")]
    private static extern void _iosLog(string logMsg);

    [DllImport("__Internal")]
    private static extern void _iosLogAlert(string logMsg);

    static NativeConniOS()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            
        }
    }

    public static void iosLog(string logMsg)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _iosLog(logMsg);
        }
    }
    
    public static void iosLogAlert(string logMsg)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _iosLogAlert(logMsg);
        }
    }
}
