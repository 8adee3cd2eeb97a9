// The game's scenes, built in code as Unity's scene files would build them: each object with the
// inspector values its scripts use. Missing art is a blank placeholder: an empty Sprite, Texture
// or AudioClip with a name. Build indices 0 MainMenu, 1 GamePlay, 2 End; then Splash, Menu and
// Gameplay.
using System;
using System.Collections.Generic;
using System.Linq;
using DevGameArchitecture;
using HWRWeaponSystem;
using Invector.CharacterController;
using Ralnetia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using StageLevelManager = DevGameArchitecture.LevelManager;

public static class Scenes
{
    /// <summary>
    /// Each scene is registered with a builder method and a build index: MainMenu, GamePlay and End
    /// take 0 to 2, and the other three take -1.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("MainMenu", 0, MainMenu);
        Host.RegisterScene("GamePlay", 1, GamePlay);
        // The End scene holds only a SceneChanger object.
        Host.RegisterScene("End", 2, () => Add<SceneChanger>("SceneChanger"));
        Host.RegisterScene("Splash", -1, Splash);
        Host.RegisterScene("Menu", -1, Menu);
        Host.RegisterScene("Gameplay", -1, Gameplay);
        // Fully qualified to tell this ScriptableObject apart from the SoundHandler component that
        // MainMenu adds.
        DevGameArchitecture.SoundHandler sounds = ScriptableObject.CreateInstance<DevGameArchitecture.SoundHandler>();
        // Two placeholder clips: the first named after SoundsEnum.Button, the second "Music".
        sounds.gameSoundsList = new List<AudioClip> { new AudioClip(SoundsEnum.Button.ToString()), new AudioClip("Music") };
        // Registered as a named resource instead of being placed in any scene.
        Host.RegisterResource("SoundHandler", sounds);
    }

    static GameObject Go(string name, GameObject parent = null, bool active = true)
    {
        // Every object these builders create goes through Go, so name, parent and active state are
        // set in one place.
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // With worldPositionStays false, the object keeps its local transform values instead
            // of its world placement.
            go.transform.SetParent(parent.transform, false);
        }
        // Activation is set after parenting; an object left active under an inactive parent still
        // stays hidden until that parent is activated.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Creates a fresh object and returns the component added to it; the object is reached through
    /// the component's gameObject.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
    {
        return Go(name, parent, active).AddComponent<T>();
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        // The label text stays empty unless one is given.
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    static TextMeshProUGUI Tmp(string name, GameObject parent)
    {
        return Add<TextMeshProUGUI>(name, parent);
    }

    static Button Btn(string name, GameObject parent, bool active = true)
    {
        return Add<Button>(name, parent, active);
    }

    static T Prefab<T>(string name) where T : Component
    {
        // The component goes on the object Host.Prefab returns, so templates that scripts copy use
        // this helper rather than Add.
        return Host.Prefab(Go(name)).AddComponent<T>();
    }

    static void Splash()
    {
        SplashScript splash = Add<SplashScript>("Splash");
        // Has to match a registered scene name; here it is the scene at build index 0.
        splash.levelName = "MainMenu";
        // The slider is a root object, not placed under any canvas.
        splash.loadingSlider = Add<Slider>("LoadingSlider");
    }

    static void MainMenu()
    {
        // Panels hang under this canvas, and all of them except MainMenuPanel start inactive.
        GameObject canvas = Go("Canvas");
        MainMenuScript menu = Add<MainMenuScript>("MainMenu");
        menu.mainMenuPanel = Go("MainMenuPanel", canvas);
        menu.characterSelectionPanel = Go("CharacterSelectionPanel", canvas, false);
        menu.unlockButton = Go("UnlockButton", menu.characterSelectionPanel);
        menu.priceText = Label("PriceText", menu.characterSelectionPanel);
        menu.totalEarning = Label("TotalEarning", menu.characterSelectionPanel);
        menu.unlockCharacterDialog = Go("UnlockCharacterDialog", canvas, false);
        menu.notEnoughMoney = Go("NotEnoughMoney", canvas, false);
        menu.levelSelectionPanel = Go("LevelSelectionPanel", canvas, false);
        // Ten buttons, Level1 to Level10, matching the ten levels GamePlay defines; each starts
        // non-interactable, with a disabled Outline and a Lock child.
        menu.levelButton = new Button[10];
        for (int i = 0; i < 10; i++)
        {
            menu.levelButton[i] = Btn("Level" + (i + 1), menu.levelSelectionPanel);
            menu.levelButton[i].interactable = false;
            menu.levelButton[i].gameObject.AddComponent<Outline>().enabled = false;
            Go("Lock", menu.levelButton[i].gameObject);
        }
        menu.loading = Go("Loading", canvas, false);
        menu.loadingSlider = Add<Slider>("LoadingSlider", menu.loading);
        menu.exitDialog = Go("ExitDialog", canvas, false);
        // Four prices and four textures, one pair per character in the same order; the first
        // character costs 0.
        menu.prices = new[] { 0, 500, 1000, 2000 };
        menu.characterTextures = new[] { new Texture("BumbleBee"), new Texture("Hornet"), new Texture("Wasp"), new Texture("Drone") };
        menu.bumbleBeeMaterials = new Material { name = "BumbleBeeMaterial" };
        // Each store item gets its own prefs key; "Unlockall" keeps that exact casing.
        Purchase("RemoveAdsItem", canvas, "RemoveAds");
        Purchase("UnlockAllItem", canvas, "Unlockall");
        Add<SceneChanger>("SceneChanger");
        SoundHandler sound = Add<SoundHandler>("Sound");
        // Four separate AudioSources share one object, one per sound role.
        sound.buttonClick = sound.gameObject.AddComponent<AudioSource>();
        sound.mainMenu = sound.gameObject.AddComponent<AudioSource>();
        sound.gameplay = sound.gameObject.AddComponent<AudioSource>();
        sound.falconFly = sound.gameObject.AddComponent<AudioSource>();
    }

    /// <summary>A store item that hides itself once its purchase flag is set.</summary>
    static void Purchase(string name, GameObject parent, string pref)
    {
        // The listener goes on eventsOnEnable, so firing that event deactivates the item's own
        // object; eventsOnDisable is left with no listeners.
        InvokeEvents item = Add<InvokeEvents>(name, parent);
        item.prefString = pref;
        item.eventsOnEnable = new UnityEngine.Events.UnityEvent();
        item.eventsOnDisable = new UnityEngine.Events.UnityEvent();
        item.eventsOnEnable.AddListener(() => item.gameObject.SetActive(false));
    }

    static void GamePlay()
    {
        GameObject player = Go("Player");
        // Tagged "Player" so that code searching by tag can find it.
        player.tag = "Player";
        player.AddComponent<vThirdPersonController>();

        // Explosion and Attacker are prefab templates; Weapon and HealthBar become children of the
        // Attacker template, so copies of it carry them.
        GameObject explosion = Host.Prefab(Go("Explosion"));
        AiScript attacker = Prefab<AiScript>("Attacker");
        attacker.onDeathExplosion = explosion;
        // The attacker has range 30 and shootRange 10, moves at 3 and starts with 100 health.
        attacker.range = 30;
        attacker.moveSpeed = 3;
        attacker.health = 100;
        attacker.shootRange = 10;
        Add<WeaponController>("Weapon", attacker.gameObject);
        Add<Slider>("HealthBar", attacker.gameObject);

        LevelManager levels = Add<LevelManager>("LevelManager");
        // playerTransfrom is used as the field is spelled.
        levels.playerTransfrom = player.transform;
        for (int set = 0; set < 2; set++)
        {
            GameObject waypoints = Go("Waypoints" + set);
            for (int i = 0; i < 4; i++)
            {
                // Four waypoints form a 40 by 40 square: set 0 gives (-20,0,20), (20,0,20),
                // (-20,0,60), (20,0,60), and set 1 shifts each one by 5 along x.
                Go("Waypoint" + i, waypoints).transform.position = new Vector3(i % 2 * 40 - 20 + set * 5, 0, i / 2 * 40 + 20);
            }
            GameObject start = Go("PlayerStart" + set);
            // Player starts are at (0,0,-20) for set 0 and (10,0,-20) for set 1, both south of the
            // waypoints.
            start.transform.position = new Vector3(set * 10, 0, -20);
            // Each set's level camera is created inactive.
            levels.levelWayPointAndSpawnPoints.Add(new SpawnPoints { waypointParent = waypoints.transform, playerInitPoint = start.transform, levelCamera = Go("LevelCamera" + set, null, false) });
        }
        // The manager's camera starts as set 0's camera.
        levels.levelCamera = levels.levelWayPointAndSpawnPoints[0].levelCamera;
        for (int i = 0; i < 10; i++)
        {
            // Ten levels: the attacker count cycles 1, 2, 3 (level 4 has 1 again) and every entry
            // points at the same Attacker prefab transform; time rises by 30 from 120 (level 10
            // gets 390) and earning by 100 (level 10 gets 1000).
            levels.levelInfo.Add(new LevelInfo
            {
                levelName = "Level " + (i + 1),
                aiAttackers = Enumerable.Repeat(attacker.transform, i % 3 + 1).ToArray(),
                levelObjective = "Destroy all " + (i % 3 + 1) + " attackers",
                levelTime = 120 + i * 30,
                levelEarning = 100 * (i + 1)
            });
        }

        GameObject canvas = Go("Canvas");
        GameManager game = Add<GameManager>("GameManager");
        game.levelManager = levels;
        game.offscreen = Add<OffScreenIndicator>("OffScreenIndicator");
        game.tpsCamera = Add<Camera>("TPSCamera");
        // The third-person camera starts disabled and the gameplay UI fully transparent.
        game.tpsCamera.enabled = false;
        game.gamePlayUI = Add<CanvasGroup>("GamePlayUI", canvas);
        game.gamePlayUI.alpha = 0;
        game.levelTimeSlider = Add<Slider>("LevelTimeSlider", game.gamePlayUI.gameObject);
        game.pauseDialog = Go("PauseDialog", canvas, false);
        game.levelComplete = Go("LevelComplete", canvas, false);
        game.earningText = Label("EarningText", game.levelComplete);
        // NextButton and EarningText sit under LevelComplete, which starts inactive.
        game.nextButton = Go("NextButton", game.levelComplete);
        game.levelFailed = Go("LevelFailed", canvas, false);
        game.rateUsDialog = Go("RateUsDialog", canvas, false);
        // reveiveDialog is the field's own spelling; the object itself is named ReviveDialog.
        game.reveiveDialog = Go("ReviveDialog", canvas, false);
        game.timeUpDialog = Go("TimeUpDialog", canvas, false);
        game.objectiveDialog = Go("ObjectiveDialog", canvas, false);
        game.objectiveText = Label("ObjectiveText", game.objectiveDialog);
        game.loading = Go("Loading", canvas, false);
        game.loadingSlider = Add<Slider>("LoadingSlider", game.loading);
        // The sound-effects source sits on the GameManager object itself.
        game.sfxAudioSource = game.gameObject.AddComponent<AudioSource>();
    }

    /// <summary>Two chapters of five stages; three objectives a chapter, four a stage.</summary>
    static void GameData()
    {
        // A fresh asset is built on each call, so Menu and Gameplay each get their own copy.
        ChapterObjectivesObject chapters = ScriptableObject.CreateInstance<ChapterObjectivesObject>();
        chapters.chapterList = new List<Chapter>();
        string[] names = { "The Coast", "The Deep" };
        for (int c = 1; c <= 2; c++)
        {
            Chapter chapter = new Chapter { chapterID = c, chapterName = names[c - 1], chapterStages = new List<Stage>() };
            // Targets scale with the chapter number: chapter 1 asks for 10, 5 and 5, and chapter 2
            // for 20, 10 and 10.
            chapter.chapterObjectives = new List<ChapterObjective>
            {
                Objective("Kill 10 enemies", ObjectiveType.TotalKills, 10 * c),
                Objective("Kill 5 as the drone", ObjectiveType.DroneKills, 5 * c),
                Objective("Kill 5 as the lizard", ObjectiveType.LizardKills, 5 * c)
            };
            for (int s = 1; s <= 5; s++)
            {
                // Only stage 1-1 starts unlocked. Each stage gets its own new list of four
                // single-kill objectives, so progress in one stage's list leaves the others
                // untouched.
                chapter.chapterStages.Add(new Stage
                {
                    stageID = s,
                    stageName = "Stage " + c + "-" + s,
                    stageDiscription = "Destroy the tanks of stage " + s + " and survive.",
                    stageUnlocked = c == 1 && s == 1,
                    chapterObjectives = new List<ChapterObjective>
                    {
                        Objective("1 drone kill", ObjectiveType.DroneKills, 1),
                        Objective("1 lizard kill", ObjectiveType.LizardKills, 1),
                        Objective("1 minigun kill", ObjectiveType.MiniGunKills, 1),
                        Objective("1 rocket kill", ObjectiveType.RocketLauncherKills, 1)
                    }
                });
            }
            chapters.chapterList.Add(chapter);
        }
        // The data asset goes on a new GameDataManager object in whichever scene called GameData.
        Add<GameDataManager>("GameDataManager").chapterObjectives = chapters;
    }

    static ChapterObjective Objective(string name, ObjectiveType type, int target)
    {
        return new ChapterObjective { objectiveName = name, objectiveType = type, objectiveTarget = target };
    }

    static CoinsManager Coins(params TextMeshProUGUI[] texts)
    {
        CoinsManager coins = Add<CoinsManager>("CoinsManager");
        // Texts are kept in the order passed: Menu passes two and Gameplay passes one.
        coins.gameplayCoinsTexts = texts;
        return coins;
    }

    static void Menu()
    {
        GameData();
        WeaponsInventoryManager inventory = Add<WeaponsInventoryManager>("WeaponsInventoryManager");
        // Five separate data assets; each one's list is created empty below and then filled per
        // weapon.
        inventory.nonConsumableWeapons = ScriptableObject.CreateInstance<NonConsumableWeaponsObject>();
        inventory.nonConsumableWeaponParts = ScriptableObject.CreateInstance<NonConsumableWeaponPartsObject>();
        inventory.nonConsumableWeaponsUI = ScriptableObject.CreateInstance<NonConsumableWeaponsUIObject>();
        inventory.consumableBoosts = ScriptableObject.CreateInstance<ConsumableBoostsObject>();
        inventory.consumableBoostsUI = ScriptableObject.CreateInstance<ConsumableBoostsUIObject>();
        string[] weapons = { "MiniGun", "RocketLauncher", "Laser", "Flamer" };
        inventory.nonConsumableWeapons.nonConsumableWeaponsList = new List<NonConsumableWeapon>();
        inventory.nonConsumableWeaponParts.nonConsumableWeaponPartsList = new List<NonConsumableWeaponParts>();
        inventory.nonConsumableWeaponsUI.nonConsumableWeaponsUIList = new List<NonConsumableWeaponsUI>();
        inventory.consumableBoosts.consumableBoostsList = new List<ConsumableBoosts>();
        inventory.consumableBoostsUI.consumableBoostsUIList = new List<ConsumableBoostsUI>();
        // IDs run from 1 to 4 and pick names with id - 1; each pass adds one entry with that ID to
        // all five lists.
        for (int id = 1; id <= weapons.Length; id++)
        {
            // isBuild holds for IDs 1 to 3, so Flamer starts unbuilt; MiniGun and RocketLauncher
            // belong to chapter 1 and the others to chapter 2. Each weapon has three levels
            // needing 10, 20 and 30 parts at costs of 100, 200 and 300.
            inventory.nonConsumableWeapons.nonConsumableWeaponsList.Add(new NonConsumableWeapon
            {
                ID = id,
                weaponName = weapons[id - 1],
                isBuild = id <= 3,
                currentLevelNo = 1,
                chapterNo = id <= 2 ? 1 : 2,
                weaponLevelsList = Enumerable.Range(1, 3).Select(level => new NonConsumableWeaponsLevel { partsRequired = 10 * level, upgradeCost = 100 * level }).ToList()
            });
            // Every weapon gets the same starting values: parts priced at 50 with factor 1.5, and
            // boosts priced at 20 with factor 0.5.
            inventory.nonConsumableWeaponParts.nonConsumableWeaponPartsList.Add(new NonConsumableWeaponParts { ID = id, weaponPartsCurrentPrice = 50, weaponPartsUpgradeFactor = 1.5f });
            inventory.nonConsumableWeaponsUI.nonConsumableWeaponsUIList.Add(new NonConsumableWeaponsUI { ID = id, weaponIcon = new Sprite(weapons[id - 1] + "Icon") });
            inventory.consumableBoosts.consumableBoostsList.Add(new ConsumableBoosts { ID = id, weaponID = id, boostCurrentPrice = 20, boostUpgradeFactor = 0.5f });
            inventory.consumableBoostsUI.consumableBoostsUIList.Add(new ConsumableBoostsUI { ID = id });
        }

        SoundManager sound = Add<SoundManager>("SoundManager");
        sound.sfxAudioSource = sound.gameObject.AddComponent<AudioSource>();
        sound.musicAudioSource = sound.gameObject.AddComponent<AudioSource>();

        GameObject canvas = Go("MenuCanvas");
        GameObject side = Go("SideButtonsPanel", canvas);
        // The currency panel starts inactive. Both panels hold an object named CoinsText, so
        // Program's Find returns the side one for "CoinsText", since active objects come first,
        // and the currency one for "CoinsText#2".
        GameObject currency = Go("CurrencyPanel", canvas, false);
        CoinsManager coins = Coins(Tmp("CoinsText", side), Tmp("CoinsText", currency));

        // The character root starts inactive, hiding the camera, characters and images built under
        // it.
        GameObject characterRoot = Go("CharacterSelection", null, false);
        MainMenuManager menu = Add<MainMenuManager>("MainMenuManager");
        // GameManagement shares the MainMenuManager's object; its from value is "menu" here and
        // "game" in Gameplay.
        GameManagement management = menu.gameObject.AddComponent<GameManagement>();
        management.from = "menu";
        management.cam = Go("MenuCamera", characterRoot);
        management.characters = new GameObject[3];
        management.playersImages = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            management.characters[i] = Go("Character" + i, characterRoot);
            // Characters stand 5 apart along x, at 0, 5 and 10.
            management.characters[i].transform.position = new Vector3(i * 5, 0, 0);
            management.playersImages[i] = Go("PlayerImage" + i, characterRoot);
        }
        menu.thisObject = canvas;
        menu.characterObject = characterRoot;
        menu.coinsManager = coins;
        menu.removeAdsProductID = "remove_ads";
        menu.sideButtonsPanel = side;
        menu.currencyPanel = currency;
        menu.removeAdsButton = Btn("RemoveAdsButton", side);
        menu.restoreButton = Btn("RestoreButton", side);
        menu.moreGamesButton = Btn("MoreGamesButton", side);
        menu.characterSelectionPanel = Go("CharacterSelectionPanel", canvas, false);
        menu.storePanel = Go("StorePanel", canvas, false);
        menu.weaponsPanel = Go("WeaponsPanel", canvas, false);
        Go("Boosts", menu.weaponsPanel);
        Go("Weapons", menu.weaponsPanel);
        menu.boostsPanel = Go("BoostsPanel", canvas, false);
        menu.weaponDetailPanel = Go("WeaponDetailPanel", canvas, false);
        menu.loadingPanel = Go("LoadingPanel", canvas, false);
        // The loading bar's fill starts at 0.
        menu.loadingFillImageBar = Add<Image>("LoadingBar", menu.loadingPanel);
        menu.loadingFillImageBar.fillAmount = 0;
        menu.gameExitPanel = Go("GameExitPanel", canvas, false);
        menu.settingsPanel = Go("SettingsPanel", canvas, false);

        menu.storyPanel = Go("StoryPanel", canvas, false);
        StoryManager story = menu.storyPanel.AddComponent<StoryManager>();
        story.chapterNoText = Tmp("ChapterNo", menu.storyPanel);
        story.chapterNameText = Tmp("ChapterName", menu.storyPanel);
        story.lockedStageSprite = new Sprite("Locked");
        story.unlockedStageSprite = new Sprite("Unlocked");
        // The story panel opens on chapter 1: the previous-chapter button and Chapter02Panel start
        // inactive.
        story.prevChapterButton = Btn("PrevChapterButton", menu.storyPanel, false);
        story.nextChapterButton = Btn("NextChapterButton", menu.storyPanel);
        story.chapter01Panel = Go("Chapter01Panel", menu.storyPanel);
        story.chapter02Panel = Go("Chapter02Panel", menu.storyPanel, false);
        // StageButtons returns five buttons per chapter, in stage order.
        story.chapter1StagesImages = StageButtons(story.chapter01Panel, 1);
        story.chapter2StagesImages = StageButtons(story.chapter02Panel, 2);
        story.chapterObjective1HeadingText = Tmp("Objective1", menu.storyPanel);
        story.chapterObjective1ProgressText = Tmp("Objective1Progress", menu.storyPanel);
        story.chapterObjective1ProgressBar = Add<Image>("Objective1Bar", menu.storyPanel);
        story.chapterObjective2HeadingText = Tmp("Objective2", menu.storyPanel);
        story.chapterObjective2ProgressText = Tmp("Objective2Progress", menu.storyPanel);
        story.chapterObjective2ProgressBar = Add<Image>("Objective2Bar", menu.storyPanel);
        story.chapterObjective3HeadingText = Tmp("Objective3", menu.storyPanel);
        story.chapterObjective3ProgressText = Tmp("Objective3Progress", menu.storyPanel);
        story.chapterObjective3ProgressBar = Add<Image>("Objective3Bar", menu.storyPanel);

        menu.stagePanel = Go("StagePanel", canvas, false);
        StageManager stage = menu.stagePanel.AddComponent<StageManager>();
        stage.chapterNoText = Tmp("ChapterNo", menu.stagePanel);
        stage.stageNameText = Tmp("StageName", menu.stagePanel);
        stage.stageDiscriptionText = Tmp("StageDescription", menu.stagePanel);
        stage.stageNoText = Tmp("StageNo", menu.stagePanel);
        stage.stageObjective1HeadingText = Tmp("StageObjective1", menu.stagePanel);
        stage.stageObjective2HeadingText = Tmp("StageObjective2", menu.stagePanel);
        stage.stageObjective3HeadingText = Tmp("StageObjective3", menu.stagePanel);
        stage.stageObjective4HeadingText = Tmp("StageObjective4", menu.stagePanel);
        stage.stageObjective5HeadingText = Tmp("StageObjective5", menu.stagePanel);
        stage.completeStar = new Sprite("CompleteStar");
        stage.incompleteStar = new Sprite("IncompleteStar");
        // Five star images, one per objective heading above.
        stage.stageObjective1Image = Enumerable.Range(1, 5).Select(i => Add<Image>("Star" + i, menu.stagePanel)).ToArray();

        menu.weaponSelectionPanel = Go("WeaponSelectionPanel", canvas, false);
        WeaponSelectionViewManager selection = Add<WeaponSelectionViewManager>("WeaponSelectionView");
        selection.weaponContentPanel = Go("WeaponContent", menu.weaponSelectionPanel);
        selection.primaryWeaponPanel = Go("PrimaryWeaponSlot", menu.weaponSelectionPanel);
        selection.secondaryWeaponPanel = Go("SecondaryWeaponSlot", menu.weaponSelectionPanel);
        selection.runButton = Btn("RunButton", menu.weaponSelectionPanel);
        // The run button starts non-interactable, with a prompt asking for two weapons.
        selection.runButton.interactable = false;
        selection.weaponsText = Tmp("SelectTwoWeapons", menu.weaponSelectionPanel);
        selection.weaponsText.text = "Select two weapons";
        // Both tiles are prefab templates; WeaponTile's constraint requires
        // WeaponPreviewItemManager to derive from WeaponSelectionItemManager.
        selection.weaponSelectionItem = WeaponTile<WeaponSelectionItemManager>("WeaponTile");
        selection.weaponPreviewItem = WeaponTile<WeaponPreviewItemManager>("WeaponPreview");
    }

    static List<GameObject> StageButtons(GameObject panel, int chapter)
    {
        List<GameObject> buttons = new List<GameObject>();
        for (int s = 1; s <= 5; s++)
        {
            // Names follow ChapterNStageM, for example Chapter2Stage3; each button also gets an
            // Image and Unlocked and Locked children.
            GameObject button = Btn("Chapter" + chapter + "Stage" + s, panel).gameObject;
            button.AddComponent<Image>();
            Go("Unlocked", button);
            Go("Locked", button);
            buttons.Add(button);
        }
        return buttons;
    }

    static GameObject WeaponTile<T>(string name) where T : WeaponSelectionItemManager
    {
        // The tile is a prefab with a Button on its own object and children for the weapon name
        // text and the icon.
        T tile = Prefab<T>(name);
        tile.gameObject.AddComponent<Button>();
        tile.weaponNameText = Tmp("WeaponName", tile.gameObject);
        tile.weaponIcon = Add<Image>("WeaponIcon", tile.gameObject);
        return tile.gameObject;
    }

    static void Gameplay()
    {
        // Started without the menu's choice, the game plays the first stage.
        if (PrefsHandler.GetInstance().CURRENT_PLAYING_CHAPTER == 0)
        {
            PrefsHandler.GetInstance().CURRENT_PLAYING_CHAPTER = 1;
            PrefsHandler.GetInstance().CURRENT_PLAYING_STAGE = 1;
        }
        GameData();
        GameObject canvas = Go("GameCanvas");
        Coins(Tmp("CoinsText", canvas));
        PlayerHealthHandler health = Add<PlayerHealthHandler>("PlayerHealth");
        // The player's health bar is an Image on the game canvas.
        health.healthProgressBar = Add<Image>("HealthBar", canvas);

        // LevelsHandler, GameManagement and TimerHandler share one GameController object.
        GameObject controller = Go("GameController");
        LevelsHandler levels = controller.AddComponent<LevelsHandler>();
        GameManagement management = controller.AddComponent<GameManagement>();
        management.from = "game";
        TimerHandler timer = controller.AddComponent<TimerHandler>();
        timer.timeText = Tmp("TimeText", canvas);
        // Three players, all inactive and tagged "Player", each with a CharacterController; each
        // also gets an inactive PlayerCanvas under the game canvas, and both arrays use the same
        // index.
        management.players = new GameObject[3];
        management.canvasForPlayers = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            management.players[i] = Go("Player" + i, null, false);
            management.players[i].tag = "Player";
            management.players[i].AddComponent<CharacterController>();
            management.canvasForPlayers[i] = Go("PlayerCanvas" + i, canvas, false);
        }

        // One explosion prefab and one hit clip are shared by all twenty tanks.
        GameObject effect = Host.Prefab(Go("TankExplosion"));
        AudioClip hit = new AudioClip("TankHit");
        levels.chapter01StagesList = new List<StageLevelManager>();
        levels.chapter02StagesList = new List<StageLevelManager>();
        // Ten stage objects, five per chapter, all inactive; each is added to its chapter's list
        // in stage order.
        for (int c = 1; c <= 2; c++)
        {
            for (int s = 1; s <= 5; s++)
            {
                StageLevelManager stage = Add<StageLevelManager>("Chapter" + c + "Stage" + s, null, false);
                stage.levelHeading = "Stage " + c + "-" + s;
                // Each stage gets levelTotalTime 3 and two active enemies, matching the two tanks
                // built below.
                stage.levelTotalTime = 3;
                stage.levelStartingPosition = Go("Start", stage.gameObject).transform;
                stage.activeEnemyNumber = 2;
                stage.enemiesInLevel = new List<GameObject>();
                for (int e = 1; e <= 2; e++)
                {
                    TankDamageManager tank = Add<TankDamageManager>("Tank" + e, stage.gameObject);
                    // Tanks sit at x -10 and 10; z grows by 5 per stage, from 45 in stage 1 to 65
                    // in stage 5.
                    tank.transform.position = new Vector3(e * 20 - 30, 0, 40 + s * 5);
                    tank.HitSound = new[] { hit };
                    tank.Effect = effect;
                    tank.gameObject.AddComponent<ObjectPool>();
                    // Turret is added before Body, so GetChild(0) on the next line is the Turret
                    // and receives the AILook.
                    Add<MeshRenderer>("Turret", tank.gameObject).materials = new[] { new Material { name = "TurretMaterial" } };
                    tank.transform.GetChild(0).gameObject.AddComponent<AILook>();
                    Add<MeshRenderer>("Body", tank.gameObject).materials = new[] { new Material { name = "BodyMaterial" } };
                    // fillBar is the Fill child of a HealthBar object under the tank.
                    tank.fillBar = Go("Fill", Go("HealthBar", tank.gameObject));
                    stage.enemiesInLevel.Add(tank.gameObject);
                }
                (c == 1 ? levels.chapter01StagesList : levels.chapter02StagesList).Add(stage);
            }
        }

        // Torpedo template: tagged "Torpedo", force 2, 25 damage and a Rigidbody.
        TorpedoesAI torpedo = Prefab<TorpedoesAI>("Torpedo");
        torpedo.tag = "Torpedo";
        torpedo.force = 2;
        torpedo.robotDamage = new DevDamage { damageValue = 25 };
        torpedo.gameObject.AddComponent<Rigidbody>();
        TorpedoLauncher launcher = Add<TorpedoLauncher>("TorpedoLauncher");
        // The launcher stands at (0,0,30) and holds the torpedo prefab.
        launcher.transform.position = new Vector3(0, 0, 30);
        launcher.torpedo = torpedo.gameObject;

        PlayerTransformationHandler forms = Add<PlayerTransformationHandler>("PlayerTransformationHandler");
        // The initial state matches DroneToLizard: the lizard, its camera and its controls are
        // active, while the default camera, the drone, its camera and its controls start inactive.
        forms.playerTransformation = PlayerTransformation.DroneToLizard;
        forms.defaultCamera = Add<Camera>("DefaultCamera", null, false).gameObject;
        forms.playerLizardPrefab = Go("Lizard");
        forms.lizardCamera = Add<Camera>("LizardCamera").gameObject;
        forms.lizardControllsPanel = Go("LizardControls", canvas);
        forms.shiftToDroneButton = Btn("ShiftToDroneButton", forms.lizardControllsPanel);
        forms.lizardShootingButton = Btn("LizardShootButton", forms.lizardControllsPanel);
        forms.lizardVideoName = "DroneToLizard.mp4";
        forms.playerDronePrefab = Go("Drone", null, false);
        forms.droneCamera = Add<Camera>("DroneCamera", null, false).gameObject;
        forms.droneControllsPanel = Go("DroneControls", canvas, false);
        forms.shiftToLizardButton = Btn("ShiftToLizardButton", forms.droneControllsPanel);
        forms.droneShootingButton = Btn("DroneShootButton", forms.droneControllsPanel);
        forms.droneVideoName = "LizardToDrone.mp4";

        // ObjectiveUpdaterManager is added with no fields set.
        Add<ObjectiveUpdaterManager>("ObjectiveUpdater");
    }
}
