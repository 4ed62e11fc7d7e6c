/*
 * Stand-in for Unity's Debug: log messages go to standard error as one line each, prefixed
 * "[log] ", "[warning] " or "[error] "; the editor drawing calls do nothing.
 */
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write("[log] ", message);
        }

        public static void LogError(object message)
        {
            Write("[error] ", message);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        static void Write(string prefix, object message)
        {
            Console.Error.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
    }
}
