// Stand-ins for the ad networks' plugins (Chartboost, Unity Ads, AppLovin, AdMob): an ad is ready
// once loaded, unless the network's static NoFill is set, in which case a load leaves nothing
// ready. Showing a ready ad prints that it played, uses it up and raises Completed at once (the ad
// was watched to the end); showing with nothing ready does nothing.
using System;

namespace AdNetworks
{
    /// <summary>One ad of a network: what the four stand-ins share.</summary>
    public abstract class LoadedAd
    {
        readonly string played;

        protected LoadedAd(string played)
        {
            this.played = played;
        }

        protected abstract bool NoFillNow { get; }

        public event Action Completed;

        public bool IsReady { get; private set; }

        public void Load()
        {
            IsReady = !NoFillNow;
        }

        public void Show()
        {
            if (!IsReady)
                return;
            IsReady = false;
            Console.WriteLine(played);
            if (Completed != null)
                Completed();
        }
    }
}

namespace Chartboost
{
    public class RewardedVideo : AdNetworks.LoadedAd
    {
        public static bool NoFill;

        public RewardedVideo() : base("Chartboost: rewarded video played") { }

        protected override bool NoFillNow { get { return NoFill; } }
    }
}

namespace UnityAds
{
    public class RewardedVideo : AdNetworks.LoadedAd
    {
        public static bool NoFill;

        public RewardedVideo() : base("Unity Ads: rewarded video played") { }

        protected override bool NoFillNow { get { return NoFill; } }
    }
}

namespace AppLovin
{
    public class Interstitial : AdNetworks.LoadedAd
    {
        public static bool NoFill;

        public Interstitial() : base("AppLovin: interstitial played") { }

        protected override bool NoFillNow { get { return NoFill; } }
    }
}

namespace AdMob
{
    public class Interstitial : AdNetworks.LoadedAd
    {
        public static bool NoFill;

        public Interstitial() : base("AdMob: interstitial played") { }

        protected override bool NoFillNow { get { return NoFill; } }
    }
}
