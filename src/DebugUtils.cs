/// <summary>Debug helpers that the debug panel sets up when it wakes.</summary>
public static class DebugUtils
{
    /// <summary>Turns the log back on (NoDebugLog turns it off in release scenes) while the debug panel is there.</summary>
    public static void Init()
    {
        UnityEngine.Debug.logger.logEnabled = true;
    }
}
