// Stand-in for UnityEngine.Debug: log lines to stdout, handed on to the Application log callback.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        [ThreadStatic] static bool inHandler;

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context object is ignored here; in Unity it links the message to that object in the
        /// editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }

        public static void LogException(Exception exception)
        {
            Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", exception.ToString());
        }

        public static void LogException(Exception exception, Object context) { LogException(exception); }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Emit(type, text, "", text);
        }

        static void Emit(LogType type, string condition, string stackTrace, string printed)
        {
            Console.WriteLine(type == LogType.Log ? printed : type + ": " + printed);
            Application.LogCallback handler = Application.logHandler;
            if (handler == null || inHandler) return;
            inHandler = true;
            try { handler(condition, stackTrace, type); }
            catch (Exception e) { Console.WriteLine("Exception in log callback: " + e); }
            finally { inHandler = false; }
        }
    }
}
