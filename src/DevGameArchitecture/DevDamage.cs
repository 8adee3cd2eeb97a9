/*
 * Damage record; PlayerHealthHandler takes damageValue off health, stopping at zero.
 */
namespace DevGameArchitecture
{
    [System.Serializable]
    public class DevDamage
    {
        public float damageValue;
    }
}
