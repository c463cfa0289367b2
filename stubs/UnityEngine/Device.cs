// Stand-in for Unity's SystemInfo and the Android bridge (AndroidJavaObject/AndroidJavaClass, which only log and return defaults).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        // Stable per data folder, so another data folder is another device.
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Engine.DataPath ?? ""))).ToLowerInvariant(); }
        }
        public static string operatingSystem { get { return "Headless"; } }
        public static string deviceModel { get { return "Headless"; } }
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { Debug.Log("AndroidJavaObject " + className + ": no Java here"); }
        public void Call(string methodName, params object[] args) { Debug.Log("AndroidJavaObject." + methodName + ": no Java here"); }
        public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
