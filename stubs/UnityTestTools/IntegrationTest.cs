// Stand-in for Unity Test Tools' IntegrationTest: the attributes that name a test's scene and
// timeout, and Pass, Fail and Assert, which record the running test's result for the host.
using System;

public static class IntegrationTest
{
    public enum Outcome
    {
        Running,
        Passed,
        Failed
    }

    public static Outcome Result { get; private set; }
    public static string Message { get; private set; }

    /// <summary>
    /// Called by the host before each test: the first Pass or Fail after it decides the result.
    /// </summary>
    public static void Begin()
    {
        Result = Outcome.Running;
        Message = null;
    }

    public static void Pass()
    {
        End(Outcome.Passed, null);
    }

    public static void Fail()
    {
        End(Outcome.Failed, null);
    }

    public static void Fail(string reason)
    {
        End(Outcome.Failed, reason);
    }

    public static void Assert(bool condition)
    {
        Assert(condition, null);
    }

    public static void Assert(bool condition, string message)
    {
        if (!condition)
        {
            UnityEngine.Debug.LogError("Assertion failed: " + message);
            Fail(message);
        }
    }

    private static void End(Outcome outcome, string message)
    {
        if (Result != Outcome.Running)
        {
            return;
        }
        Result = outcome;
        Message = message;
    }

    /// <summary>
    /// The scene a test class runs in; several classes may share one scene name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DynamicTestAttribute : Attribute
    {
        public string SceneName { get; private set; }

        public DynamicTestAttribute(string sceneName)
        {
            SceneName = sceneName;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TimeoutAttribute : Attribute
    {
        public float Timeout { get; private set; }

        public TimeoutAttribute(float seconds)
        {
            Timeout = seconds;
        }
    }
}
