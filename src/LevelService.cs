/// <summary>
/// Keeps shared static level state (loading and score-upload flags, star counts, completed level,
/// URL prefix); instances hold nothing of their own.
/// </summary>
public class LevelService
{
    private static string baseUrl = "level/";
    public static bool NewStarsAcquired = false;
    public LevelService()
    {

    }

    public static bool Loading { get; set; }

    public static bool IsUploadingLevelScore { get; set; }

    /// <summary>
    /// Only code inside this class can assign this.
    /// </summary>
    public static int OldStars { get; private set; }

    public static int CompletedLevel { get; private set; }

    public static void GetServerContent()
    {
    }
}
