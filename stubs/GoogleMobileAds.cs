// Stand-in for the Google Mobile Ads plug-in (ad service, not reachable here): an interstitial
// loads at once, and showing it prints that it showed and leaves it unloaded.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) => loaded = true;
        public bool IsLoaded() => loaded;
        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Console.WriteLine("[Ad] interstitial " + adUnitId + " shown");
        }
    }
}
