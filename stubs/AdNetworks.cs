// Stand-ins for the ad networks' plugins (Chartboost, Unity Ads, AppLovin, AdMob): an ad is ready
// once loaded, unless the network's static NoFill is set, in which case a load leaves nothing
// ready. Showing a ready ad prints that it played, uses it up and raises Completed at once (the ad
// was watched to the end); showing with nothing ready does nothing.
using System;

namespace Chartboost
{
    public class RewardedVideo
    {
        public static bool NoFill;

        public event Action Completed;

        public bool IsReady { get; private set; }

        public void Load()
        {
            IsReady = !NoFill;
        }

        public void Show()
        {
            if (!IsReady)
                return;
            IsReady = false;
            Console.WriteLine("Chartboost: rewarded video played");
            if (Completed != null)
                Completed();
        }
    }
}

namespace UnityAds
{
    public class RewardedVideo
    {
        public static bool NoFill;

        public event Action Completed;

        public bool IsReady { get; private set; }

        public void Load()
        {
            IsReady = !NoFill;
        }

        public void Show()
        {
            if (!IsReady)
                return;
            IsReady = false;
            Console.WriteLine("Unity Ads: rewarded video played");
            if (Completed != null)
                Completed();
        }
    }
}

namespace AppLovin
{
    public class Interstitial
    {
        public static bool NoFill;

        public event Action Completed;

        public bool IsReady { get; private set; }

        public void Load()
        {
            IsReady = !NoFill;
        }

        public void Show()
        {
            if (!IsReady)
                return;
            IsReady = false;
            Console.WriteLine("AppLovin: interstitial played");
            if (Completed != null)
                Completed();
        }
    }
}

namespace AdMob
{
    public class Interstitial
    {
        public static bool NoFill;

        public event Action Completed;

        public bool IsReady { get; private set; }

        public void Load()
        {
            IsReady = !NoFill;
        }

        public void Show()
        {
            if (!IsReady)
                return;
            IsReady = false;
            Console.WriteLine("AdMob: interstitial played");
            if (Completed != null)
                Completed();
        }
    }
}
