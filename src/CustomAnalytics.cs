/*
 * Forwards the game's analytics calls unchanged to GameAnalytics. A named design event goes out as
 * a design event. Level start, fail and complete go out as progression events of two parts, or
 * three parts for the start overload that takes a mode.
 */
using GameAnalyticsSDK;

/// <summary>
/// The game's analytics calls, handed on to GameAnalytics design and progression events.
/// </summary>
public class CustomAnalytics
{
    public static void logDesignEvent(string eventName)
    {
        GameAnalytics.NewDesignEvent(eventName);
    }

    public static void logLevelStarted(string levelName, string levelNumber)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, levelName, levelNumber);
    }

    /// <summary>
    /// The mode becomes the first progression part, which moves the level name and number to the
    /// second and third parts.
    /// </summary>
    public static void logLevelStarted(string mode, string levelName, string levelNumber)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, mode, levelName, levelNumber);
    }

    public static void logLevelFailed(string levelName, string levelNumber)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, levelName, levelNumber);
    }

    public static void logLevelCompleted(string levelName, string levelNumber)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, levelName, levelNumber);
    }
}
