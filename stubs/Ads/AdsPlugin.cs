// Stand-in for the mobile ads plugin (AdsPlugin, MediationSettings, GoogleMobileAds AdPosition):
// logs the ads it would show and counts them, showing none once ads are removed.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }
}

public static class MediationSettings
{
    public static string interOnGpEndAdUnitId = "test-interstitial";
}

public class AdsPlugin : MonoBehaviour
{
    public static string _RemoveAdPrefs = "RemoveAds";
    private static AdsPlugin instance;

    public int adsShown;
    public event System.Action onCompleteRewardedVideo;

    public static AdsPlugin Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("AdsPlugin").AddComponent<AdsPlugin>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    private void Show(string what)
    {
        if (PlayerPrefs.GetInt(_RemoveAdPrefs, 0) == 1)
        {
            return;
        }
        adsShown++;
        Debug.Log("AdsPlugin: would show " + what);
    }

    public void ShowInterstatialAd()
    {
        Show("an interstitial ad");
    }

    public void showInterstitialAd(string id)
    {
        Show("interstitial ad " + id);
    }

    public void requestInterstitialAd(string id)
    {
        Debug.Log("AdsPlugin: would load interstitial ad " + id);
    }

    public void showBannerAd()
    {
        Show("a banner ad");
    }

    public void hideBannerAd()
    {
        Debug.Log("AdsPlugin: would hide the banner ad");
    }

    public void requestRectangleAd(GoogleMobileAds.Api.AdPosition position)
    {
        Debug.Log("AdsPlugin: would load a rectangle ad at " + position);
    }

    public void showRectangleAd()
    {
        Show("a rectangle ad");
    }

    public void hideRectangleAd()
    {
        Debug.Log("AdsPlugin: would hide the rectangle ad");
    }

    public void destroyRectangleAd()
    {
        Debug.Log("AdsPlugin: would destroy the rectangle ad");
    }

    public bool rewardedAvailable()
    {
        return true;
    }

    public void showRewardedVideo()
    {
        Debug.Log("AdsPlugin: would show a rewarded video");
        if (onCompleteRewardedVideo != null)
        {
            onCompleteRewardedVideo();
        }
    }
}
