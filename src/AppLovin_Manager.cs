using UnityEngine;

/// <summary>
/// AppLovin interstitials: one is loaded at start and again after each show.
/// </summary>
public class AppLovin_Manager : MonoBehaviour
{
    AppLovin.Interstitial interstitial = new AppLovin.Interstitial();

    void Start()
    {
        interstitial.Load();
    }

    public bool HasInterstitial()
    {
        return interstitial.IsReady;
    }

    public void Show_Interstitial()
    {
        interstitial.Show();
        interstitial.Load();
    }
}
