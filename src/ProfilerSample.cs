/// <summary>
/// Profiling hooks whose BeginSample overloads and EndSample have empty bodies, so a call records
/// nothing.
/// </summary>
public class ProfilerSample
{
	public static bool EnableProfilerSample = true;
	public static bool EnableFormatStringOutput = true;

	public static void BeginSample(string name)
	{
	}

	public static void BeginSample(string formatName, params object[] args)
	{
	}

	public static void EndSample()
	{
	}
}
