using UnityEngine;
using DevGameArchitecture;
using UnityEngine.UI;

namespace DevGameArchitecture
{
    /// <summary>
    /// It is responsible for the player's health and its bar. The level fails once when it reaches
    /// zero.
    /// </summary>
    [DevClassHeader("Player Health Handler", true, "icon_v2", false)]
    public class PlayerHealthHandler : DevMonoBehaviour
    {
        public static PlayerHealthHandler instance;
        public Image healthProgressBar;
        public float maxHealth = 100;
        public float currentHealth = 100;

        void Awake()
        {
            instance = this;
        }

        public void TakeDamage(DevDamage damage, bool isFatal)
        {
            if (currentHealth <= 0)
            {
                return;
            }
            currentHealth = isFatal ? 0 : Mathf.Max(0, currentHealth - damage.damageValue);
            healthProgressBar.fillAmount = currentHealth / maxHealth;
            if (currentHealth <= 0)
            {
                EventHandler.OnLevelFail.Send();
            }
        }
    }
}
