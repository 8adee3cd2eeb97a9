/*
 * Drives the menu and gameplay scenes of the stage system end to end through a test host. It loads
 * scenes, calls menu and gameplay components directly, and asserts on UI state, saved progress,
 * log lines and ad counts. The helpers at the top look up chapter data, the enemy tanks of the
 * active level, and run a full menu-to-gameplay stage selection. Tests that check persistence call
 * Host.Reset with the data path and reload Menu, so progress is read back from storage rather than
 * from live objects. Most tests end by asserting that the host recorded no exceptions.
 */
using System.Collections.Generic;
using System.Linq;
using DevGameArchitecture;
using HWRWeaponSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using StageLevelManager = DevGameArchitecture.LevelManager;

namespace Game.Tests
{
    /// <summary>The second menu and its stages, through the example's Menu and Gameplay scenes.</summary>
    public class StageTests : GameTest
    {
        /// <summary>
        /// Reads chapter data through the GameDataManager singleton. Tests change its objectives
        /// and stages directly to set up state before a panel opens, and they read it back after
        /// gameplay.
        /// </summary>
        static Chapter Chapter(int id)
        {
            return GameDataManager.instance.GetChapterByID(id);
        }

        /// <summary>
        /// Returns the damage component of the enemy at the given index in the level that
        /// LevelsHandler marks active, so it only works once Gameplay is loaded. The tests use
        /// indexes 0 and 1, and killing both of those tanks completes a stage.
        /// </summary>
        static TankDamageManager Tank(int index)
        {
            return Find<LevelsHandler>().activeLevel.enemiesInLevel[index].GetComponent<TankDamageManager>();
        }

        /// <summary>Chooses a stage in the menu as the player does, then starts Gameplay.</summary>
        static void PlayStage(int chapter, int stage)
        {
            Load("Menu");
            StoryManager story = Find<StoryManager>();
            // The chapter is opened before the stage because OpenChapterStage takes a stage number
            // within the chapter currently shown. It saves both numbers to PrefsHandler, and
            // Gameplay then activates that level.
            story.OpenNextChapter(chapter);
            story.OpenChapterStage(stage);
            Load("Gameplay");
        }

        /// <summary>
        /// Checks each stage button against the count of unlocked stages: indexes below `unlocked`
        /// must be interactable, use the unlocked sprite, show child 0 and hide child 1, and every
        /// later index must be the reverse. With unlocked = 2, buttons 0 and 1 count as open and 2
        /// onward as locked; with 0, every button is locked.
        /// </summary>
        static void AssertStageButtons(StoryManager story, List<GameObject> buttons, int unlocked)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                bool open = i < unlocked;
                Assert.Equal(open, buttons[i].GetComponent<Button>().interactable);
                // Assert.Same compares sprite references, so a different sprite object with the
                // same image would not pass.
                Assert.Same(open ? story.unlockedStageSprite : story.lockedStageSprite, buttons[i].GetComponent<Image>().sprite);
                Assert.Equal(open, buttons[i].transform.GetChild(0).gameObject.activeSelf);
                Assert.Equal(!open, buttons[i].transform.GetChild(1).gameObject.activeSelf);
            }
        }

        /// <summary>
        /// Starts from a fresh save, so chapter 1 has only its first stage open and chapter 2 has
        /// none.
        /// </summary>
        [Fact]
        public void StoryPanelShowsChaptersStagesAndObjectivesAndOpensAStageWithAnAd()
        {
            Load("Menu");
            StoryManager story = Find<StoryManager>();
            Assert.True(story.gameObject.activeSelf);
            Assert.Equal("The Coast", story.chapterNameText.text);
            Assert.Equal("CHAPTER 1", story.chapterNoText.text);
            Assert.Equal("Kill 10 enemies", story.chapterObjective1HeadingText.text);
            // Progress text is the objective target minus its progress: 10 - 0 gives "10 to go"
            // here, and after two kills it reads "8 to go".
            Assert.Equal("10 to go", story.chapterObjective1ProgressText.text);
            Assert.Equal("5 to go", story.chapterObjective3ProgressText.text);
            Assert.Equal(0f, story.chapterObjective2ProgressBar.fillAmount);
            AssertStageButtons(story, story.chapter1StagesImages, 1);

            story.OpenNextChapter(2);
            Assert.Equal("The Deep", story.chapterNameText.text);
            Assert.Equal("CHAPTER 2", story.chapterNoText.text);
            Assert.Equal("20 to go", story.chapterObjective1ProgressText.text);
            Assert.True(story.chapter02Panel.activeSelf);
            Assert.False(story.chapter01Panel.activeSelf);
            // Chapter 2 hides the next button and shows the previous one; going back to chapter 1
            // flips both.
            Assert.True(story.prevChapterButton.gameObject.activeSelf);
            Assert.False(story.nextChapterButton.gameObject.activeSelf);
            AssertStageButtons(story, story.chapter2StagesImages, 0);

            story.OpenNextChapter(1);
            Assert.False(story.prevChapterButton.gameObject.activeSelf);
            Assert.True(story.nextChapterButton.gameObject.activeSelf);
            Assert.True(story.chapter01Panel.activeSelf);
            // A horizontal scroll value of 0.8 moves the displayed chapter to 2 and logs the
            // scroll, even though chapter 1's panel was the last one opened by OpenNextChapter.
            story.ScrollViewValue(new Vector2(0.8f, 0f));
            Assert.Equal("The Deep", story.chapterNameText.text);
            Assert.True(Logged("Scroll To Chapter:2"));

            // The ad count is sampled first, so exactly one ad can be attributed to opening the
            // stage.
            int ads = AdsAnalyticsManager.instance.adsShown;
            // The method is called directly, so chapter 2's stage buttons showing as locked does
            // not stop it. It saves chapter 2, the one the scroll selected, with stage 3, and
            // switches the menu from the story panel to the stage panel.
            story.OpenChapterStage(3);
            Assert.Equal(2, PrefsHandler.GetInstance().CURRENT_PLAYING_CHAPTER);
            Assert.Equal(3, PrefsHandler.GetInstance().CURRENT_PLAYING_STAGE);
            MainMenuManager menu = Find<MainMenuManager>();
            Assert.True(menu.stagePanel.activeSelf);
            Assert.False(menu.storyPanel.activeSelf);
            Assert.Equal(ads + 1, AdsAnalyticsManager.instance.adsShown);
            Assert.Empty(Host.exceptions);
        }

        // An objective's count, hidden once reached, must show again for a chapter that has not reached it.
        [Fact]
        public void ObjectiveCountShowsAgainOnAChapterThatHasNotReachedIt()
        {
            Load("Menu");
            StoryManager story = Find<StoryManager>();
            // Progress equal to the target of 10 counts as reached, which hides the count text and
            // fills the bar to 1.
            Chapter(1).chapterObjectives[0].objectiveProgress = 10;
            story.OpenNextChapter(1);
            Assert.False(story.chapterObjective1ProgressText.enabled);
            Assert.Equal(1f, story.chapterObjective1ProgressBar.fillAmount);

            // Chapter 2 needs 20 kills and has none, so its text must be enabled again; the
            // assertion message names the failure it guards against.
            story.OpenNextChapter(2);
            Assert.Equal("20 to go", story.chapterObjective1ProgressText.text);
            Assert.True(story.chapterObjective1ProgressText.enabled, "chapter 2's \"20 to go\" stays hidden");
        }

        [Fact]
        public void StagePanelShowsTheSavedStageWithAStarPerObjectiveAndReloadsOnEachOpen()
        {
            Load("Menu");
            // Index 1 is stage 2. Star 0 stands for survival and star i + 1 for objective i, so
            // survived plus objective 2 achieved gives stars at positions 0 and 3.
            Stage second = Chapter(1).chapterStages[1];
            second.survived = true;
            second.chapterObjectives[2].objectiveAchieved = true;
            Find<StoryManager>().OpenChapterStage(2);

            StageManager stage = Find<StageManager>();
            Assert.Equal("Stage 1-2", stage.stageNameText.text);
            Assert.Equal("Destroy the tanks of stage 2 and survive.", stage.stageDiscriptionText.text);
            Assert.Equal("2", stage.stageNoText.text);
            Assert.Equal("CHAPTER 1", stage.chapterNoText.text);
            Assert.Equal("Survive", stage.stageObjective1HeadingText.text);
            // The four objective headings after "Survive" come from the stage's objectives in
            // order.
            Assert.Equal(new[] { "1 drone kill", "1 lizard kill", "1 minigun kill", "1 rocket kill" },
                new[] { stage.stageObjective2HeadingText, stage.stageObjective3HeadingText, stage.stageObjective4HeadingText, stage.stageObjective5HeadingText }.Select(t => t.text));
            Assert.Equal(new[] { true, false, false, true, false }, stage.stageObjective1Image.Select(i => i.sprite == stage.completeStar));

            MainMenuManager menu = Find<MainMenuManager>();
            // Going back and opening stage 1 checks that the panel is rebuilt from that stage's
            // data and does not keep stage 2's stars.
            menu.BackGame();
            Find<StoryManager>().OpenChapterStage(1);
            Assert.Equal("Stage 1-1", stage.stageNameText.text);
            Assert.All(stage.stageObjective1Image, i => Assert.Same(stage.incompleteStar, i.sprite));
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void MenuOpensOnePanelAtATimeWithAButtonSoundAndLoadsGameplay()
        {
            Load("Menu");
            MainMenuManager menu = Find<MainMenuManager>();
            AudioSource sfx = SoundManager.instance.sfxAudioSource;
            // These seven panels must be mutually exclusive. The currency panel, the character
            // object and the loading panel are checked separately.
            GameObject[] panels = { menu.storyPanel, menu.stagePanel, menu.weaponSelectionPanel, menu.weaponDetailPanel, menu.storePanel, menu.weaponsPanel, menu.settingsPanel };
            // Asserts that only the given panel is active and that the button sound is playing,
            // then stops the sound so the next check needs a fresh play.
            void Only(GameObject open)
            {
                Assert.All(panels, p => Assert.Equal(p == open, p.activeSelf));
                Assert.True(sfx.isPlaying);
                Assert.Equal("Button", sfx.clip.name);
                sfx.Stop();
            }

            Assert.True(menu.storyPanel.activeSelf);
            Find<StoryManager>().OpenChapterStage(1);
            Only(menu.stagePanel);
            menu.OpenWeaponSectionPanel();
            Only(menu.weaponSelectionPanel);
            menu.OpenWeaponDetailPanel();
            Only(menu.weaponDetailPanel);
            menu.OpenStorePanel();
            Only(menu.storePanel);
            menu.OpenSettingsPanel();
            Only(menu.settingsPanel);
            menu.OpenWeaponsPanel();
            Only(menu.weaponsPanel);
            // The weapons panel holds two tabs as children: opening it shows child 1, and
            // OpenBoostsPanel switches to child 0.
            Assert.True(menu.weaponsPanel.transform.GetChild(1).gameObject.activeSelf);
            Assert.False(menu.weaponsPanel.transform.GetChild(0).gameObject.activeSelf);
            menu.OpenBoostsPanel();
            Assert.True(menu.weaponsPanel.transform.GetChild(0).gameObject.activeSelf);
            Assert.False(menu.weaponsPanel.transform.GetChild(1).gameObject.activeSelf);

            menu.OpenCurrencyPanel();
            Assert.True(menu.currencyPanel.activeSelf);
            menu.CloseCurrencyPanel();
            Assert.False(menu.currencyPanel.activeSelf);
            menu.OpenCharacterSelectionPanel();
            // Character selection hides the menu's own object and shows the character object, and
            // CharacterSelected reverses both.
            Assert.False(menu.thisObject.activeSelf);
            Assert.True(menu.characterObject.activeSelf);
            menu.CharacterSelected();
            Assert.True(menu.thisObject.activeSelf);
            Assert.False(menu.characterObject.activeSelf);
            Assert.True(menu.removeAdsButton.gameObject.activeSelf);
            menu.HideRemoveads();
            Assert.False(menu.removeAdsButton.gameObject.activeSelf);

            // LoadScene hides the side buttons and shows the loading bar. After 0.04 s the fill is
            // partway, between 0.2 and 0.9, and by 0.24 s in total Gameplay is the active scene.
            menu.LoadScene();
            Assert.False(menu.sideButtonsPanel.activeSelf);
            Assert.True(menu.loadingPanel.activeSelf);
            Host.Run(0.04f);
            Assert.InRange(menu.loadingFillImageBar.fillAmount, 0.2f, 0.9f);
            Host.Run(0.2f);
            Assert.Equal("Gameplay", Host.activeScene);
            Assert.Empty(Host.exceptions);
        }

        // The back key per menu state; store, links and quit.
        [Fact]
        public void BackKeyStepsBackPerStateAndTogglesTheQuitDialogWithOneAd()
        {
            Load("Menu");
            MainMenuManager menu = Find<MainMenuManager>();
            // One Escape press followed by a host step, so the component's per-frame update reads
            // the key.
            void Back()
            {
                Host.PressKey(KeyCode.Escape);
                Host.Step();
            }

            Find<StoryManager>().OpenChapterStage(1);
            menu.OpenWeaponSectionPanel();
            int ads = AdsAnalyticsManager.instance.adsShown;
            // From weapon selection, Escape steps back to stage detail and then to stage selection
            // with no ad. The third press opens the exit dialog with one ad, and the fourth closes
            // it without another.
            Back();
            Assert.Equal(MainMenuHandler.MenuState.StageDetail, menu.menuState);
            Assert.True(menu.stagePanel.activeSelf);
            Assert.False(menu.weaponSelectionPanel.activeSelf);
            Back();
            Assert.Equal(MainMenuHandler.MenuState.StageSelection, menu.menuState);
            Assert.True(menu.storyPanel.activeSelf);
            Assert.False(menu.stagePanel.activeSelf);
            Assert.Equal(ads, AdsAnalyticsManager.instance.adsShown);
            Back();
            Assert.True(menu.gameExitPanel.activeSelf);
            Assert.Equal(ads + 1, AdsAnalyticsManager.instance.adsShown);
            Back();
            Assert.False(menu.gameExitPanel.activeSelf);
            Assert.Equal(ads + 1, AdsAnalyticsManager.instance.adsShown);

            // These calls are checked only through host log lines and the quit flag: the store
            // purchase ends unpaid and there is nothing to restore.
            menu.OpenMoreAppsLink();
            Assert.True(Logged("OpenURL: " + AdsAnalyticsManager.instance.moreAppsLink));
            menu.BuyItem();
            Assert.True(Logged("purchase of remove_ads was not paid"));
            menu.RestorePurchases();
            Assert.True(Logged("no purchases to restore"));
            menu.QuitApplication();
            Assert.True(Host.quitRequested);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void CharacterChoiceWrapsMovesTheCameraAndOnlyTheCommittedOneIsSpawned()
        {
            Load("Menu");
            // The chooser moves the camera along x to 0, 5 or 10 for the three players. From 0,
            // prev wraps to 10, next wraps back to 0, and a second next lands on 5, which is
            // player 1.
            GameManagement choice = Find<GameManagement>();
            Assert.True(Host.Find("PlayerImage0").activeSelf);
            Assert.False(Host.Find("PlayerImage1").activeSelf);
            choice.prevPlayer();
            Assert.Equal(10f, choice.cam.transform.position.x);
            choice.nextPlayer();
            Assert.Equal(0f, choice.cam.transform.position.x);
            choice.nextPlayer();
            Assert.Equal(5f, choice.cam.transform.position.x);
            // Saving before Commit leaves currentPlayer at 0, so browsing alone changes nothing
            // saved. After Commit the save stores the shown player, index 1.
            choice.SaveCurrentPlayer();
            Assert.Equal(0, PlayerPrefs.GetInt("currentPlayer", 0));
            choice.Commit();
            choice.SaveCurrentPlayer();

            Load("Gameplay");
            // Gameplay activates only the committed player's object and its canvas.
            Assert.Equal(new[] { false, true, false }, new[] { "Player0", "Player1", "Player2" }.Select(n => Host.Find(n).activeSelf));
            Assert.True(Host.Find("PlayerCanvas1").activeSelf);

            // Reloading Menu restores the chooser to the saved player: image 1 shows and the
            // camera sits at x = 5.
            Load("Menu");
            Assert.True(Host.Find("PlayerImage1").activeSelf);
            Assert.False(Host.Find("PlayerImage0").activeSelf);
            Assert.Equal(5f, Find<GameManagement>().cam.transform.position.x);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void WeaponTilesFillPrimaryThenSecondaryAndATappedSlotEmptiesAndTurnsRunOff()
        {
            Load("Menu");
            WeaponSelectionViewManager view = Find<WeaponSelectionViewManager>();
            // Tiles are read in child order. The Tap expectations below fix their ids: MiniGun 1,
            // RocketLauncher 2, Laser 3.
            WeaponSelectionItemManager[] tiles = Enumerable.Range(0, view.weaponContentPanel.transform.childCount)
                .Select(i => view.weaponContentPanel.transform.GetChild(i).GetComponent<WeaponSelectionItemManager>()).ToArray();
            Assert.Equal(new[] { "MiniGun", "RocketLauncher", "Laser" }, tiles.Select(t => t.weaponNameText.text));
            // Returns the weapon id held in a slot panel's first child, or 0 when the slot is
            // empty.
            int Slot(GameObject panel)
            {
                return panel.transform.childCount == 0 ? 0 : panel.transform.GetChild(0).GetComponent<WeaponPreviewItemManager>().GetWeaponID();
            }
            // Selects once, steps a frame, then checks both slots. The run button is interactable
            // and the hint text hidden only when both slots are filled.
            void Tap(WeaponSelectionItemManager tile, int primary, int secondary)
            {
                tile.SelectThisWeapon();
                Host.Step();
                Assert.Equal(primary, Slot(view.primaryWeaponPanel));
                Assert.Equal(secondary, Slot(view.secondaryWeaponPanel));
                bool both = primary != 0 && secondary != 0;
                Assert.Equal(both, view.runButton.interactable);
                Assert.Equal(!both, view.weaponsText.gameObject.activeSelf);
            }

            // MiniGun fills primary, then Rocket fills secondary, and Laser with both slots full
            // changes nothing. Tapping the primary preview empties it, and tapping Rocket again
            // empties secondary, giving 0, 0. Laser then fills the empty primary, MiniGun fills
            // secondary, and tapping MiniGun once more empties it.
            Tap(tiles[0], 1, 0);
            Tap(tiles[1], 1, 2);
            Tap(tiles[2], 1, 2);
            Tap(view.primaryWeaponPanel.transform.GetChild(0).GetComponent<WeaponPreviewItemManager>(), 0, 2);
            Tap(tiles[1], 0, 0);
            Tap(tiles[2], 3, 0);
            Tap(tiles[0], 3, 1);
            Tap(tiles[0], 3, 0);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void GameplayActivatesTheStageChosenInTheMenuAndSpawnsThePlayerWithItsTimer()
        {
            Load("Menu");
            StoryManager story = Find<StoryManager>();
            story.OpenNextChapter(2);
            story.OpenChapterStage(3);
            // Goes through the menu's loading flow instead of Load. The extra step after the 0.2 s
            // lets the level activation run.
            Find<MainMenuManager>().LoadScene();
            Host.Run(0.2f);
            Host.Step();

            Assert.Equal("Gameplay", Host.activeScene);
            StageLevelManager stage = Find<LevelsHandler>().activeLevel;
            Assert.Equal("Chapter2Stage3", stage.name);
            // Exactly one level object is active, and it is the chosen chapter 2, stage 3.
            Assert.Equal(new[] { stage.gameObject }, Host.SceneObjects().Where(g => g.GetComponent<StageLevelManager>() != null && g.activeSelf));
            GameObject player = Host.Find("Player0");
            Assert.True(player.activeSelf);
            // The player is spawned at the active level's starting position.
            Assert.Equal(stage.levelStartingPosition.position, player.transform.position);
            Assert.Equal(3, Find<TimerHandler>().minutesToRefill);
            // The refill timer starts at 3 minutes, shown as "3 : 0" with unpadded seconds.
            Assert.Equal("3 : 0", Find<TimerHandler>().timeText.text);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void DebugModeOverridesAndSavesTheStageToLoad()
        {
            // Loads Gameplay without Menu, so the debug fields can be set before LevelsHandler's
            // first step. With debugMode on, its chapter and stage choice wins over the saved one
            // and is written to prefs.
            Scenes.Register();
            Host.LoadScene("Gameplay");
            LevelsHandler levels = Find<LevelsHandler>();
            levels.debugMode = true;
            levels.chapterNo = eChapters.Chapter02;
            levels.stageNo = eChapterStage.Stage05;
            Host.Step();

            Assert.Equal("Chapter2Stage5", levels.activeLevel.name);
            // Chapter 1 stage 1's object stays inactive, so only the debug choice is active.
            Assert.False(Host.Find("Chapter1Stage1").activeSelf);
            Assert.Equal(2, PrefsHandler.GetInstance().CURRENT_PLAYING_CHAPTER);
            Assert.Equal(5, PrefsHandler.GetInstance().CURRENT_PLAYING_STAGE);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void PlayerFormsSwapWithTheirCamerasAndTheDefaultCameraComesOnAfterCompletion()
        {
            Load("Gameplay");
            PlayerTransformationHandler forms = Find<PlayerTransformationHandler>();
            // Lists the five lizard objects, the five drone objects and the default camera. The
            // lizard set must match the argument, the drone set its opposite, and the default
            // camera must be off.
            void Shows(bool lizard)
            {
                Assert.Equal(new[] { lizard, lizard, lizard, lizard, lizard, !lizard, !lizard, !lizard, !lizard, !lizard, false },
                    new[] { forms.playerLizardPrefab, forms.lizardCamera, forms.lizardControllsPanel, forms.shiftToDroneButton.gameObject, forms.lizardShootingButton.gameObject,
                        forms.playerDronePrefab, forms.droneCamera, forms.droneControllsPanel, forms.shiftToLizardButton.gameObject, forms.droneShootingButton.gameObject, forms.defaultCamera }.Select(g => g.activeSelf));
            }
            Transform start = Make("StartPoint").transform;
            start.position = new Vector3(5, 0, 7);

            // LizardToDrone places the drone 20 units above the start point, taking (5, 0, 7) to
            // (5, 20, 7); DroneToLizard places the lizard at the point itself.
            forms.SetCurrentLevelTransform(PlayerTransformation.LizardToDrone, start);
            Shows(false);
            Assert.Equal(new Vector3(5, 20, 7), forms.playerDronePrefab.transform.position);
            forms.SetCurrentLevelTransform(PlayerTransformation.DroneToLizard, start);
            Shows(true);
            Assert.Equal(start.position, forms.playerLizardPrefab.transform.position);

            // Each call switches to the other form and logs the matching full-screen movie as the
            // last log line.
            forms.TransformPlayer();
            Shows(false);
            Assert.Equal(new Vector3(5, 20, 7), forms.playerDronePrefab.transform.position);
            Assert.Equal("PlayFullScreenMovie: LizardToDrone.mp4", Host.log.Last());
            forms.TransformPlayer();
            Shows(true);
            Assert.Equal("PlayFullScreenMovie: DroneToLizard.mp4", Host.log.Last());

            // Killing both tanks completes the level. The default camera comes on between 2.9 s
            // and 3.1 s later, and the lizard camera and object are turned off.
            Tank(0).ApplyDamage(100);
            Tank(1).ApplyDamage(100);
            Host.Run(2.9f);
            Assert.False(forms.defaultCamera.activeSelf);
            Host.Run(0.2f);
            Assert.True(forms.defaultCamera.activeSelf);
            Assert.False(forms.lizardCamera.activeSelf);
            Assert.False(forms.playerLizardPrefab.activeSelf);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void TankTakesHitsPlusExtraDamageAndItsKillIsSentOnceEvenIfHitAgain()
        {
            Load("Gameplay");
            StageLevelManager stage = Find<LevelsHandler>().activeLevel;
            ObjectiveUpdaterManager objectives = Find<ObjectiveUpdaterManager>();
            TankDamageManager tank = Tank(0);
            Material rim = tank.transform.GetChild(0).GetComponent<MeshRenderer>().materials[0];
            // extraDamage is added to each hit: 35 + 5 = 40 taken from 100 leaves 60, and the bar
            // scale is 0.6.
            tank.extraDamage = 5;

            tank.gameObject.SendMessage("ApplyDamage", 35);
            Assert.Equal(60, tank.currentHealth);
            Assert.Equal(0.6f, tank.fillBar.transform.localScale.x, 3);
            Assert.True(Logged("PlayClipAtPoint: TankHit"));
            // A hit flashes the rim white, and after 0.22 s it is back to black.
            Assert.Equal(Color.white, rim.GetColor("_RimColor"));
            Host.Run(0.22f);
            Assert.Equal(Color.black, rim.GetColor("_RimColor"));

            // 55 + 5 = 60 brings health from 60 to 0 with the rocket launcher, so the kill counts
            // once as a rocket kill. The later rocket-bullet hit and the plain hit on the dead
            // tank add no kill.
            tank.ApplyDamage(55, NonConsumableWeaponTypes.RocketLauncher);
            tank.ApplyDamage(50, NonConsumableWeaponTypes.OneTimeRocketBullet);
            tank.gameObject.SendMessage("ApplyDamage", 50);
            Assert.Equal(1, stage.deadEnemiesCounter);
            Assert.Equal(new[] { 1, 1, 0 }, new[] { objectives.totalKillsCounter, objectives.rocketKillsCounter, objectives.miniGunKillsCounter });
            Assert.False(tank.fillBar.transform.parent.gameObject.activeSelf);
            Assert.NotNull(Host.Find("TankExplosion(Clone)"));
            // After 3.1 s the tank is destroyed. Unity's overloaded == makes a destroyed object
            // compare equal to null, which Assert.Null would not detect.
            Host.Run(3.1f);
            Assert.True(tank == null);
            // Only one of the two tanks is dead, so stage 1 is not yet survived.
            Assert.False(Chapter(1).chapterStages[0].survived);

            // With its fill bar removed, the second tank still takes damage, and its kill
            // completes the stage.
            Tank(1).fillBar = null;
            Tank(1).ApplyDamage(100);
            Assert.Equal(2, stage.deadEnemiesCounter);
            Assert.True(Chapter(1).chapterStages[0].survived);
            Assert.Empty(Host.exceptions);
        }

        // The failed level adds to the chapter objectives only.
        [Fact]
        public void TorpedoesLaunchEveryTwentySecondsHomeOnThePlayerAndFailTheLevelAtZeroHealth()
        {
            // One tank is killed so the level keeps running. The first torpedo appears between
            // 19.9 s and 20.1 s, reaches Player0 within 10 s, and takes 25 health, leaving 75.
            PlayStage(1, 1);
            PlayerHealthHandler health = Find<PlayerHealthHandler>();
            Tank(0).ApplyDamage(100);
            Host.Run(19.9f);
            Assert.Null(Host.Find("Torpedo(Clone)"));
            Host.Run(0.2f);
            Assert.True(Logged("Torpedo Launched"));
            Assert.NotNull(Host.Find("Torpedo(Clone)"));
            Host.Run(10f);
            Assert.Null(Host.Find("Torpedo(Clone)"));
            Assert.True(Logged("Bullet Collision :Player0"));
            Assert.Equal(75f, health.currentHealth);
            Assert.Equal(0.75f, health.healthProgressBar.fillAmount, 3);

            // Three more 25-point hits bring 75 down to 0.
            Host.Run(60f);
            Assert.Equal(0f, health.currentHealth);
            // Reset and reload read progress from storage. The single kill stays in the chapter
            // objectives, while the failed stage is not survived, keeps zero per-stage progress
            // and leaves stage 2 locked.
            Host.Reset(dataPath);
            Load("Menu");
            Chapter chapter = Chapter(1);
            Assert.Equal(new[] { 1, 0, 1 }, chapter.chapterObjectives.Select(o => o.objectiveProgress));
            Assert.False(chapter.chapterStages[0].survived);
            Assert.All(chapter.chapterStages[0].chapterObjectives, o => Assert.Equal(0, o.objectiveProgress));
            Assert.False(chapter.chapterStages[1].stageUnlocked);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void CompletedStageCountsKillsByWeaponAndFormUnlocksTheNextStageAndSurvivesARestart()
        {
            // One tank dies to the rocket launcher after one form change, and the other to the
            // rocket bullet after changing back. The step lets completion be saved before the
            // reset.
            PlayStage(1, 1);
            PlayerTransformationHandler forms = Find<PlayerTransformationHandler>();
            forms.TransformPlayer();
            Tank(0).ApplyDamage(100, NonConsumableWeaponTypes.RocketLauncher);
            forms.TransformPlayer();
            Tank(1).ApplyDamage(100, NonConsumableWeaponTypes.OneTimeRocketBullet);
            Host.Step();

            Host.Reset(dataPath);
            Load("Menu");
            Chapter chapter = Chapter(1);
            // Two kills give "8 to go" against the target of 10, and only stage 2 is newly
            // unlocked, so two buttons are open.
            Assert.Equal(new[] { 2, 1, 1 }, chapter.chapterObjectives.Select(o => o.objectiveProgress));
            Assert.True(chapter.chapterStages[0].survived);
            Assert.All(chapter.chapterStages[0].chapterObjectives, o => Assert.True(o.objectiveAchieved));
            Assert.Equal(new[] { true, true, false, false, false }, chapter.chapterStages.Select(s => s.stageUnlocked));
            StoryManager story = Find<StoryManager>();
            Assert.Equal("8 to go", story.chapterObjective1ProgressText.text);
            AssertStageButtons(story, story.chapter1StagesImages, 2);
            Assert.Empty(Host.exceptions);
        }

        // The last stage of a chapter unlocks the next chapter's first stage; the last chapter's ends clean.
        [Fact]
        public void LastStageOfAChapterUnlocksTheNextChaptersFirstStage()
        {
            // Stage 5 is the last of chapter 1. Completing it unlocks chapter 2's first stage
            // only, and completing chapter 2's stage 5 must finish without exceptions.
            PlayStage(1, 5);
            Tank(0).ApplyDamage(100);
            Tank(1).ApplyDamage(100);
            Assert.True(Chapter(1).chapterStages[4].survived);
            Assert.Equal(new[] { true, false }, Chapter(2).chapterStages.Take(2).Select(s => s.stageUnlocked));

            PlayStage(2, 5);
            Tank(0).ApplyDamage(100);
            Tank(1).ApplyDamage(100);
            Assert.True(Chapter(2).chapterStages[4].survived);
            Assert.Empty(Host.exceptions);
        }
    }
}
