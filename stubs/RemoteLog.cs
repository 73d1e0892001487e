// Stand-in for the remote logging plug-ins (Calladex and Xoz RemoteLog): no log server here, so
// each line goes to the console with its tag.
namespace Calladex
{
    public static class RemoteLog
    {
        public static void Log(string tag, string message) { System.Console.WriteLine("[" + tag + "] " + message); }
        public static void Log(string message) { Log("Log", message); }
        public static void LogError(string message) { Log("Error", message); }
    }
}

namespace Xoz
{
    public static class RemoteLog
    {
        public static void Log(string tag, string message) { Calladex.RemoteLog.Log(tag, message); }
        public static void LogError(string message) { Calladex.RemoteLog.LogError(message); }
    }
}
