// Stand-in for UnityEngine.Debug, Handheld and AndroidJavaClass/AndroidJavaObject: log lines on standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Console.Out.WriteLine(Text(message));
        public static void LogWarning(object message) => Console.Out.WriteLine("WARNING: " + Text(message));
        public static void LogError(object message) => Console.Out.WriteLine("ERROR: " + Text(message));
        public static void LogException(Exception exception) => Console.Out.WriteLine("ERROR: " + exception);
        // Lines are drawn only in the scene view; nothing to do here.
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("Handheld.Vibrate");
    }

    // There is no Java VM here: every call writes one log line and returns a default value
    // (a Java object handle for AndroidJavaObject results, so chained calls keep logging).
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;

        internal AndroidJavaObject(string className, bool log)
        {
            this.className = className;
            if (log) Debug.Log("AndroidJava: new " + className);
        }

        T Result<T>(string what, object[] args)
        {
            Debug.Log("AndroidJava: " + className + "." + what + "(" + string.Join(", ", args) + ")");
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + what, false) : default;
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) => Result<ReturnType>(methodName, args);
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => Result<ReturnType>(methodName, args);
        public void CallStatic(string methodName, params object[] args) => Result<object>(methodName, args);
        public FieldType GetStatic<FieldType>(string fieldName) => Result<FieldType>(fieldName, new object[0]);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
