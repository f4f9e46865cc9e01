using UnityEngine;

/// <summary>
/// AdMob interstitials, loaded when Ui_Manager asks (every lost round).
/// </summary>
public class Admob_Manager : MonoBehaviour
{
    AdMob.Interstitial interstitial = new AdMob.Interstitial();

    public void Load_Interstitial()
    {
        interstitial.Load();
    }

    public bool HasInterstitial()
    {
        return interstitial.IsReady;
    }

    public void ShowInterstitial()
    {
        interstitial.Show();
    }
}
