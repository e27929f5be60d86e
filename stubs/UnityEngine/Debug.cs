// Stand-in for UnityEngine.Debug: prints the log to standard output and hands each message to
// Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(LogType.Log, Convert.ToString(message), string.Empty);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, Convert.ToString(message), string.Empty);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty);
        }

        static void Write(LogType type, string message, string stackTrace)
        {
            Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
            if (type == LogType.Exception)
                Console.WriteLine(stackTrace);
            // For Log and LogError the listener gets an empty stack trace here, while Unity by
            // default passes the script stack trace.
            Application.OnLog(message, stackTrace, type);
        }
    }
}
