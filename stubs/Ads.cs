// Stand-ins for the managers of the three ad services (Google Mobile Ads, Unity Ads, Heyzap): the
// members that the scripts call, as singletons that outlive scene loads. No ad network is
// reached: showing an ad prints which one. Google's interstitial is never loaded and its video
// never ready; Unity Ads' rewarded video is ready and is always watched to the end.
using UnityEngine;

public abstract class AdsManager<T> : MonoBehaviour where T : AdsManager<T>
{
    public static T Instance;

    protected void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = (T)this;
            DontDestroyOnLoad(gameObject);
        }
    }
}

public class GoogleMobileAdsManager : AdsManager<GoogleMobileAdsManager>
{
    public bool isBannerShown;
    public bool isVideoReady;
    public InterstitialAd interstitial = new InterstitialAd();

    public class InterstitialAd
    {
        public bool IsLoaded()
        {
            return false;
        }
    }

    public void ShowBanner()
    {
        isBannerShown = true;
        print("ad: Google banner shown");
    }

    public void HideBanner()
    {
        isBannerShown = false;
        print("ad: Google banner hidden");
    }

    public void ShowInterstitial()
    {
        print("ad: Google interstitial");
    }

    public void ShowRewardBasedVideo()
    {
        print("ad: Google rewarded video");
    }
}

public class UnityAdsManager : AdsManager<UnityAdsManager>
{
    public bool isVideoReady = true;
    public bool isVideoWatched;

    public void ShowUnityRewardedVideoAd()
    {
        print("ad: Unity Ads rewarded video");
        isVideoWatched = true;
    }
}

public class HeyzapAdsManager : AdsManager<HeyzapAdsManager>
{
    public void ShowInterstitial()
    {
        print("ad: Heyzap interstitial");
    }
}
