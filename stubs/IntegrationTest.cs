// Stand-in for Unity Test Tools' IntegrationTest: a test component reports Pass or Fail, and the
// first report counts until the runner resets it for the next test.
using System;

public static class IntegrationTest
{
    public static bool? Passed { get; private set; }
    public static string FailReason { get; private set; }

    public static void Reset()
    {
        Passed = null;
        FailReason = null;
    }

    public static void Pass()
    {
        if (Passed == null) Passed = true;
    }

    public static void Fail(string reason)
    {
        if (Passed != null) return;
        Passed = false;
        FailReason = reason;
    }

    public static void Assert(bool condition, string message)
    {
        if (!condition) Fail(message);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DynamicTestAttribute : Attribute
    {
        public DynamicTestAttribute(string sceneName) { SceneName = sceneName; }
        public string SceneName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TimeoutAttribute : Attribute
    {
        public TimeoutAttribute(float seconds) { Seconds = seconds; }
        public float Seconds { get; private set; }
    }
}
