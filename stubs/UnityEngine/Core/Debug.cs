// Stand-in for UnityEngine.Debug: prints to the host's output and counts errors and exceptions so a run can
// fail on them.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.Output.WriteLine("[Log] " + message);
        }

        public static void LogWarning(object message)
        {
            EngineHost.Output.WriteLine("[Warning] " + message);
        }

        public static void LogError(object message)
        {
            EngineHost.ErrorCount++;
            EngineHost.Output.WriteLine("[Error] " + message);
        }

        public static void LogException(Exception exception)
        {
            // Unity keeps no counts. Here an exception also adds to ErrorCount.
            EngineHost.ExceptionCount++;
            EngineHost.ErrorCount++;
            EngineHost.Output.WriteLine("[Exception] " + exception);
        }
    }
}
