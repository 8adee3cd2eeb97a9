using UnityEngine;
using TMPro;
using DevGameArchitecture;

namespace DevGameArchitecture
{
    /// <summary>
    /// It is responsible for coins activity and also keep record of the coins (Via PlayerPrefs).
    /// </summary>
    [DevClassHeader("Coins Handler", true, "icon_v2", false)]
    public class CoinsHandler : DevMonoBehaviour
    {
        public TextMeshProUGUI[] gameplayCoinsTexts;
        string playerCoins = "PlayerCoins";

        public int PLAYER_CURRENT_COINS
        {
            get
            {
                // Until a value has been saved, the getter returns a starting balance of 500 coins
                // and writes nothing to the saved preferences.
                return (PlayerPrefs.GetInt(playerCoins, 500));
            }
            set
            {
                PlayerPrefs.SetInt(playerCoins, value);
                // Each assignment writes to disk at once, so a frequently changing balance costs
                // one save per change.
                PlayerPrefs.Save();
            }
        }

        void Awake()
        {
            
        }
    }
}
