using UnityEngine;

/// <summary>
/// Unity Ads rewarded videos: one is loaded at start and again after each show; a video watched
/// to the end raises rewardedEvent.
/// </summary>
public class UnityAds_Manager : MonoBehaviour
{
    public delegate void RewardedEvent();
    public static event RewardedEvent rewardedEvent;

    UnityAds.RewardedVideo rewardedVideo = new UnityAds.RewardedVideo();

    void Awake()
    {
        rewardedVideo.Completed += RewardedVideoCompleted;
    }

    void Start()
    {
        rewardedVideo.Load();
    }

    public bool HasRewardedVideo()
    {
        return rewardedVideo.IsReady;
    }

    /// <summary>
    /// The next video is loaded only after the show, so while rewardedEvent runs none is ready.
    /// </summary>
    public void ShowRewardAds()
    {
        rewardedVideo.Show();
        rewardedVideo.Load();
    }

    void RewardedVideoCompleted()
    {
        if (rewardedEvent != null)
            rewardedEvent();
    }
}
