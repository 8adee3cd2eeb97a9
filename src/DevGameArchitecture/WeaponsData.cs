/*
 * Serializable records that the weapon assets are built from: a non-consumable weapon with its
 * per-level part counts and upgrade cost, price records with upgrade factors for weapon parts and
 * consumable boosts, and UI records. A weapon and its UI record share one ID, which is how
 * WeaponSelectionItemManager looks both up. A boost names its weapon through weaponID.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DevGameArchitecture
{
    [System.Serializable]
    public class NonConsumableWeapon
    {
        public int ID;
        public string weaponName;
        public bool isBuild;
        /// <summary>
        /// 1-based index into weaponLevelsList.
        /// </summary>
        public int currentLevelNo;
        public int chapterNo;
        public List<NonConsumableWeaponsLevel> weaponLevelsList;
    }

    [System.Serializable]
    public class NonConsumableWeaponsLevel
    {
        public int currentParts;
        public int partsRequired;
        public int upgradeCost;
    }

    [System.Serializable]
    public class NonConsumableWeaponParts
    {
        public int ID;
        public int weaponPartsCurrentPrice;
        public float weaponPartsUpgradeFactor;
    }

    [System.Serializable]
    public class ConsumableBoosts
    {
        public int ID;
        public int weaponID;
        public int availableQuantity;
        public int boostCurrentPrice;
        public float boostUpgradeFactor;
    }

    [System.Serializable]
    public class NonConsumableWeaponsUI
    {
        public int ID;
        public Sprite weaponIcon;
    }

    [System.Serializable]
    public class ConsumableBoostsUI
    {
        public int ID;
    }
}
