// Stand-in for the mobile ads SDK's reward, the argument of the rewarded video's OnAdRewarded.
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// What a watched rewarded video grants.
    /// </summary>
    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }
}
