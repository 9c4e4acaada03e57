/*
 * Short log calls from the merge screen; they go through Debugger.
 */
public static class GameDebug
{
    public static void Log(string message)
    {
        Debugger.Log(message);
    }
}
