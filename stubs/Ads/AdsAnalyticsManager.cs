// Stand-in for the game's ads-and-analytics manager service: logs the main-menu ad it would show,
// reports no in-app purchase, and holds the more-apps store link.
using UnityEngine;

namespace DevGameArchitecture
{
    public class AdsAnalyticsManager : MonoBehaviour
    {
        private static AdsAnalyticsManager current;

        public int adsShown;
        public string moreAppsLink = "market://search?q=pub:Developer";

        public static AdsAnalyticsManager instance
        {
            get
            {
                if (current == null)
                {
                    current = new GameObject("AdsAnalyticsManager").AddComponent<AdsAnalyticsManager>();
                    DontDestroyOnLoad(current.gameObject);
                }
                return current;
            }
        }

        public void ShowMainMenuAds()
        {
            if (PlayerPrefs.GetInt(AdsPlugin._RemoveAdPrefs, 0) == 1)
            {
                return;
            }
            adsShown++;
            Debug.Log("AdsAnalyticsManager: would show the main menu ads");
        }

        public bool IsInAppPurchased()
        {
            return false;
        }

        public string GetMoreAppsLink()
        {
            return moreAppsLink;
        }
    }
}
