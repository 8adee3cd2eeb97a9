/*
 * Binds one tile to a weapon ID. LoadWeaponAttributes stores the ID and fills the name from
 * WeaponsInventoryManager's weapon record and the icon from its UI record. SelectThisWeapon then
 * passes the stored ID to WeaponSelectionViewManager. LoadWeaponAttributes must run first, or the
 * tile selects weapon ID 0.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DevGameArchitecture
{
    /// <summary>
    /// One weapon tile of the selection view: shows the weapon and selects it when tapped.
    /// </summary>
    [DevClassHeader("Weapon Selection Item Manager", true, "icon_v2", false, "")]
    public class WeaponSelectionItemManager : DevMonoBehaviour
    {
        public TextMeshProUGUI weaponNameText;
        public Image weaponIcon;
        private int weaponID;

        public void LoadWeaponAttributes(int weaponID)
        {
            this.weaponID = weaponID;
            weaponNameText.text = WeaponsInventoryManager.instance.GetNonConsumableWeaponByID(weaponID).weaponName;
            weaponIcon.sprite = WeaponsInventoryManager.instance.GetNonConsumableWeaponUIByID(weaponID).weaponIcon;
        }

        public int GetWeaponID()
        {
            return weaponID;
        }

        public void SelectThisWeapon()
        {
            WeaponSelectionViewManager.instance.SelectWeapon(weaponID);
        }
    }
}
