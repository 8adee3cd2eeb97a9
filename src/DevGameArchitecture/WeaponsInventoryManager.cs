/*
 * Keeps the player's weapons, weapon parts and boosts in one object that survives scene loads, and
 * handles building, upgrading and buying them. When it wakes, it claims the static instance and
 * loads three lists from SaveGame storage; on a first run, which PlayerPrefs marks, it first
 * writes the default lists from the inherited asset fields. Lookups filter the loaded lists with
 * Linq. Each purchase method changes list items in place, subtracts coins through CoinsManager,
 * sends an EventHandler event and then saves the list it changed. WeaponSelectionViewManager reads
 * nonConsumableWeaponsList in its Awake, so this object must load before it.
 */
using System.Collections.Generic;
using UnityEngine;
using BayatGames.SaveGamePro;
using System.Linq;
using System;

namespace DevGameArchitecture
{
    [DevClassHeader("Weapons Inventory Manager", true, "icon_v2", false, "")]
    public class WeaponsInventoryManager : WeaponsInventoryLoader
    {
        public static WeaponsInventoryManager instance;
        [DevEditorToolbar("Weapons")]
        public List<NonConsumableWeapon> nonConsumableWeaponsList;
        public List<NonConsumableWeaponParts> nonConsumableWeaponPartsList;
        public List<ConsumableBoosts> consumeableBoostsList;

        /// <summary>
        /// PlayerPrefs flag key; it is set to 1 once all three default lists have been written.
        /// </summary>
        private string INVENTORY_ADDED = "InventoryAdded";
        private string WEAPONS_INVENTORY = "WeaponsInventory";
        private string WEAPONS_PARTS_INVENTORY = "WeaponsPartsInventory";
        private string BOOSTS_INVENTORY = "BoostsInventory";

        private void Awake()
        {
            MakeSingleton();
            LoadInventory();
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
            transform.parent = null;
            DontDestroyOnLoad(gameObject);
            name = "[MANAGER]- WEAPONS_INVENTORY_MANAGER";
        }
        private void Start()
        {
        }
        //populate inventory
        private void LoadInventory()
        {
            if (PlayerPrefs.GetInt(INVENTORY_ADDED, 0) == 0)
            {
                SaveInitialWeaponsData();
                SaveInitialBoostsData();
                SaveInitialWeaponPartsData();
                // The flag is set only after all three saves, so a throw in any of them makes the
                // next start write every default again.
                PlayerPrefs.SetInt(INVENTORY_ADDED, 1);
            }
            //load from inventory
            LoadWeaponsFromInventory();
            LoadBoostsFromInventory();
            LoadWeaponPartsFromInventory();
        }
        //consumable boosts
        private void SaveInitialBoostsData()
        {
            SaveGame.Save<List<ConsumableBoosts>>(BOOSTS_INVENTORY, consumableBoosts.consumableBoostsList);
        }
        private void SaveBoostsToDatabase()
        {
            SaveGame.Save<List<ConsumableBoosts>>(BOOSTS_INVENTORY, consumeableBoostsList);
        }
        private void LoadBoostsFromInventory()
        {
            consumeableBoostsList = SaveGame.Load<List<ConsumableBoosts>>(BOOSTS_INVENTORY);
        }
        //non consumable weapons
        private void SaveInitialWeaponsData()
        {
            SaveGame.Save<List<NonConsumableWeapon>>(WEAPONS_INVENTORY, nonConsumableWeapons.nonConsumableWeaponsList);
        }
        private void SaveWeaponsToDatabase()
        {
            SaveGame.Save<List<NonConsumableWeapon>>(WEAPONS_INVENTORY, nonConsumableWeaponsList);
        }
        private void LoadWeaponsFromInventory()
        {
            nonConsumableWeaponsList = SaveGame.Load<List<NonConsumableWeapon>>(WEAPONS_INVENTORY);
        }
        //non consumable weapon parts
        private void SaveInitialWeaponPartsData()
        {
            SaveGame.Save<List<NonConsumableWeaponParts>>(WEAPONS_PARTS_INVENTORY, nonConsumableWeaponParts.nonConsumableWeaponPartsList);
        }
        private void SaveWeaponPartsToDatabase()
        {
            SaveGame.Save<List<NonConsumableWeaponParts>>(WEAPONS_PARTS_INVENTORY, nonConsumableWeaponPartsList);
        }
        private void LoadWeaponPartsFromInventory()
        {
            nonConsumableWeaponPartsList = SaveGame.Load<List<NonConsumableWeaponParts>>(WEAPONS_PARTS_INVENTORY);
        }
        ///<Summary>
        /// Get NonConsumableWeapon Object by name
        ///</Summary>
        public NonConsumableWeapon GetNonConsumableWeaponByName(string weaponName)
        {
            // Matches the name exactly and case-sensitively; returns null when nothing matches.
            return nonConsumableWeaponsList.Where(weapon => weapon.weaponName.Equals(weaponName)).FirstOrDefault();
        }
        ///<Summary>
        /// Get NonConsumableWeapon Object by ID
        /// Based on Linq operator
        ///</Summary>
        public NonConsumableWeapon GetNonConsumableWeaponByID(int weaponID)
        {
            return nonConsumableWeaponsList.Where(weapon => weapon.ID == weaponID).FirstOrDefault();
        }
        ///<Summary>
        /// Get NonConsumableWeaponParts Object by ID
        /// Based on Linq operator
        ///</Summary>
        public NonConsumableWeaponParts GetNonConsumableWeaponPartsByID(int weaponID)
        {
            return nonConsumableWeaponPartsList.Where(weaponParts => weaponParts.ID == weaponID).FirstOrDefault();
        }
        ///<Summary>
        /// Get ConsumableBoosts Object by ID
        /// Based on Linq operator
        ///</Summary>
        public ConsumableBoosts GetConsumableBoostByID(int boostID)
        {
            return consumeableBoostsList.Where(boost => boost.ID == boostID).FirstOrDefault();
        }
        public List<NonConsumableWeapon> GetListOfNonConsumableWeaponsByChapterID(int chapterID) {
            // Unlike the single-item lookups, this returns an empty list instead of null when
            // nothing matches.
            return nonConsumableWeaponsList.Where(weapon => weapon.chapterNo == chapterID).ToList();
        }
        ///<Summary>
        /// Get List<ConsumableBoosts> Object from List by WeaponID 
        /// Based on Linq operator
        ///</Summary>
        public List<ConsumableBoosts> GetListOfConsumableBoostByWeaponID(int weaponID)
        {

            return consumeableBoostsList.Where(boost => boost.weaponID == weaponID).ToList();
        }
        public int GetSumofConsumableBoostByWeaponID(int weaponID) {
            // Adds availableQuantity over all boost entries for the weapon, for example 2 + 3 = 5;
            // a weapon with no boosts gives 0.
            return consumeableBoostsList.Where(boost => boost.weaponID == weaponID).Select(boost => boost.availableQuantity).Sum();
        }
        ///<Summary>
        /// Get ConsumableBoosts Object by WeaponID  And BoostID
        /// Based on Linq operator
        ///</Summary>
        public ConsumableBoosts GetConsumableBoostByWeaponIDAndBoostID(int weaponID, int boostID)
        {
            return consumeableBoostsList.Where(boost => (boost.weaponID == weaponID && boost.ID == boostID)).FirstOrDefault();
        }
        ///<Summary>
        /// Get Random NonConsumableWeaponParts Object from List
        ///</Summary>
        public NonConsumableWeaponParts GetRandomNonConsumableWeaponPart()
        {
            // The integer Range leaves out its upper bound, so the index runs from 0 to Count - 1;
            // an empty list throws.
            return nonConsumableWeaponPartsList[UnityEngine.Random.Range(0, nonConsumableWeaponPartsList.Count)];
        }
        ///<Summary>
        /// Get Random ConsumableBoosts Object from List
        ///</Summary>
        public ConsumableBoosts GetRandomConsumableBoost()
        {
            return consumeableBoostsList[UnityEngine.Random.Range(0, consumeableBoostsList.Count)];
        }
        public void BuildWeapon(int weaponID) {
            NonConsumableWeapon _weapon = GetNonConsumableWeaponByID(weaponID);
            // The current level entry is read before currentLevelNo is reset to 1, and its
            // leftover parts are then stored in level 1. Example: 12 parts with 10 required leaves
            // 2.
            NonConsumableWeaponsLevel _weaponLevel = _weapon.weaponLevelsList[_weapon.currentLevelNo - 1];
            
            _weapon.isBuild = true;
            _weapon.currentLevelNo = 1;
            _weapon.weaponLevelsList[_weapon.currentLevelNo - 1].currentParts = _weaponLevel.currentParts - _weaponLevel.partsRequired;

            EventHandler.OnWeaponBuild.Send(weaponID);

            // WeaponSelectionViewManager.instance must exist here, because the new tile is added
            // to its screen.
            WeaponSelectionViewManager.instance.PopulateWeaponSelectionView(_weapon);

            SaveWeaponsToDatabase();
        }
        public void UpgradeWeaponParts(int weaponID, int weaponParts) {
            NonConsumableWeapon _weapon = GetNonConsumableWeaponByID(weaponID);
            NonConsumableWeaponsLevel _weaponLevel = _weapon.weaponLevelsList[_weapon.currentLevelNo - 1];
            // Parts are added to the current level. Any surplus over partsRequired is also copied
            // into the next level's entry, so 8 of 10 plus 5 gives 13 here and 3 in the next
            // level. A total of exactly 10 copies nothing, and the next entry must exist.
            _weaponLevel.currentParts = (_weaponLevel.currentParts + weaponParts);
            
            if (_weaponLevel.currentParts > _weaponLevel.partsRequired) {
                _weapon.weaponLevelsList[_weapon.currentLevelNo].currentParts = _weaponLevel.currentParts - _weaponLevel.partsRequired;
            }
            
            //subtract coins
            NonConsumableWeaponParts _weaponParts = GetNonConsumableWeaponPartsByID(weaponID);
            CoinsManager.coinsManagerInstance.SubtractCoins(_weaponParts.weaponPartsCurrentPrice);
            //update weapon parts cost
           _weaponParts.weaponPartsCurrentPrice = (int)Math.Round(_weaponParts.weaponPartsCurrentPrice * _weaponParts.weaponPartsUpgradeFactor);

            EventHandler.OnPartsPurchased.Send();
            
            SaveWeaponsToDatabase();
            SaveWeaponPartsToDatabase();
        }
        public void UpgradeWeapon(int weaponID)
        {
            NonConsumableWeapon _weapon = GetNonConsumableWeaponByID(weaponID);
            // The current level's upgradeCost is charged before the level number goes up, so
            // moving from level 1 to 2 costs level 1's upgradeCost.
            CoinsManager.coinsManagerInstance.SubtractCoins(_weapon.weaponLevelsList[_weapon.currentLevelNo - 1].upgradeCost);

            //load next level
            _weapon.currentLevelNo++;

            EventHandler.OnWeaponBuild.Send(weaponID);

            SaveWeaponsToDatabase();
        }
        public void UpdateWeaponBoostsInventory(int weaponID, int boostID)
        {
            // The boost must match both the weapon ID and the boost ID.
            ConsumableBoosts currentBoost = GetConsumableBoostByWeaponIDAndBoostID(weaponID, boostID);
            currentBoost.availableQuantity = currentBoost.availableQuantity + 1;

            //subtract coins
            CoinsManager.coinsManagerInstance.SubtractCoins(currentBoost.boostCurrentPrice);
            //update boost cost
            currentBoost.boostCurrentPrice = currentBoost.boostCurrentPrice + (int)Math.Round(currentBoost.boostCurrentPrice * currentBoost.boostUpgradeFactor);

            EventHandler.OnBoostPurchased.Send(boostID);

            SaveBoostsToDatabase();
        }
    }
}
