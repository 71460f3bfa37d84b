// Stand-in for the Unity engine (UnityEngine): Debug, the log. Every entry goes to standard output
// with its kind in brackets ("[Log] ", "[Warning] ", "[Error] ", "[Exception] "), so the host's
// log shows them all in order, and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object s_Lock = new object();

        public static bool isDebugBuild
        {
            get { return StandIn.Engine.IsDebugBuild; }
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            LogException(exception, null);
        }

        /// <summary>
        /// This stub ignores the context argument. In Unity it ties the console entry to that
        /// object, so the Editor can highlight it.
        /// </summary>
        public static void LogException(Exception exception, Object context)
        {
            string text = exception == null ? "Null" : exception.GetType().FullName + ": " + exception.Message;
            Write(LogType.Exception, text, exception?.StackTrace ?? "");
        }

        private static void Write(LogType type, object message)
        {
            Write(type, message == null ? "Null" : message.ToString(), "");
        }

        private static void Write(LogType type, string text, string stackTrace)
        {
            string prefix;
            switch (type)
            {
                case LogType.Warning: prefix = "[Warning] "; break;
                case LogType.Error: prefix = "[Error] "; break;
                case LogType.Exception: prefix = "[Exception] "; break;
                default: prefix = "[Log] "; break;
            }
            lock (s_Lock)
            {
                Console.Out.WriteLine(prefix + text);
                if (stackTrace.Length > 0)
                {
                    Console.Out.WriteLine(stackTrace);
                }
                Console.Out.Flush();
                Application.RaiseLogMessage(text, stackTrace, type);
            }
        }
    }
}
