/// <summary>
/// Timing hooks whose methods have empty bodies, so calls have no effect.
/// </summary>
internal class GeneralDebuger
{

    public static void StartDebugTime(string functionName)
    {
    }

    public static void StopDebugTime(string functionName)
    {
    }
}
