using UnityEngine;

/// <summary>
/// Settings kept in PlayerPrefs as 1 or 0; before any save the tutorial, sound, music and the rate
/// pop-up are all on.
/// </summary>
public static class PlayerPrefs_Settings
{
    const string StartTutorialKey = "StartTutorial";
    const string SoundKey = "Sound";
    const string MusicKey = "Music";
    const string ShowRatePopUpKey = "ShowRatePopUp";

    public static bool LoadStartTutorial()
    {
        return PlayerPrefs.GetInt(StartTutorialKey, 1) == 1;
    }

    public static void SaveStartTutorial(bool value)
    {
        SaveBool(StartTutorialKey, value);
    }

    public static bool LoadSoundSetUp()
    {
        return PlayerPrefs.GetInt(SoundKey, 1) == 1;
    }

    public static void SaveSoundSetUp(bool value)
    {
        SaveBool(SoundKey, value);
    }

    public static bool LoadMusicSetUp()
    {
        return PlayerPrefs.GetInt(MusicKey, 1) == 1;
    }

    public static void SaveMusicSetUp(bool value)
    {
        SaveBool(MusicKey, value);
    }

    public static bool LoadShowRatePopUp()
    {
        return PlayerPrefs.GetInt(ShowRatePopUpKey, 1) == 1;
    }

    public static void SaveCanShowRatePopUp(bool value)
    {
        SaveBool(ShowRatePopUpKey, value);
    }

    static void SaveBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        PlayerPrefs.Save();
    }
}
