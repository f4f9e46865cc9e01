using UnityEngine;

/// <summary>
/// The saved coin total, best score and ads flag.
/// </summary>
public static class PlayerPrefs_Saves
{
    const string ConsumablesKey = "Consumables";
    const string BestScoreKey = "BestScore";
    const string CanShowAdsKey = "CanShowAds";

    public static int LoadConsumables()
    {
        return PlayerPrefs.GetInt(ConsumablesKey, 0);
    }

    /// <summary>
    /// Adds amount to the saved total; a negative amount spends.
    /// </summary>
    public static void SaveConsumables(int amount)
    {
        PlayerPrefs.SetInt(ConsumablesKey, LoadConsumables() + amount);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Saves score only when it beats the saved best; returns true only then.
    /// </summary>
    public static bool SaveBestScore(int score)
    {
        if (score <= LoadBestScore())
            return false;

        PlayerPrefs.SetInt(BestScoreKey, score);
        PlayerPrefs.Save();
        return true;
    }

    public static int LoadBestScore()
    {
        return PlayerPrefs.GetInt(BestScoreKey, 0);
    }

    /// <summary>
    /// Ads are on (1) unless the key holds 0; nothing in the game saves it.
    /// </summary>
    public static bool LoadCanShowAds()
    {
        return PlayerPrefs.GetInt(CanShowAdsKey, 1) == 1;
    }
}
