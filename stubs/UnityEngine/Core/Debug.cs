// Stand-in for UnityEngine.Debug: prints to the host's output and counts errors and exceptions so a run can
// fail on them. The drawing helpers draw nothing (there is no renderer).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.Output.WriteLine("[Log] " + message);
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            EngineHost.Output.WriteLine("[Warning] " + message);
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            EngineHost.ErrorCount++;
            EngineHost.Output.WriteLine("[Error] " + message);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            EngineHost.ExceptionCount++;
            EngineHost.ErrorCount++;
            EngineHost.Output.WriteLine("[Exception] " + exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }
}
