using UnityEngine;
using DevGameArchitecture;
using UnityEngine.UI;

namespace DevGameArchitecture
{
    /// <summary>
    /// It is responsible for hunger activity and also keep record of the hunger (Via PlayerPrefs).
    /// </summary>
    [DevClassHeader("Hunger Handler", true, "icon_v2", false)]
    public class HungerHandler : DevMonoBehaviour
    {
        public Image hungerProgressBar;
        string playerHunger = "PlayerHunger";

        public float PLAYER_CURRENT_HUNGER
        {
            get
            {
                // Until a value has been saved, the getter falls back to the bar's current fill,
                // so hungerProgressBar must be assigned before the first read.
                return (PlayerPrefs.GetFloat(playerHunger, hungerProgressBar.fillAmount));
            }
            set
            {
                // Each assignment is saved at once, and the value is not clamped to the bar's 0–1
                // range.
                PlayerPrefs.SetFloat(playerHunger, value);
                PlayerPrefs.Save();
            }
        }
    }
}
