/*
 * Checks that the chapter, weapons inventory, coins, stamina, hunger and timer components seed
 * their starting data, change it through their public calls, and keep those changes across a
 * restart. Each helper builds a small scene through Host.Build from freshly made ScriptableObject
 * assets. A test changes the data, then calls Host.Reset with the same save folder and rebuilds.
 * The rebuilt components must then show the saved values rather than the asset defaults. Event
 * listeners added to the static EventHandler are removed before asserting, so they do not leak
 * into later tests.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DevGameArchitecture;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Every test inherits a separate save folder in dataPath from GameTest. Reset(dataPath)
    /// therefore clears the engine but keeps that test's own saved data for the reload step.
    /// </summary>
    public class DataTests : GameTest
    {
        /// <summary>
        /// Each chapter gets exactly two stages, and only chapter 1's first stage starts unlocked.
        /// This gives the unlock test a stage that begins locked (chapter 2, stage 0).
        /// </summary>
        static Chapter NewChapter(int id, string name)
        {
            var stages = new List<Stage> { new Stage { stageUnlocked = id == 1 }, new Stage() };
            return new Chapter { chapterID = id, chapterName = name, chapterStages = stages };
        }

        /// <summary>
        /// The asset is made outside the build callback but assigned inside it, so it is already on
        /// the manager when Host.Build wakes the new objects. The manager is handed out through the
        /// captured local.
        /// </summary>
        static GameDataManager BuildChapters()
        {
            var asset = ScriptableObject.CreateInstance<ChapterObjectivesObject>();
            asset.chapterList = new List<Chapter> { NewChapter(1, "One"), NewChapter(2, "Two") };
            GameDataManager data = null;
            Host.Build(() => (data = Add<GameDataManager>("Data")).chapterObjectives = asset);
            return data;
        }

        /// <summary>
        /// chapterNo is set equal to the id, so a lookup by chapter 2 matches only "Rocket". Parts
        /// required grow as 10, 20 and 30 for levels 1 to 3, and every upgrade costs 100.
        /// </summary>
        static NonConsumableWeapon Weapon(int id, string name)
        {
            var levels = new List<NonConsumableWeaponsLevel>();
            for (int i = 1; i <= 3; i++)
            {
                // Level 1 starts with 12 parts against 10 required, so it is already 2 over.
                // Levels 2 and 3 start with 4 parts each.
                levels.Add(new NonConsumableWeaponsLevel { currentParts = i == 1 ? 12 : 4, partsRequired = 10 * i, upgradeCost = 100 });
            }
            return new NonConsumableWeapon { ID = id, weaponName = name, currentLevelNo = 1, chapterNo = id, weaponLevelsList = levels };
        }

        // Woken in this order, as in the menu.
        static WeaponsInventoryManager BuildInventory(out TextMeshProUGUI coinsText, out Transform tiles)
        {
            WeaponsInventoryManager inv = null;
            TextMeshProUGUI text = null;
            GameObject content = null;
            Host.Build(() =>
            {
                // Only the second slot holds a real text. That is the one handed back as
                // coinsText, while the first slot stays null.
                Add<CoinsManager>("Coins").gameplayCoinsTexts = new[] { null, text = Add<TextMeshProUGUI>("CoinsText") };
                inv = Add<WeaponsInventoryManager>("Inventory");
                inv.nonConsumableWeapons = ScriptableObject.CreateInstance<NonConsumableWeaponsObject>();
                inv.nonConsumableWeapons.nonConsumableWeaponsList = new List<NonConsumableWeapon> { Weapon(1, "MiniGun"), Weapon(2, "Rocket") };
                inv.nonConsumableWeaponParts = ScriptableObject.CreateInstance<NonConsumableWeaponPartsObject>();
                // Part 1 has a price of 50 and an upgrade factor of 1.5, which the reload check
                // expects to become 75 after a purchase. Part 2 keeps the default factor.
                inv.nonConsumableWeaponParts.nonConsumableWeaponPartsList = new List<NonConsumableWeaponParts>
                {
                    new NonConsumableWeaponParts { ID = 1, weaponPartsCurrentPrice = 50, weaponPartsUpgradeFactor = 1.5f },
                    new NonConsumableWeaponParts { ID = 2, weaponPartsCurrentPrice = 10 }
                };
                inv.consumableBoosts = ScriptableObject.CreateInstance<ConsumableBoostsObject>();
                // Both boosts belong to weapon 1. Boost 1 starts with the default quantity of 0
                // and boost 2 with 2, so the per-weapon sum is 0 + 2 = 2. Boost 1's price of 40
                // with a factor of 0.5 is expected to become 60 after a purchase.
                inv.consumableBoosts.consumableBoostsList = new List<ConsumableBoosts>
                {
                    new ConsumableBoosts { ID = 1, weaponID = 1, boostCurrentPrice = 40, boostUpgradeFactor = 0.5f },
                    new ConsumableBoosts { ID = 2, weaponID = 1, availableQuantity = 2 }
                };
                inv.nonConsumableWeaponsUI = ScriptableObject.CreateInstance<NonConsumableWeaponsUIObject>();
                inv.nonConsumableWeaponsUI.nonConsumableWeaponsUIList = new List<NonConsumableWeaponsUI> { new NonConsumableWeaponsUI { ID = 1 } };
                var view = Add<WeaponSelectionViewManager>("View");
                // The tiles created for the weapon list are parented under this content object.
                // The count of its children is what the test reads back.
                view.weaponContentPanel = content = Make("Content");
                var tile = Add<WeaponSelectionItemManager>("Tile");
                tile.weaponNameText = Add<TextMeshProUGUI>("Name", tile.gameObject);
                tile.weaponIcon = Add<Image>("Icon", tile.gameObject);
                // The tile object becomes the template the view copies for each entry, with its
                // name text and icon already attached as children.
                view.weaponSelectionItem = Host.Prefab(tile.gameObject);
            });
            // One frame is run before returning, so the test reads state after start-up rather
            // than straight after construction.
            Host.Step();
            coinsText = text;
            tiles = content.transform;
            return inv;
        }

        [Fact]
        public void GameDataManagerSeedsOnceKeepsSavedChangesAndIgnoresUnknownChapterIds()
        {
            GameDataManager data = BuildChapters();
            // Chapter 1 is renamed and chapter 7 does not exist. The unknown id must not throw or
            // add a chapter.
            data.UpdateChapterByID(1, NewChapter(1, "Renamed"));
            data.UpdateChapterByID(7, NewChapter(7, "Ghost"));
            data.UnLockNextChapterFirstStage(2);
            // Only chapters 1 and 2 exist, so ids 3 and 0 have no match. The restart check still
            // expects chapter 2's first stage to be unlocked.
            data.UnLockNextChapterFirstStage(3);
            data.UnLockNextChapterFirstStage(0);
            data.UpdateChaptersDataToDatabase();
            Application.Quit();

            // The rebuilt asset again names chapter 1 "One". Reading "Renamed" back therefore
            // proves the saved data wins over the asset, which is seeded only once.
            Host.Reset(dataPath);
            data = BuildChapters();
            Assert.Equal("Renamed", data.GetChapterByID(1).chapterName);
            Assert.True(data.GetChapterByID(2).chapterStages[0].stageUnlocked);
        }

        [Fact]
        public void WeaponsInventoryBuildsUpgradesCarriesExcessPartsAndChargesCoinsThenLoadsTheSave()
        {
            var events = new List<int>();
            Action<int> record = id => events.Add(id);
            // The parts event carries no id, so it is recorded as 0. This lets its position in the
            // sequence be checked alongside the id-carrying events.
            Action parts = () => events.Add(0);
            EventHandler.OnWeaponBuild.AddListener(record);
            EventHandler.OnBoostPurchased.AddListener(record);
            EventHandler.OnPartsPurchased.AddListener(parts);
            WeaponsInventoryManager inv = BuildInventory(out TextMeshProUGUI coins, out Transform tiles);
            Assert.Equal(1, inv.GetNonConsumableWeaponByName("MiniGun").ID);
            Assert.Equal("Rocket", Assert.Single(inv.GetListOfNonConsumableWeaponsByChapterID(2)).weaponName);
            Assert.Equal(2, inv.GetSumofConsumableBoostByWeaponID(1));

            inv.BuildWeapon(1);
            inv.UpgradeWeaponParts(1, 8);
            inv.UpgradeWeaponParts(2, 5);
            inv.UpgradeWeapon(1);
            inv.UpdateWeaponBoostsInventory(1, 1);
            EventHandler.OnWeaponBuild.RemoveListener(record);
            EventHandler.OnBoostPurchased.RemoveListener(record);
            EventHandler.OnPartsPurchased.RemoveListener(parts);
            // The five recorded entries follow the five calls in order: build, two parts
            // purchases, upgrade and boost purchase. Listeners are removed first so nothing raised
            // later is recorded.
            Assert.Equal(new[] { 1, 0, 0, 1, 1 }, events);
            Assert.Equal(1, tiles.childCount);
            Assert.Equal("300", coins.text);

            Host.Reset(dataPath);
            inv = BuildInventory(out coins, out tiles);
            var built = inv.GetNonConsumableWeaponByID(1);
            var other = inv.GetNonConsumableWeaponByID(2).weaponLevelsList;
            // Only weapon 1 was built and upgraded, so only it should come back with the build
            // flag set and at level 2.
            Assert.True(built.isBuild && built.currentLevelNo == 2);
            // After the upgrade, the first level holds exactly its 10 required parts and the
            // higher levels keep 4.
            Assert.Equal(new[] { 10, 4, 4 }, built.weaponLevelsList.ConvertAll(l => l.currentParts));
            Assert.Equal(new[] { 17, 7 }, new[] { other[0].currentParts, other[1].currentParts });
            Assert.Equal(75, inv.GetNonConsumableWeaponPartsByID(1).weaponPartsCurrentPrice);
            Assert.Equal(60, inv.GetConsumableBoostByWeaponIDAndBoostID(1, 1).boostCurrentPrice);
            // Boost 1 started at 0 and one unit was bought, so its reloaded quantity is 1.
            Assert.Equal(1, inv.GetConsumableBoostByID(1).availableQuantity);
            // The balance shown after the reload must match the balance before the restart, so
            // coins come from the save and not from a default.
            Assert.Equal("300", coins.text);
        }

        [Fact]
        public void CoinsStaminaAndHungerStartFromDefaultsAndKeepSavedValuesOnRestart()
        {
            CoinsManager coins = null;
            StaminaHandler stamina = null;
            HungerHandler hunger = null;
            // The scene setup is kept as an action so the identical scene can be rebuilt after the
            // restart.
            Action build = () => Host.Build(() =>
            {
                (coins = Add<CoinsManager>("Coins")).gameplayCoinsTexts = new[] { Add<TextMeshProUGUI>("Text") };
                (stamina = Add<StaminaHandler>("Stamina")).staminaProgressBar = Add<Image>("StaminaBar");
                (hunger = Add<HungerHandler>("Hunger")).hungerProgressBar = Add<Image>("HungerBar");
                // On the first run, the bars' fill amounts become the starting stamina and hunger
                // of 0.3 and 0.6. The rebuild sets the same fills again, so reading 0.8 and 0.25
                // afterwards shows the saved values take precedence.
                stamina.staminaProgressBar.fillAmount = 0.3f;
                hunger.hungerProgressBar.fillAmount = 0.6f;
            });
            build();
            Host.Step();
            Assert.Equal("500", coins.gameplayCoinsTexts[0].text);
            Assert.Equal(new[] { 0.3f, 0.6f }, new[] { stamina.PLAYER_CURRENT_STAMINA, hunger.PLAYER_CURRENT_HUNGER });
            // Starting from the default of 500, adding 20 and subtracting 5 leaves 515. This is
            // the value expected after the restart.
            coins.AddCoins(20);
            coins.SubtractCoins(5);
            // No explicit save call follows these assignments, yet the restart check expects them
            // back.
            stamina.PLAYER_CURRENT_STAMINA = 0.8f;
            hunger.PLAYER_CURRENT_HUNGER = 0.25f;

            Host.Reset(dataPath);
            build();
            Host.Step();
            Assert.Equal("515", coins.gameplayCoinsTexts[0].text);
            Assert.Equal(new[] { 0.8f, 0.25f }, new[] { stamina.PLAYER_CURRENT_STAMINA, hunger.PLAYER_CURRENT_HUNGER });
        }

        [Fact]
        public void TimersCountDownByTheClockSkipPausedTimeAndFailTheLevelOnceAtZero()
        {
            int fails = 0;
            Action failed = () => fails++;
            EventHandler.OnLevelFail.AddListener(failed);
            TimerHandler timer = null, paused = null, zero = null;
            EnergyHandler energy = null;
            Host.Build(() =>
            {
                (timer = Add<TimerHandler>("Timer")).timeText = Add<TextMeshProUGUI>("TimerText");
                (paused = Add<TimerHandler>("Paused")).timeText = Add<TextMeshProUGUI>("PausedText");
                (zero = Add<TimerHandler>("Zero")).timeText = Add<TextMeshProUGUI>("ZeroText");
                (energy = Add<EnergyHandler>("Energy")).timeText = Add<Text>("EnergyText");
                // The "Zero" timer keeps its default minutes. It starts at nothing to count, so it
                // shows "0 : 0" and should raise the level-fail event.
                timer.minutesToRefill = paused.minutesToRefill = energy.minutesToRefill = 2;
            });
            timer.StartTimer();
            paused.StartTimer();
            zero.StartTimer();
            energy.StartTimer();
            Host.Step();
            paused.PauseTimer();
            // This is a real sleep, because the timers follow the wall clock rather than frame
            // steps. The running timers therefore lose one or two seconds.
            Thread.Sleep(1100);
            Host.Step();
            paused.ResumeTimer();
            // Two further frames after the zero timer has already hit zero check that the
            // level-fail event is raised only once.
            Host.Step();
            Host.Step();

            Assert.Contains(timer.timeText.text, new[] { "1 : 59", "1 : 58" });
            Assert.Contains(energy.timeText.text, new[] { "1 : 59", "1 : 58" });
            // The paused timer was paused before the sleep and resumed after it. It still reads
            // its full two minutes, so paused time is not counted.
            Assert.Equal("2 : 0", paused.timeText.text);
            EventHandler.OnLevelFail.RemoveListener(failed);
            Assert.Equal(1, fails);
            Assert.Equal("0 : 0", zero.timeText.text);
        }
    }
}
