/*
 * Drives the splash, main menu and gameplay scenes as a player would. Each test loads or registers
 * a scene, calls the scripts' button handlers and advances time with Host.Step or Host.Run.
 * Results are read from PlayerPrefs, UI object states, the active scene name and the
 * AdsPlugin.Instance.adsShown counter. Most tests finish by requiring that no exception was
 * recorded by the host. GamePlayTests helpers pick the level through the static
 * MainMenuScript.selectedLevelIndex before loading, so that value must be set first.
 */
using System.Collections.Generic;
using System.Linq;
using HWRWeaponSystem;
using Invector.CharacterController;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SplashTests : GameTest
    {
        [Fact]
        public void SplashWaitsTwoSecondsFillsTheSliderThenLoadsItsScene()
        {
            bool loaded = false;
            Slider slider = null;
            // The target scene is registered with a callback that only flips a flag. This lets the
            // test see exactly when the splash triggers the load.
            Host.RegisterScene("MainMenu", 0, () => loaded = true);
            Host.RegisterScene("Splash", -1, () =>
            {
                SplashScript splash = Add<SplashScript>("Splash");
                splash.levelName = "MainMenu";
                splash.loadingSlider = slider = Add<Slider>("Slider");
            });
            Host.LoadScene("Splash");

            // For the first two seconds the slider stays at 0. Within the next 0.06 seconds it is
            // partly filled without loading. It reaches 0.9, to three decimals, and loads by about
            // 2.26 seconds.
            Host.Run(2f);
            Assert.Equal(0f, slider.value);
            Host.Run(0.06f);
            Assert.True(slider.value > 0f && slider.value < 0.9f);
            Assert.False(loaded);
            Host.Run(0.2f);
            Assert.Equal(0.9f, slider.value, 3);
            Assert.True(loaded);
            Assert.Empty(Host.exceptions);
        }
    }

    public class MainMenuTests : GameTest
    {
        static MainMenuScript Menu()
        {
            Load("MainMenu");
            return Find<MainMenuScript>();
        }

        /// <summary>
        /// activeSelf reads the object's own flag and ignores whether its parents are active.
        /// </summary>
        static bool Active(string name)
        {
            return Host.Find(name).activeSelf;
        }

        [Fact]
        public void SceneChangerLoadsMenuGameAndEndByBuildIndexAndExitQuits()
        {
            // The test starts in the End scene. Each scene change takes effect only on the next
            // frame, hence a step after every call except quitting, which is requested at once.
            Load("End");
            Find<SceneChanger>().MenuScene();
            Host.Step();
            Assert.Equal("MainMenu", Host.activeScene);
            Find<SceneChanger>().EndScene();
            Host.Step();
            Assert.Equal("End", Host.activeScene);
            Find<SceneChanger>().ExitApp();
            Assert.True(Host.quitRequested);
            Find<SceneChanger>().GameScene();
            Host.Step();
            Assert.Equal("GamePlay", Host.activeScene);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void CharactersWrapShowPriceAndCoinsAndUnlockForCoinsBeforeGoingOn()
        {
            MainMenuScript menu = Menu();
            // Loading the menu the first time writes 1 as the unlocked level count. Character 0
            // shows as already owned while no currency is held.
            Assert.Equal(1, PlayerPrefs.GetInt("UnlockedLevel"));
            Assert.Equal("Purchased", menu.priceText.text);
            Assert.Equal("You Have: 0", menu.totalEarning.text);
            Assert.False(menu.unlockButton.activeSelf);

            PlayerPrefs.SetInt("TotalCurrency", 2500);
            // Moving left from index 0 wraps to 3, and moving right from 3 later wraps to 0. This
            // menu therefore cycles through four characters in both directions.
            menu.LeftRightButton(-1);
            Assert.Equal(3, MainMenuScript.selectedCharacterIndex);
            Assert.Equal("Drone", menu.bumbleBeeMaterials.mainTexture.name);
            Assert.Equal("2000", menu.priceText.text);
            Assert.Equal("You Have: 2500", menu.totalEarning.text);
            // The unlock button appears only for a character that is not owned while the held 2500
            // covers the 2000 price.
            Assert.True(menu.unlockButton.activeSelf);

            menu.UnlockCharacterButton();
            Assert.True(menu.unlockCharacterDialog.activeSelf);
            // Confirming deducts the price, 2500 - 2000 = 500. The character then shows as
            // purchased, which lets Next reach level selection.
            menu.UnlockDialogYesButton();
            Assert.Equal(500, PlayerPrefs.GetInt("TotalCurrency"));
            Assert.Equal("Purchased", menu.priceText.text);
            Assert.Equal("You Have: 500", menu.totalEarning.text);
            menu.CharacterSelectionNextButton();
            Assert.True(menu.levelSelectionPanel.activeSelf);
            Assert.False(menu.characterSelectionPanel.activeSelf);

            menu.LeftRightButton(1);
            Assert.Equal(0, MainMenuScript.selectedCharacterIndex);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void LockedCharacterNeedsTheFullPriceAndBlocksGoingOn()
        {
            MainMenuScript menu = Menu();
            // With 0 currency held, the unlock button shows the not-enough-money panel instead of
            // the confirm dialog.
            menu.UnlockCharacterButton();
            Assert.True(menu.notEnoughMoney.activeSelf);
            Assert.False(menu.unlockCharacterDialog.activeSelf);

            menu.notEnoughMoney.SetActive(false);
            // Character 1 is tried with 499 and then 500. The dialog opens only at 500, so the
            // full price is required.
            PlayerPrefs.SetInt("TotalCurrency", 499);
            menu.LeftRightButton(1);
            menu.UnlockCharacterButton();
            Assert.True(menu.notEnoughMoney.activeSelf);
            Assert.False(menu.unlockCharacterDialog.activeSelf);
            menu.PlayButton();
            // Next is refused while the current character is still locked, and the character panel
            // stays open.
            menu.CharacterSelectionNextButton();
            Assert.False(menu.levelSelectionPanel.activeSelf);
            Assert.True(menu.characterSelectionPanel.activeSelf);

            PlayerPrefs.SetInt("TotalCurrency", 500);
            menu.UnlockCharacterButton();
            Assert.True(menu.unlockCharacterDialog.activeSelf);
        }

        [Fact]
        public void LevelChoiceOpensUnlockedButtonsOutlinesOneAndLoadsGamePlayAfterAnAd()
        {
            MainMenuScript menu = Menu();
            menu.PlayButton();
            Assert.False(menu.mainMenuPanel.activeSelf);
            Assert.True(menu.characterSelectionPanel.activeSelf);

            // With 3 levels unlocked, buttons 0 to 2 are clickable with their first child (the
            // lock overlay) hidden. Button 3 onward stays locked with the overlay shown.
            PlayerPrefs.SetInt("UnlockedLevel", 3);
            menu.SetLevelButton();
            Assert.True(menu.levelButton[2].interactable);
            Assert.False(menu.levelButton[2].transform.GetChild(0).gameObject.activeSelf);
            Assert.False(menu.levelButton[3].interactable);
            Assert.True(menu.levelButton[3].transform.GetChild(0).gameObject.activeSelf);

            // Selecting twice must leave only the last choice outlined among all ten buttons.
            menu.SetLevel(1);
            menu.SetLevel(2);
            Assert.Equal(2, MainMenuScript.selectedLevelIndex);
            Assert.Equal(new[] { 2 }, Enumerable.Range(0, 10).Where(i => menu.levelButton[i].GetComponent<Outline>().enabled));

            int ads = AdsPlugin.Instance.adsShown;
            Slider slider = menu.loadingSlider;
            // Loading starts at once, but the scene stays MainMenu while the slider fills. By 0.14
            // seconds it reaches 0.9, one ad has been counted and GamePlay is active.
            menu.LevelSelectionNextButton();
            Assert.True(menu.loading.activeSelf);
            Host.Run(0.04f);
            Assert.Equal("MainMenu", Host.activeScene);
            Assert.True(slider.value > 0f && slider.value < 0.9f);
            Host.Run(0.1f);
            Assert.Equal(0.9f, slider.value, 3);
            Assert.Equal(ads + 1, AdsPlugin.Instance.adsShown);
            Assert.Equal("GamePlay", Host.activeScene);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void PurchasesGoUnpaidToBillingWhileGrantsSetPrefsAndHideOwnedItems()
        {
            MainMenuScript menu = Menu();
            // Store purchases and restores only reach the billing log without payment, so no level
            // or unlock-all preference changes and the unlock-all item stays visible.
            menu.BuyInappp("unlock_all");
            menu.ReStoreAds();
            Assert.True(Logged("purchase of unlock_all was not paid"));
            Assert.True(Logged("no purchases to restore"));
            Assert.Equal(1, PlayerPrefs.GetInt("UnlockedLevel"));
            Assert.Equal(0, PlayerPrefs.GetInt("Unlockall"));
            Assert.True(Active("UnlockAllItem"));

            // RemoveAds grants directly, setting its preference and hiding only its own store
            // item.
            menu.RemoveAds();
            Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds"));
            Assert.False(Active("RemoveAdsItem"));
            Assert.True(Active("UnlockAllItem"));

            // Unlock-all sets every level, the character flags and button 9 to usable, and hides
            // the character unlock button and its store item.
            menu.UnlockAll();
            Assert.Equal(10, PlayerPrefs.GetInt("UnlockedLevel"));
            Assert.Equal(1, PlayerPrefs.GetInt("unlockalllevel"));
            Assert.Equal(1, PlayerPrefs.GetInt("UnlockedAllCharacter"));
            Assert.Equal(1, PlayerPrefs.GetInt("Character3"));
            Assert.True(menu.levelButton[9].interactable);
            Assert.False(menu.unlockButton.activeSelf);
            Assert.False(Active("UnlockAllItem"));

            // Clearing RemoveAds and reloading checks that item visibility is rebuilt from
            // preferences on load. Remove-ads reappears while unlock-all stays hidden because its
            // preferences remain set.
            PlayerPrefs.SetInt("RemoveAds", 0);
            Load("MainMenu");
            Assert.True(Active("RemoveAdsItem"));
            Assert.False(Active("UnlockAllItem"));
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void EscapeOpensOneExitDialogWithOneAdAndTheExtrasReachTheirServices()
        {
            MainMenuScript menu = Menu();
            int ads = AdsPlugin.Instance.adsShown;
            // Escape is held across several frames for 0.1 seconds, yet only one exit dialog and
            // one ad are expected.
            Host.HoldKey(KeyCode.Escape, true);
            Host.Run(0.1f);
            Assert.True(menu.exitDialog.activeSelf);
            Assert.Equal(ads + 1, AdsPlugin.Instance.adsShown);

            // Links and rewarded videos are only logged by the host, so the test checks the log
            // lines.
            menu.OpenLink("https://example.com/game");
            menu.ShowRewardedVideo();
            Assert.True(Logged("OpenURL: https://example.com/game"));
            Assert.True(Logged("would show a rewarded video"));
            menu.ExitGameYesButton();
            Assert.True(Host.quitRequested);
            Assert.Empty(Host.exceptions);
        }
    }

    public class GamePlayTests : GameTest
    {
        /// <summary>
        /// The level index is static and read by the gameplay scene on load, so it is set before
        /// loading. Past the objective means waiting 5 seconds for the objective dialog and
        /// pressing OK so time runs again.
        /// </summary>
        static GameManager Play(int level, bool pastObjective = true)
        {
            MainMenuScript.selectedLevelIndex = level;
            Load("GamePlay");
            GameManager game = Find<GameManager>();
            if (pastObjective)
            {
                Host.Run(5f);
                game.ObjectiveDialogOkButton();
            }
            return game;
        }

        /// <summary>
        /// Every object in the scene carrying the attacker script, in scene order.
        /// </summary>
        static List<AiScript> Attackers()
        {
            return Host.SceneObjects().Select(g => g.GetComponent<AiScript>()).Where(a => a != null).ToList();
        }

        /// <summary>
        /// 1000 damage is enough to kill each attacker. The level-complete panel must appear
        /// between 4.9 and 5.1 seconds after the last kill.
        /// </summary>
        static void Win(GameManager game)
        {
            foreach (AiScript attacker in Attackers())
            {
                attacker.TakeDamge(new vDamage { damageValue = 1000 });
            }
            Host.Run(4.9f);
            Assert.False(game.levelComplete.activeSelf);
            Host.Run(0.2f);
            Assert.True(game.levelComplete.activeSelf);
        }

        static vThirdPersonController Player(GameManager game)
        {
            return game.levelManager.playerTransfrom.GetComponent<vThirdPersonController>();
        }

        [Fact]
        public void LevelStartSpawnsTheAttackersOnOneSetPlacesThePlayerAndFreezesOnTheObjective()
        {
            GameManager game = Play(2, false);
            LevelManager levels = game.levelManager;
            // The chosen spawn set is found by matching its camera to the level camera, which
            // identifies the one set that was used.
            int set = levels.levelWayPointAndSpawnPoints.FindIndex(s => s.levelCamera == levels.levelCamera);
            SpawnPoints points = levels.levelWayPointAndSpawnPoints[set];
            List<Transform> waypoints = Enumerable.Range(0, 4).Select(i => points.waypointParent.GetChild(i)).ToList();
            Assert.Equal(points.playerInitPoint.position, levels.playerTransfrom.position);
            Assert.True(levels.levelCamera.activeSelf);
            List<AiScript> attackers = Attackers();
            Assert.Equal(3, attackers.Count);
            // All three attackers share the chosen set's first four waypoints, each starts within
            // 0.5 units of one of them, and the off-screen markers track them in the same order.
            Assert.All(attackers, a => Assert.Equal(waypoints, a.wayPoint));
            Assert.All(attackers, a => Assert.Contains(waypoints, w => Vector3.Distance(w.position, a.transform.position) < 0.5f));
            Assert.Equal(attackers.Select(a => a.transform), game.offscreen.targets.Select(t => t.target));
            // Level index 2 runs for 180 seconds.
            Assert.Equal(180f, game.levelTimeSlider.maxValue);

            Host.Run(4.9f);
            Assert.False(game.objectiveDialog.activeSelf);
            Host.Run(0.2f);
            Assert.True(game.objectiveDialog.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("Destroy all 3 attackers", game.objectiveText.text);
            // While the objective dialog is open, time scale is 0, so the level timer must not
            // move during a further second.
            float left = game.levelTimeSlider.value;
            Host.Run(1f);
            Assert.Equal(left, game.levelTimeSlider.value);

            game.ObjectiveDialogOkButton();
            Assert.Equal(1f, Time.timeScale);
            Assert.False(levels.levelCamera.activeSelf);
            Assert.Equal(1f, game.gamePlayUI.alpha);
            Assert.True(game.tpsCamera.enabled);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void AttackersPatrolInALoopChaseAndFireThenDieOnceAndAreRemovedAfterTwoSeconds()
        {
            GameManager game = Play(1);
            AiScript attacker = Attackers()[0];
            WeaponController weapon = attacker.GetComponentInChildren<WeaponController>();
            // The raised speed lets a full patrol loop fit in 250 frames. The trail records a
            // waypoint index on arrival, skipping repeats, so "01230" shows the route returns to
            // the first waypoint.
            attacker.moveSpeed = 50f;
            string trail = "";
            int patrolShots = weapon.shots.Sum();
            for (int frame = 0; frame < 250; frame++)
            {
                Host.Step();
                int near = attacker.wayPoint.FindIndex(w => Vector3.Distance(w.position, attacker.transform.position) < 1f);
                if (near >= 0 && !trail.EndsWith(near.ToString()))
                {
                    trail += near;
                }
            }
            Assert.Contains("01230", trail);
            // No shots are fired while only patrolling.
            Assert.Equal(patrolShots, weapon.shots.Sum());

            Transform player = game.levelManager.playerTransfrom;
            // With the player placed 20 units away, the attacker closes to between 9 and about 10
            // units within half a second and starts firing.
            player.position = attacker.transform.position + new Vector3(20f, 0f, 0f);
            int shots = weapon.shots.Sum();
            Host.Run(0.5f);
            Assert.InRange(Vector3.Distance(attacker.transform.position, player.position), 9f, 10.01f);
            Assert.True(weapon.shots.Sum() > shots);

            // 40 damage leaves 60 of 100 on the health bar. The next 60 kills, and the extra 60
            // must not trigger a second death; the explosion is added as the last child.
            attacker.TakeDamge(new vDamage { damageValue = 40 });
            Host.Step();
            Assert.Equal(60f, attacker.healthSlider.value);
            attacker.TakeDamge(new vDamage { damageValue = 60 });
            attacker.TakeDamge(new vDamage { damageValue = 60 });
            Assert.True(attacker.isdead);
            Assert.Equal("Explosion(Clone)", attacker.transform.GetChild(attacker.transform.childCount - 1).name);
            shots = weapon.shots.Sum();
            // A dead attacker stops firing and is destroyed about two seconds after death: still
            // present at 1.9 seconds, gone by 2.1. Unity's == null reports destroyed objects as
            // null.
            Host.Run(1.9f);
            Assert.False(attacker == null);
            Assert.Equal(shots, weapon.shots.Sum());
            Host.Run(0.2f);
            Assert.True(attacker == null);
            // One of this level's two attackers is left, so its marker remains and no
            // level-complete appears.
            Assert.Single(game.offscreen.targets);
            Host.Run(5f);
            Assert.False(game.levelComplete.activeSelf);

            // Once the player's health drops to 3, the remaining attacker fires no shots even 5
            // units away.
            Player(game).currentHealth = 3f;
            Host.Step();
            weapon = Attackers()[0].GetComponentInChildren<WeaponController>();
            player.position = weapon.transform.position + new Vector3(5f, 0f, 0f);
            shots = weapon.shots.Sum();
            Host.Run(0.1f);
            Assert.Equal(shots, weapon.shots.Sum());
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void LowHealthOrTimeOutFailsWithARevivedAndRestoredOrAFailDialog()
        {
            GameManager game = Play(0);
            float left = game.levelTimeSlider.value;
            Host.Run(1f);
            // The level timer slider counts down one unit per second of play, checked to one
            // decimal.
            Assert.Equal(left - 1f, game.levelTimeSlider.value, 1);

            int ads = AdsPlugin.Instance.adsShown;
            // A player health of 5 opens the revive dialog and stops time. One ad is counted
            // within the next half second.
            Player(game).currentHealth = 5f;
            Host.Step();
            Assert.True(game.reveiveDialog.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Host.Run(0.5f);
            Assert.Equal(ads + 1, AdsPlugin.Instance.adsShown);
            // Reviving logs a rewarded video, restores health to 500 and stamina to 200, resets
            // the timer to 120, closes the dialog and restarts time.
            game.ReviveYesButton();
            Assert.True(Logged("would show a rewarded video"));
            Assert.Equal(500f, Player(game).currentHealth);
            Assert.Equal(200f, Player(game).currentStamina);
            Assert.Equal(120f, game.levelTimeSlider.value);
            Assert.False(game.reveiveDialog.activeSelf);
            Assert.Equal(1f, Time.timeScale);

            // Near-zero time runs out within 0.04 seconds and opens the revive dialog again.
            // Unlike the first opening, no ad is counted before declining leads to the failed
            // panel.
            game.levelTimeSlider.value = 0.01f;
            Host.Run(0.04f);
            Assert.True(game.reveiveDialog.activeSelf);
            ads = AdsPlugin.Instance.adsShown;
            Host.Run(0.5f);
            game.ReviveNoButton();
            Host.Run(0.5f);
            Assert.False(game.reveiveDialog.activeSelf);
            Assert.True(game.levelFailed.activeSelf);
            Assert.Equal(ads, AdsPlugin.Instance.adsShown);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void KillingAllAttackersCompletesThePaysUnlocksTheNextLevelAndNextLoadsIt()
        {
            // Level index 2 is the highest unlocked of 3, so winning it should raise the unlocked
            // count to 4. The 300 reward lands on top of the 50 held, giving 350.
            PlayerPrefs.SetInt("UnlockedLevel", 3);
            PlayerPrefs.SetInt("TotalCurrency", 50);
            GameManager game = Play(2);
            int ads = AdsPlugin.Instance.adsShown;
            Win(game);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(ads + 1, AdsPlugin.Instance.adsShown);
            Assert.Equal("300", game.earningText.text);
            Assert.Equal(350, PlayerPrefs.GetInt("TotalCurrency"));
            Assert.Equal(4, PlayerPrefs.GetInt("UnlockedLevel"));
            Assert.True(game.nextButton.activeSelf);
            Assert.False(game.rateUsDialog.activeSelf);

            // Next advances the static level index and reloads gameplay. The new level index 3
            // runs for 210 seconds.
            game.NextButtonClick();
            Assert.Equal(3, MainMenuScript.selectedLevelIndex);
            Assert.True(game.loading.activeSelf);
            Host.Run(2.2f);
            Assert.NotSame(game, Find<GameManager>());
            Assert.Equal(210f, Find<GameManager>().levelTimeSlider.maxValue);
            Host.Run(5f);
            Find<GameManager>().ObjectiveDialogOkButton();
            Win(Find<GameManager>());
            // The rate-us dialog is not shown after the first win above, but appears after winning
            // level index 3.
            Assert.True(Find<GameManager>().rateUsDialog.activeSelf);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void WinningALowerLevelUnlocksNothingAndTheLastLevelHidesNext()
        {
            PlayerPrefs.SetInt("UnlockedLevel", 3);
            // Winning index 0 while 3 levels are unlocked leaves the count at 3.
            Win(Play(0));
            Assert.Equal(3, PlayerPrefs.GetInt("UnlockedLevel"));

            PlayerPrefs.SetInt("UnlockedLevel", 10);
            GameManager game = Play(9);
            Win(game);
            // On the last level, index 9, Next is hidden and calling it anyway keeps the index at
            // 9.
            Assert.False(game.nextButton.activeSelf);
            Assert.Equal(10, PlayerPrefs.GetInt("UnlockedLevel"));
            game.NextButtonClick();
            Assert.Equal(9, MainMenuScript.selectedLevelIndex);
            // The DefaultValues flag is set before reloading the menu, so the saved count of 10 is
            // expected to survive and button 9 stays usable.
            PlayerPrefs.SetInt("DefaultValues", 1);
            Load("MainMenu");
            Find<MainMenuScript>().SetLevelButton();
            Assert.True(Find<MainMenuScript>().levelButton[9].interactable);
        }

        [Fact]
        public void OnlyTheFirstPauseOfALoadShowsAnAdAndResumeRunsTimeAgain()
        {
            GameManager game = Play(0);
            int ads = AdsPlugin.Instance.adsShown;
            // Pausing stops time and resuming restores it. Across two pauses in one load only one
            // ad is counted.
            game.PauseButtonClick();
            Assert.True(game.pauseDialog.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            game.Resume();
            Assert.False(game.pauseDialog.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            game.PauseButtonClick();
            Assert.Equal(ads + 1, AdsPlugin.Instance.adsShown);

            // A fresh load counts the next pause's ad again.
            game = Play(0);
            game.PauseButtonClick();
            Assert.Equal(ads + 2, AdsPlugin.Instance.adsShown);
            Assert.Empty(Host.exceptions);
        }
    }
}
