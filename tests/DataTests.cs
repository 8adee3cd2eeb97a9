using System.Collections.Generic;
using System.Threading;
using DevGameArchitecture;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class DataTests : GameTest
    {
        static Chapter NewChapter(int id, string name)
        {
            return new Chapter
            {
                chapterID = id,
                chapterName = name,
                chapterStages = new List<Stage> { new Stage { stageID = 1, stageUnlocked = id == 1 }, new Stage { stageID = 2 } },
                chapterObjectives = new List<ChapterObjective>()
            };
        }

        static GameDataManager BuildChapters()
        {
            ChapterObjectivesObject asset = ScriptableObject.CreateInstance<ChapterObjectivesObject>();
            asset.chapterList = new List<Chapter> { NewChapter(1, "One"), NewChapter(2, "Two") };
            GameDataManager manager = null;
            Host.Build(() =>
            {
                manager = Add<GameDataManager>("Data");
                manager.chapterObjectives = asset;
            });
            return manager;
        }

        static NonConsumableWeapon Weapon(int id, string name, int chapter, int parts)
        {
            List<NonConsumableWeaponsLevel> levels = new List<NonConsumableWeaponsLevel>();
            for (int i = 1; i <= 3; i++)
            {
                levels.Add(new NonConsumableWeaponsLevel { partsRequired = 10 * i, upgradeCost = 100 * i });
            }
            levels[0].currentParts = parts;
            levels[1].currentParts = 4;
            return new NonConsumableWeapon { ID = id, weaponName = name, currentLevelNo = 1, chapterNo = chapter, weaponLevelsList = levels };
        }

        // Coins, inventory and the selection view, woken in that order as the menu scene does.
        static WeaponsInventoryManager BuildInventory(out TextMeshProUGUI coinsText, out GameObject tiles)
        {
            WeaponsInventoryManager inventory = null;
            TextMeshProUGUI text = null;
            GameObject content = null;
            Host.Build(() =>
            {
                CoinsManager coins = Add<CoinsManager>("Coins");
                coins.gameplayCoinsTexts = new[] { null, text = Add<TextMeshProUGUI>("CoinsText") };
                inventory = Add<WeaponsInventoryManager>("Inventory");
                inventory.nonConsumableWeapons = ScriptableObject.CreateInstance<NonConsumableWeaponsObject>();
                inventory.nonConsumableWeapons.nonConsumableWeaponsList = new List<NonConsumableWeapon> { Weapon(1, "MiniGun", 1, 12), Weapon(2, "Rocket", 2, 5) };
                inventory.nonConsumableWeaponParts = ScriptableObject.CreateInstance<NonConsumableWeaponPartsObject>();
                inventory.nonConsumableWeaponParts.nonConsumableWeaponPartsList = new List<NonConsumableWeaponParts>
                {
                    new NonConsumableWeaponParts { ID = 1, weaponPartsCurrentPrice = 50, weaponPartsUpgradeFactor = 1.5f },
                    new NonConsumableWeaponParts { ID = 2, weaponPartsCurrentPrice = 10, weaponPartsUpgradeFactor = 1f }
                };
                inventory.consumableBoosts = ScriptableObject.CreateInstance<ConsumableBoostsObject>();
                inventory.consumableBoosts.consumableBoostsList = new List<ConsumableBoosts>
                {
                    new ConsumableBoosts { ID = 1, weaponID = 1, boostCurrentPrice = 40, boostUpgradeFactor = 0.5f },
                    new ConsumableBoosts { ID = 2, weaponID = 1, availableQuantity = 2 }
                };
                inventory.nonConsumableWeaponsUI = ScriptableObject.CreateInstance<NonConsumableWeaponsUIObject>();
                inventory.nonConsumableWeaponsUI.nonConsumableWeaponsUIList = new List<NonConsumableWeaponsUI> { new NonConsumableWeaponsUI { ID = 1, weaponIcon = new Sprite("MiniGunIcon") } };
                WeaponSelectionViewManager view = Add<WeaponSelectionViewManager>("View");
                view.weaponContentPanel = content = Make("Content");
                WeaponSelectionItemManager tile = Add<WeaponSelectionItemManager>("Tile");
                tile.weaponNameText = Add<TextMeshProUGUI>("Name", tile.gameObject);
                tile.weaponIcon = Add<Image>("Icon", tile.gameObject);
                view.weaponSelectionItem = Host.Prefab(tile.gameObject);
            });
            Host.Step();
            coinsText = text;
            tiles = content;
            return inventory;
        }

        [Fact]
        public void GameDataManagerSeedsFromTheAssetThenKeepsSavedChangesAcrossARestart()
        {
            GameDataManager data = BuildChapters();
            Assert.Same(data, GameDataManager.instance);
            Assert.Equal(2, data.GetTotalChaptersCount());
            Assert.False(data.GetChapterByID(2).chapterStages[0].stageUnlocked);

            data.UnLockNextChapterFirstStage(2);
            Chapter renamed = NewChapter(1, "Renamed");
            data.UpdateChapterByID(1, renamed);
            Assert.Same(renamed, data.GetChapterByID(1));
            data.UpdateChaptersDataToDatabase();
            Application.Quit();

            Host.Reset(dataPath);
            data = BuildChapters();
            Assert.Equal("Renamed", data.GetChapterByID(1).chapterName);
            Assert.True(data.GetChapterByID(2).chapterStages[0].stageUnlocked);
        }

        [Fact]
        public void GameDataManagerIgnoresChapterIdsPastTheCountOrWithoutAChapter()
        {
            GameDataManager data = BuildChapters();
            data.UnLockNextChapterFirstStage(3);
            data.UnLockNextChapterFirstStage(0);
            data.UpdateChapterByID(7, NewChapter(7, "Ghost"));

            Assert.Equal(2, data.GetTotalChaptersCount());
            Assert.Null(data.GetChapterByID(7));
            Assert.False(data.GetChapterByID(2).chapterStages[0].stageUnlocked);
        }

        [Fact]
        public void WeaponsInventoryBuildsUpgradesAndBuysBoostsForCoinsThenLoadsTheSave()
        {
            List<string> events = new List<string>();
            System.Action<int> built = id => events.Add("build " + id);
            System.Action<int> boost = id => events.Add("boost " + id);
            EventHandler.OnWeaponBuild.AddListener(built);
            EventHandler.OnBoostPurchased.AddListener(boost);
            try
            {
                WeaponsInventoryManager inventory = BuildInventory(out TextMeshProUGUI coins, out GameObject tiles);
                Assert.Same(inventory, WeaponsInventoryManager.instance);
                Assert.Equal(1, inventory.GetNonConsumableWeaponByName("MiniGun").ID);
                Assert.Equal("Rocket", Assert.Single(inventory.GetListOfNonConsumableWeaponsByChapterID(2)).weaponName);
                Assert.Equal(2, inventory.GetSumofConsumableBoostByWeaponID(1));

                inventory.BuildWeapon(1);
                inventory.UpgradeWeapon(1);
                inventory.UpdateWeaponBoostsInventory(1, 1);

                Assert.Equal("MiniGun", tiles.transform.GetChild(0).GetComponent<WeaponSelectionItemManager>().weaponNameText.text);
                Assert.Equal("360", coins.text);
                Assert.Equal(new[] { "build 1", "build 1", "boost 1" }, events);

                Host.Reset(dataPath);
                inventory = BuildInventory(out coins, out tiles);
                NonConsumableWeapon weapon = inventory.GetNonConsumableWeaponByID(1);
                Assert.True(weapon.isBuild);
                Assert.Equal(2, weapon.currentLevelNo);
                Assert.Equal(2, weapon.weaponLevelsList[0].currentParts);
                Assert.Equal(1, tiles.transform.childCount);
                Assert.Equal(1, inventory.GetConsumableBoostByID(1).availableQuantity);
                Assert.Equal(60, inventory.GetConsumableBoostByWeaponIDAndBoostID(1, 1).boostCurrentPrice);
                Assert.Equal("360", coins.text);
            }
            finally
            {
                EventHandler.OnWeaponBuild.RemoveListener(built);
                EventHandler.OnBoostPurchased.RemoveListener(boost);
            }
        }

        [Fact]
        public void UpgradeWeaponPartsCarriesOnlyAnExcessToTheNextLevelAndRaisesThePartsPrice()
        {
            int purchases = 0;
            System.Action counted = () => purchases++;
            EventHandler.OnPartsPerchased.AddListener(counted);
            try
            {
                WeaponsInventoryManager inventory = BuildInventory(out TextMeshProUGUI coins, out GameObject tiles);
                inventory.UpgradeWeaponParts(1, 5);
                inventory.UpgradeWeaponParts(2, 5);

                Assert.Equal(2, purchases);
                Assert.Equal("440", coins.text);
                Host.Reset(dataPath);
                inventory = BuildInventory(out coins, out tiles);
                List<NonConsumableWeaponsLevel> over = inventory.GetNonConsumableWeaponByID(1).weaponLevelsList;
                List<NonConsumableWeaponsLevel> exact = inventory.GetNonConsumableWeaponByID(2).weaponLevelsList;
                Assert.Equal(new[] { 17, 7 }, new[] { over[0].currentParts, over[1].currentParts });
                Assert.Equal(new[] { 10, 4 }, new[] { exact[0].currentParts, exact[1].currentParts });
                Assert.Equal(75, inventory.GetNonConsumableWeaponPartsByID(1).weaponPartsCurrentPrice);
            }
            finally
            {
                EventHandler.OnPartsPerchased.RemoveListener(counted);
            }
        }

        [Fact]
        public void CoinsStaminaAndHungerStartFromDefaultsAndKeepSavedValuesAfterARestart()
        {
            CoinsManager coins = null;
            StaminaHandler stamina = null;
            HungerHandler hunger = null;
            System.Action build = () => Host.Build(() =>
            {
                coins = Add<CoinsManager>("Coins");
                coins.gameplayCoinsTexts = new[] { Add<TextMeshProUGUI>("Text") };
                stamina = Add<StaminaHandler>("Stamina");
                stamina.staminaProgressBar = Add<Image>("StaminaBar");
                stamina.staminaProgressBar.fillAmount = 0.3f;
                hunger = Add<HungerHandler>("Hunger");
                hunger.hungerProgressBar = Add<Image>("HungerBar");
                hunger.hungerProgressBar.fillAmount = 0.6f;
            });
            build();
            Host.Step();
            Assert.Equal("500", coins.gameplayCoinsTexts[0].text);
            Assert.Equal(0.3f, stamina.PLAYER_CURRENT_STAMINA);
            Assert.Equal(0.6f, hunger.PLAYER_CURRENT_HUNGER);

            coins.AddCoins(20);
            coins.SubtractCoins(5);
            Assert.Equal("515", coins.gameplayCoinsTexts[0].text);
            stamina.PLAYER_CURRENT_STAMINA = 0.8f;
            hunger.PLAYER_CURRENT_HUNGER = 0.25f;

            Host.Reset(dataPath);
            build();
            Host.Step();
            Assert.Same(coins, CoinsManager.coinsManagerInstance);
            Assert.Equal("515", coins.gameplayCoinsTexts[0].text);
            Assert.Equal(0.8f, stamina.PLAYER_CURRENT_STAMINA);
            Assert.Equal(0.25f, hunger.PLAYER_CURRENT_HUNGER);
        }

        [Fact]
        public void TimersCountDownByTheClockAndPausedTimeIsNotCounted()
        {
            TimerHandler timer = null;
            TimerHandler paused = null;
            EnergyHandler energy = null;
            Host.Build(() =>
            {
                timer = Add<TimerHandler>("Timer");
                timer.timeText = Add<TextMeshProUGUI>("TimerText");
                paused = Add<TimerHandler>("Paused");
                paused.timeText = Add<TextMeshProUGUI>("PausedText");
                energy = Add<EnergyHandler>("Energy");
                energy.timeText = Add<Text>("EnergyText");
                timer.minutesToRefill = paused.minutesToRefill = energy.minutesToRefill = 2;
            });
            timer.StartTimer();
            paused.StartTimer();
            energy.StartTimer();
            Host.Step();
            Assert.Equal("2 : 0", timer.timeText.text);
            Assert.Equal("2 : 0", energy.timeText.text);

            paused.PauseTimer();
            Thread.Sleep(1100);
            paused.ResumeTimer();
            Host.Step();
            Host.Step();

            Assert.Contains(timer.timeText.text, new[] { "1 : 59", "1 : 58" });
            Assert.Contains(energy.timeText.text, new[] { "1 : 59", "1 : 58" });
            Assert.Equal("2 : 0", paused.timeText.text);
        }

        [Fact]
        public void TimerSendsLevelFailOnceAtZeroUntilStartedAgain()
        {
            int fails = 0;
            System.Action failed = () => fails++;
            EventHandler.OnLevelFail.AddListener(failed);
            try
            {
                TimerHandler timer = null;
                Host.Build(() =>
                {
                    timer = Add<TimerHandler>("Timer");
                    timer.timeText = Add<TextMeshProUGUI>("Text");
                });
                timer.StartTimer();
                Host.Run(0.1f);
                Assert.Equal(1, fails);
                Assert.Equal("0 : 0", timer.timeText.text);

                timer.StartTimer();
                Host.Run(0.1f);
                Assert.Equal(2, fails);
            }
            finally
            {
                EventHandler.OnLevelFail.RemoveListener(failed);
            }
        }
    }
}
