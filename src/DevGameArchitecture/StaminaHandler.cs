using UnityEngine;
using DevGameArchitecture;
using UnityEngine.UI;

namespace DevGameArchitecture
{
    /// <summary>
    /// It is responsible for stamina activity and also keep record of the stamina (Via PlayerPrefs).
    /// </summary>
    [DevClassHeader("Stamina Handler", true, "icon_v2", false)]
    public class StaminaHandler : DevMonoBehaviour
    {
        public Image staminaProgressBar;
        string playerStamina = "PlayerStamina";

        public float PLAYER_CURRENT_STAMINA
        {
            get
            {
                // Falls back to the bar's current fill when nothing is saved, so
                // staminaProgressBar must be assigned before the first read.
                return (PlayerPrefs.GetFloat(playerStamina, staminaProgressBar.fillAmount));
            }
            set
            {
                PlayerPrefs.SetFloat(playerStamina, value);
                PlayerPrefs.Save();
            }
        }
    }
}
