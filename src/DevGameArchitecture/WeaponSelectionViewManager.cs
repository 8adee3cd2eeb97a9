/*
 * Builds the weapon selection screen and tracks a two-slot loadout. When it wakes, it claims the
 * static instance and adds one tile to the content panel for each built weapon in
 * WeaponsInventoryManager's list, so that manager must have loaded its list first. BuildWeapon in
 * that manager later adds tiles for newly built weapons through PopulateWeaponSelectionView.
 * SelectWeapon fills the primary slot and then the secondary slot with preview objects, and
 * choosing a weapon that already sits in a slot clears that slot. The run button can be pressed
 * only while both slots hold a weapon, and weaponsText appears whenever a slot is emptied.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

namespace DevGameArchitecture
{
    [DevClassHeader("Weapon Selection View Manager", true, "icon_v2", false, "")]
    public class WeaponSelectionViewManager : DevMonoBehaviour
    {
        public static WeaponSelectionViewManager instance;
        public GameObject weaponContentPanel;
        public GameObject weaponSelectionItem;
        public GameObject weaponPreviewItem;
        public GameObject primaryWeaponPanel;
        public GameObject secondaryWeaponPanel;
        private int lastSelectedWeaponId;
        private bool primarySlotOpen = true;
        private bool secondarySlotOpen = true;
        public Button runButton;
        public TextMeshProUGUI weaponsText;

        /// <summary>
        /// The preview object in each slot; null means the slot is empty, and SelectWeapon uses
        /// this as the slot state.
        /// </summary>
        private GameObject primaryWeaponObject;
        private GameObject secondaryWeaponObject;

        private NonConsumableWeapon weapon;
        private NonConsumableWeaponsUI weaponUI;
        private NonConsumableWeaponsLevel weaponLevel;

        private void Awake()
        {
            MakeSingleton();
            LoadAllWeaponsView();
        }
        private void MakeSingleton()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }
        public void PopulateWeaponSelectionView(NonConsumableWeapon nonConsumableWeapon)
        {
            GameObject weaponTile = Instantiate(weaponSelectionItem);
            // SetParent keeps the world transform by default, so the scale is reset to one
            // afterwards to fit the layout.
            weaponTile.transform.SetParent(weaponContentPanel.transform);
            weaponTile.transform.localScale = Vector3.one;
            // The tile loads its own display data from the weapon ID.
            weaponTile.transform.GetComponent<WeaponSelectionItemManager>().LoadWeaponAttributes(nonConsumableWeapon.ID);
        }
        private void LoadAllWeaponsView()
        {
            //load all to view
            foreach (NonConsumableWeapon weapon in WeaponsInventoryManager.instance.nonConsumableWeaponsList)
            {
                // Only weapons whose isBuild flag is set get a tile.
                if (weapon.isBuild)
                {
                    PopulateWeaponSelectionView(weapon);
                }
            }
        }
        /// <summary>
        /// The cases work as follows: with both slots empty, the primary slot is filled; with only
        /// the secondary filled, the same ID clears it and any other ID does nothing; when the
        /// primary holds the ID, the primary is cleared; otherwise an empty secondary slot is
        /// filled, and a secondary holding the ID is cleared. Example: picking 3 and then 5 puts 3
        /// in the primary slot and 5 in the secondary slot and enables run; picking 3 again clears
        /// the primary slot.
        /// </summary>
        public void SelectWeapon(int weaponID)
        {
            if (primaryWeaponObject == null)
            {
                if (secondaryWeaponObject == null)
                {
                    LoadPrimaryWeaponSlot(weaponID);
                }
                else
                {
                    int secondaryWeaponID = secondaryWeaponObject.GetComponent<WeaponSelectionItemManager>().GetWeaponID();
                    if (secondaryWeaponID == weaponID)
                    {
                        // Destroy waits until the end of the frame, but Unity's == treats a
                        // destroyed object as null, so later calls see the slot as empty.
                        Destroy(secondaryWeaponObject);

                        runButton.interactable = false;
                        weaponsText.gameObject.SetActive(true);
                        return;
                    }
                }
            }
            else
            {
                int primaryWeaponID = primaryWeaponObject.GetComponent<WeaponSelectionItemManager>().GetWeaponID();

                if (primaryWeaponID == weaponID)
                {
                    Destroy(primaryWeaponObject);

                    runButton.interactable = false;
                    weaponsText.gameObject.SetActive(true);
                    return;
                }
                else if (secondaryWeaponObject == null)
                {
                    LoadSecondaryWeaponSlot(weaponID);
                }
                else
                {
                    int secondaryWeaponID = secondaryWeaponObject.GetComponent<WeaponSelectionItemManager>().GetWeaponID();
                    if (secondaryWeaponID == weaponID)
                    {
                        Destroy(secondaryWeaponObject);

                        runButton.interactable = false;
                        weaponsText.gameObject.SetActive(true);
                        return;
                    }
                }
            }

            //enable run button
            if (primaryWeaponObject != null && secondaryWeaponObject != null)
            {
                runButton.interactable = true;
                weaponsText.gameObject.SetActive(false);
            }
        }

        private void LoadPrimaryWeaponSlot(int weaponID)
        {
            primaryWeaponObject = Instantiate(weaponPreviewItem);
            primaryWeaponObject.transform.SetParent(primaryWeaponPanel.transform);
            primaryWeaponObject.transform.localScale = Vector3.one;
            // Local position is set to zero so the preview sits at the slot panel's origin.
            primaryWeaponObject.transform.localPosition = Vector3.zero;
            primaryWeaponObject.GetComponent<WeaponPreviewItemManager>().LoadWeaponAttributes(weaponID);
        }
        private void LoadSecondaryWeaponSlot(int weaponID)
        {
            secondaryWeaponObject = Instantiate(weaponPreviewItem);
            secondaryWeaponObject.transform.SetParent(secondaryWeaponPanel.transform);
            secondaryWeaponObject.transform.localScale = Vector3.one;
            secondaryWeaponObject.transform.localPosition = Vector3.zero;
            secondaryWeaponObject.GetComponent<WeaponPreviewItemManager>().LoadWeaponAttributes(weaponID);
        }
    }
}
