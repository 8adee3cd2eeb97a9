/*
 * Tracks a tank's health as hits arrive and drives its health bar, hit flash and death. Each
 * `ApplyDamage` call adds the bonus damage, plays a random hit clip, flashes the first two
 * children's rim colour white, and then updates the bar through `UpdateDamageUI`. When health
 * reaches zero or below, `UpdateDamageUI` marks the tank dead, hides the bar and sends the kill
 * and enemy-dead events. It then calls `OnDeath`, which darkens the mesh, disables `AILook` and
 * schedules destruction.
 */
using DevGameArchitecture;
using UnityEngine;

namespace HWRWeaponSystem
{
    public class TankDamageManager : MonoBehaviour
    {
        public AudioClip[] HitSound;
        public GameObject Effect;
        private ObjectPool objPool;
        public int currentHealth = 100;
        public int maxHealth = 100;
        public int extraDamage;
        public GameObject fillBar;
        /// <summary>
        /// Captured once in `Start`; only `x` is rewritten later, so the bar keeps its original
        /// height and depth.
        /// </summary>
        private Vector3 barScale;

        [HideInInspector] public bool isDead;
        /// <summary>
        /// Set only by the two-argument overload and sent with the kill event.
        /// </summary>
        NonConsumableWeaponTypes killedByWeapon;

        void Awake()
        {
            objPool = GetComponent<ObjectPool>();
        }

        void Start()
        {
            if (fillBar != null)
            {
                barScale = fillBar.transform.localScale;
            }
        }

        /// <summary>
        /// Runs 0.2 seconds after each hit to end the white rim flash.
        /// </summary>
        void ChangeMaterialColor()
        {
            transform.GetChild(0).GetComponent<MeshRenderer>().materials[0].SetColor("_RimColor", Color.black);
            transform.GetChild(1).GetComponent<MeshRenderer>().materials[0].SetColor("_RimColor", Color.black);
        }

        public void ApplyDamage(int damage)
        {
            if (isDead)
            {
                return;
            }
            
            if (currentHealth < 0)
            {
                return;
            }
            // Example: damage 20 with extraDamage 5 drops health from 100 to 75, and the bar's `x`
            // becomes 0.75.
            damage += extraDamage;
            if (HitSound.Length > 0)
            {
                AudioSource.PlayClipAtPoint(HitSound[Random.Range(0, HitSound.Length)], transform.position);
            }
            
            currentHealth = currentHealth - damage;

            transform.GetChild(0).GetComponent<MeshRenderer>().materials[0].SetColor("_RimColor", Color.white);
            transform.GetChild(1).GetComponent<MeshRenderer>().materials[0].SetColor("_RimColor", Color.white);

            Invoke("ChangeMaterialColor", 0.2f);
            if (!isDead)
            {
                UpdateDamageUI();
            }
        }

        public void ApplyDamage(int damage, NonConsumableWeaponTypes weaponType)
        {
            // Only overwritten while alive, so the kill event reports the last weapon that hit
            // before death.
            if (!isDead)
            {
                killedByWeapon = weaponType;
            }
            ApplyDamage(damage);
        }
        void OnDeath()
        {
            transform.GetChild(0).GetComponent<MeshRenderer>().materials[0].SetColor("_Color", Color.black);
            transform.GetChild(1).GetComponent<MeshRenderer>().materials[0].SetColor("_Color", Color.black);
            transform.GetChild(0).GetComponent<AILook>().enabled = false;

            Dead(3f);
        }

        void UpdateDamageUI()
        {
            if (currentHealth > 0)
            {
                // The float cast avoids integer division, which would give 0 for any health below
                // the maximum.
                barScale.x = ((float)currentHealth / maxHealth);
            }
            else
            {
                // Setting this first makes later `ApplyDamage` calls return at once, so the death
                // events are sent only once.
                isDead = true;
                barScale.x = 0;
                OnDeath();
                if (fillBar != null)
                {
                    fillBar.transform.parent.gameObject.SetActive(false);
                }
                EventHandler.OnWeaponKill.Send(killedByWeapon);
                EventHandler.OnEnemyDead.Send();
            }

            if (fillBar != null)
            {
                fillBar.transform.localScale = barScale;
            }
        }

        void Dead(float destroyTime)
        {
            if (Effect)
            {
                Instantiate(Effect, transform.position, transform.rotation);
            }

            // A delay of zero or less hides the tank at once. `OnDeath` passes 3, so the tank
            // stays visible for three seconds after the effect spawns.
            if (destroyTime <= 0)
            {
                gameObject.SetActive(false);
            }
            Destroy(gameObject, destroyTime);
        }
    }
}
