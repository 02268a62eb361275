// Stand-in for the Unity engine, written for this project; not the engine.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Writes log lines to standard error with a level prefix; errors and exceptions are also kept
    /// in StandIn.Errors. The drawing calls do nothing.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Write("Log", message);
        }

        public static void LogError(object message)
        {
            StandIn.RecordError(Write("Error", message));
        }

        public static void LogException(Exception exception)
        {
            Write("Exception", exception);
            StandIn.RecordError(exception == null ? "Null" : exception.GetType().Name + ": " + exception.Message);
        }

        private static string Write(string level, object message)
        {
            string text = ReferenceEquals(message, null) ? "Null" : message.ToString();
            Console.Error.WriteLine("[" + level + "] " + text);
            return text;
        }
    }
}
