using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Google Play Games: signs in at start, reports the best score and opens the achievements and
/// leaderboards screens.
/// </summary>
public class ALManager : MonoBehaviour
{
    [Header("Google Play Games")]
    public string leaderboardId = "leaderboard_best_score";

    void Start()
    {
        PlayGamesPlatform.Instance.Authenticate();
    }

    /// <summary>
    /// Reports the saved best score, not the run's score.
    /// </summary>
    public void Synchronize()
    {
        PlayGamesPlatform.Instance.ReportScore(PlayerPrefs_Saves.LoadBestScore(), leaderboardId);
    }

    public void ShowAchievements()
    {
        PlayGamesPlatform.Instance.ShowAchievementsUI();
    }

    public void ShowLeaderboards()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }
}
