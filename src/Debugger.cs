/*
 * The game's log. Log and LogWarning print only while useLog is on; LogError always prints.
 * A message with arguments is formatted with string.Format; one without is printed as given, so
 * text holding braces (JSON) is safe. isShowStack adds the caller's stack trace.
 */
using System.Diagnostics;

public static class Debugger
{
    public static bool useLog = true;
    public static bool isShowStack = false;

    public static void Log(object message)
    {
        if (useLog)
            UnityEngine.Debug.Log(AddStack(message == null ? "null" : message.ToString()));
    }

    public static void Log(string format, params object[] args)
    {
        if (useLog)
            UnityEngine.Debug.Log(AddStack(Format(format, args)));
    }

    public static void LogWarning(string format, params object[] args)
    {
        if (useLog)
            UnityEngine.Debug.LogWarning(AddStack(Format(format, args)));
    }

    public static void LogError(string format, params object[] args)
    {
        UnityEngine.Debug.LogError(AddStack(Format(format, args)));
    }

    static string Format(string format, object[] args)
    {
        if (args == null || args.Length == 0)
            return format;
        return string.Format(format, args);
    }

    static string AddStack(string text)
    {
        if (!isShowStack)
            return text;
        return text + "\n" + new StackTrace(2, true);
    }
}
