// Stand-in for UnityEngine.Debug and the editor attributes: the log goes to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// These gizmo calls draw nothing in this stub, while Unity draws gizmos in the editor's
        /// Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This always returns "PC", while Unity reports the device's actual model.
        /// </summary>
        public static string deviceModel { get { return "PC"; } }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RPC : Attribute { }
}

namespace UnityEngine
{
    public class ScriptableObject : Object { }
}
