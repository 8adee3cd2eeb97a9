/*
 * Holds the asset references for the default weapons, parts and boosts and for their UI data, and
 * looks up UI entries by ID. Each lookup returns the first entry whose ID matches, or null when
 * none matches.
 */
using UnityEngine;
using BayatGames.SaveGamePro;
using DevGameArchitecture;
using System.Linq;

namespace DevGameArchitecture
{
    [DevClassHeader("Weapons Inventory Loader", true, "icon_v2", false, "")]
    public class WeaponsInventoryLoader : DevMonoBehaviour
    {
        [DevEditorToolbar("Assets")]
        public NonConsumableWeaponsObject nonConsumableWeapons;
        public NonConsumableWeaponPartsObject nonConsumableWeaponParts;
        public NonConsumableWeaponsUIObject nonConsumableWeaponsUI;
        public ConsumableBoostsObject consumableBoosts;
        public ConsumableBoostsUIObject consumableBoostsUI;
        
        ///<Summary>
        /// Get NonConsumableWeaponsUI by ID
        ///</Summary>
        public NonConsumableWeaponsUI GetNonConsumableWeaponUIByID(int weaponID) {

            return nonConsumableWeaponsUI.nonConsumableWeaponsUIList.Where(weapon => weapon.ID == weaponID) .FirstOrDefault();
        }

        ///<Summary>
        /// Get ConsumableBoostsUI by ID
        ///</Summary>
        public ConsumableBoostsUI GetConsumableBoostUIByID(int boostID)
        {
            return consumableBoostsUI.consumableBoostsUIList.Where(boost => boost.ID == boostID).FirstOrDefault();
        }
    }
}
