using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Achievements and the leaderboard on Play Games. The platform is activated the first time either
/// is used.
/// </summary>
public static class PlayServices
{
    private const string LEADERBOARD_ID = "LEADERBOARD_ID_RECORD";

    static PlayServices()
    {
        PlayGamesPlatform.Activate();
    }

    public static void UnlockAnchievment(string id)
    {
        Social.ReportProgress(id, 100.0f, (bool success) => { });
    }

    public static void PostScore(long score)
    {
        Social.ReportScore(score, LEADERBOARD_ID, (bool success) => { });
    }
}
