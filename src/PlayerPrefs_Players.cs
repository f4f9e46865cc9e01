using UnityEngine;

/// <summary>
/// The shop's players, and the saved unlocks and selected player.
/// </summary>
public class PlayerPrefs_Players : MonoBehaviour
{
    [Header("Players")]
    public PlayersSetUp[] Players_SetUp;

    const string UnlockedKey = "Unlocked_";
    const string SelectedPlayerKey = "SelectedPlayer";

    /// <summary>
    /// Every Awake runs before any Start, so Ui_Manager.Start already sees the saved unlocks.
    /// </summary>
    void Awake()
    {
        for (int i = 0; i < Players_SetUp.Length; i++)
        {
            if (PlayerPrefs.GetInt(UnlockedKey + Players_SetUp[i].columnName, 0) == 1)
                Players_SetUp[i].status = "unlocked";
        }
    }

    public static void UnLockPlayer(string columnName)
    {
        PlayerPrefs.SetInt(UnlockedKey + columnName, 1);
        PlayerPrefs.Save();
    }

    public static void SaveSelectedPlayer_Name(string name)
    {
        PlayerPrefs.SetString(SelectedPlayerKey, name);
        PlayerPrefs.Save();
    }

    public static string LoadSelectedPlayer_Name()
    {
        return PlayerPrefs.GetString(SelectedPlayerKey, "");
    }
}
