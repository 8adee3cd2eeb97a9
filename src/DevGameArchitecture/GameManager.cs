/*
 * Four Unity components share a chapter-and-stage progression: ObjectiveUpdaterManager counts
 * kills during a level, StageManager and StoryManager show that progress on menu screens, and
 * CoinsManager keeps a coin balance. StoryManager.OpenChapterStage writes the chosen chapter and
 * stage numbers into PrefsHandler. StageManager and ObjectiveUpdaterManager read those numbers
 * back when they are enabled, so they must be written first. Chapter and Stage objects come from
 * GameDataManager. ObjectiveUpdaterManager changes their objective progress and unlock flags and
 * then asks GameDataManager to persist them. Each class keeps a static instance reference for
 * other code to reach it.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DRAVOLIN.CutScene;
using System.Linq;
using DevGameArchitecture;
using UnityEngine.UI;

namespace DevGameArchitecture
{
    /// <summary>
    /// Listens to gameplay events while enabled, keeps per-level kill counters, and on level end
    /// folds them into chapter and stage objectives, unlocking the next stage or chapter.
    /// </summary>
    [DevClassHeader("Objective Updater",true,"icon_v2")]
    public class ObjectiveUpdaterManager:DevMonoBehaviour
    {
        /// <summary>
        /// Set to 1 when the player's form is the drone prefab and 0 otherwise; it starts at 0, so
        /// kills before any transform event count as animal-mode kills.
        /// </summary>
        public int transformation;

        /// <summary>
        /// Counters start at zero with the component and only ever go up; nothing here resets them.
        /// </summary>
        public int totalKillsCounter;
        public int animalModeKillCOunter;
        public int vehicleModeKillsCounter;
        public int miniGunKillsCounter;
        public int rocketKillsCounter;


        public static ObjectiveUpdaterManager instance;

        public Chapter currentChapter;
        Stage currentStage;
        /// <summary>
        /// Starts at 1 and is raised once for every stage objective that becomes newly achieved in
        /// UpdateStageObjective.
        /// </summary>
        int objectivesAchieved = 1;

        /// <summary>
        /// GameDataManager.instance and the saved chapter and stage numbers must be ready before
        /// this runs. A level completion updates both chapter and stage objectives, while a failure
        /// updates chapter objectives only, so kills still count toward the chapter after a failed
        /// level.
        /// </summary>
        private void OnEnable()
        {
            EventHandler.OnWeaponKill.AddListener(UpdateWeaponKills);
            EventHandler.OnLevelComplete.AddListener(UpdateChapterObjective);
            EventHandler.OnLevelComplete.AddListener(UpdateStageObjective);
            EventHandler.OnLevelFail.AddListener(UpdateChapterObjective);
            EventHandler.OnPlayerTransform.AddListener(UpdateTransformation);
            currentChapter = GameDataManager.instance.GetChapterByID(PrefsHandler.GetInstance().CURRENT_PLAYING_CHAPTER);
            // FirstOrDefault yields null when no stage in the chapter carries the saved stage ID.
            currentStage = currentChapter.chapterStages.Where(stage => stage.stageID == PrefsHandler.GetInstance().CURRENT_PLAYING_STAGE).FirstOrDefault();  //Searching for current stage by ID saved in Shared Prefs
        }

        /// <summary>
        /// Removes the same five listeners that OnEnable added, so a disabled or destroyed copy
        /// stops receiving kill and level events.
        /// </summary>
        private void OnDisable()
        {
            EventHandler.OnWeaponKill.RemoveListener(UpdateWeaponKills);
            EventHandler.OnLevelFail.RemoveListener(UpdateChapterObjective);
            EventHandler.OnLevelComplete.RemoveListener(UpdateChapterObjective);
            EventHandler.OnLevelComplete.RemoveListener(UpdateStageObjective);
            EventHandler.OnPlayerTransform.RemoveListener(UpdateTransformation);
        }

        void UpdateTransformation(GameObject playerForm)
        {
            // The drone counts as the vehicle.
            transformation = playerForm == PlayerTransformationHandler.instance.playerDronePrefab ? 1 : 0;
        }

        void Awake()
        {
            MakeSingleton();
        }

        /// <summary>
        /// Keeps the first instance. A later copy destroys its GameObject, but Destroy is deferred,
        /// so that copy's OnEnable has already subscribed; its OnDisable removes the listeners
        /// again when it is destroyed.
        /// </summary>
        void MakeSingleton()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
            // The rename runs on every copy, including one already queued for destruction.
            this.gameObject.name= "[MANAGER]- OBJECTIVE_UPDATE_MANAGER";
        }

        /// <summary>
        /// Each kill raises the total and one mode counter, plus at most one weapon counter:
        /// OneTimeRocketBullet feeds miniGunKillsCounter and RocketLauncher feeds
        /// rocketKillsCounter. For example, a RocketLauncher kill while in drone form raises
        /// rocket, total and vehicle counters by one each, and a kill with any other weapon raises
        /// only total and mode.
        /// </summary>
        void UpdateWeaponKills(NonConsumableWeaponTypes weaponType)
        {
            if (weaponType== NonConsumableWeaponTypes.OneTimeRocketBullet)
            {
                miniGunKillsCounter++;
            }
            else if (weaponType == NonConsumableWeaponTypes.RocketLauncher)
            {
                rocketKillsCounter++;
            }
            UpdateTotalKills();
            UpdatePlayerModeKills();
        }

        /// <summary>
        /// Only the value 1 counts as vehicle mode; any other value counts as animal mode.
        /// </summary>
        void UpdatePlayerModeKills()
        {
            if (transformation == 1)
            {
                vehicleModeKillsCounter++;
            }
            else
            {
                animalModeKillCOunter++;
            }
        }

        void UpdateTotalKills()
        {
            totalKillsCounter++;
        }

        /// <summary>
        /// Adds the whole current counters to chapter progress, so every call adds them again.
        /// Example: target 50, stored progress 45 and 7 total kills gives 52, which marks the
        /// objective achieved. Progress keeps growing past the target, and an achieved flag is
        /// never cleared. MiniGunKills and RocketLauncherKills objectives are not touched at
        /// chapter level.
        /// </summary>
        void UpdateChapterObjective()
        {
            foreach (ChapterObjective chapterObjective in currentChapter.chapterObjectives)
            {
                if (chapterObjective.objectiveType == ObjectiveType.TotalKills)
                {
                    chapterObjective.objectiveProgress += totalKillsCounter;
                    if ((chapterObjective.objectiveProgress >= chapterObjective.objectiveTarget) && chapterObjective.objectiveAchieved == false)
                    {
                        chapterObjective.objectiveAchieved = true;
                    }
                }
                else if (chapterObjective.objectiveType == ObjectiveType.DroneKills )
                {
                    chapterObjective.objectiveProgress += vehicleModeKillsCounter;
                    if ((chapterObjective.objectiveProgress >= chapterObjective.objectiveTarget) && chapterObjective.objectiveAchieved == false)
                    {
                        chapterObjective.objectiveAchieved = true;
                    }
                }
                else if (chapterObjective.objectiveType == ObjectiveType.LizardKills)
                {
                    chapterObjective.objectiveProgress += animalModeKillCOunter;
                    if ((chapterObjective.objectiveProgress >= chapterObjective.objectiveTarget) && chapterObjective.objectiveAchieved == false)
                    {
                        chapterObjective.objectiveAchieved = true;
                    }
                }
            }
            // Persists after the loop so every objective change in this pass is saved together.
            GameDataManager.instance.UpdateChaptersDataToDatabase();
        }

        /// <summary>
        /// Stage progress is replaced with this level's count rather than added to it.
        /// objectivesAchieved goes up only when an objective is newly achieved.
        /// </summary>
        void UpdateStageObjective()
        {
            // Set unconditionally, because this handler only runs on level completion;
            // CheckObjectiveAchievement relies on it to unlock the next stage.
            currentStage.survived = true;
            foreach (ChapterObjective chapterObjective in currentStage.chapterObjectives)
            {
                if (chapterObjective.objectiveType == ObjectiveType.DroneKills)
                {
                    // Example: target 10 with 12 drone kills sets progress to 12, marks the
                    // objective achieved and raises objectivesAchieved. Replaying with 4 kills
                    // then stores 4 but leaves it achieved. TotalKills objectives are not handled
                    // at stage level.
                    chapterObjective.objectiveProgress = vehicleModeKillsCounter;
                    if ((chapterObjective.objectiveProgress >= chapterObjective.objectiveTarget) && chapterObjective.objectiveAchieved == false)
                    {
                        objectivesAchieved++;
                        chapterObjective.objectiveAchieved = true;
                    }
                }
                else if (chapterObjective.objectiveType == ObjectiveType.LizardKills)
                {
                    chapterObjective.objectiveProgress = animalModeKillCOunter;
                    if ((chapterObjective.objectiveProgress >= chapterObjective.objectiveTarget) && chapterObjective.objectiveAchieved == false)
                    {
                        objectivesAchieved++;
                        chapterObjective.objectiveAchieved = true;
                    }
                }
                
                else if (chapterObjective.objectiveType == ObjectiveType.MiniGunKills)
                {
                    chapterObjective.objectiveProgress = miniGunKillsCounter;
                    if ((chapterObjective.objectiveProgress >= chapterObjective.objectiveTarget) && chapterObjective.objectiveAchieved == false)
                    {
                        objectivesAchieved++;
                        chapterObjective.objectiveAchieved = true;
                    }
                }
                else if (chapterObjective.objectiveType == ObjectiveType.RocketLauncherKills)
                {
                    chapterObjective.objectiveProgress = rocketKillsCounter;
                    if ((chapterObjective.objectiveProgress >= chapterObjective.objectiveTarget) && chapterObjective.objectiveAchieved == false)
                    {
                        objectivesAchieved++;
                        chapterObjective.objectiveAchieved = true;
                    }
                }
            }
            // Unlocking runs before the save so the newly unlocked stage or chapter is persisted
            // in the same call.
            CheckObjectiveAchievement();
            GameDataManager.instance.UpdateChaptersDataToDatabase();
        }

        /// <summary>
        /// The saved stage number is used directly as a list index, so it selects the entry after
        /// the one at index number - 1. Example: with 5 stages, finishing stage 2 unlocks
        /// chapterStages[2], the third entry. Finishing stage 5 fails the 5 &lt; 5 check, and
        /// UnLockNextChapter then handles it.
        /// </summary>
        void CheckObjectiveAchievement()
        {
            if (currentStage.survived == true)
            {
                if (PrefsHandler.GetInstance().CURRENT_PLAYING_STAGE < currentChapter.chapterStages.Count())
                {
                    currentChapter.chapterStages[PrefsHandler.GetInstance().CURRENT_PLAYING_STAGE].stageUnlocked = true; //unlocks a new level
                }
            }
            UnLockNextChapter();
        }

        void UnLockNextChapter() // unlocks next chapter first Level
        {
            // Example: with 5 stages, only a saved stage number of 5 passes this check.
            if (PrefsHandler.GetInstance().CURRENT_PLAYING_STAGE == currentChapter.chapterStages.Count) // checks if its the last stage of chapter
            {
                GameDataManager.instance.UnLockNextChapterFirstStage(currentChapter.chapterID + 1);
            }
        }
    }
}
namespace DevGameArchitecture
{
    /// <summary>
    /// Reloads the saved chapter and stage whenever it is enabled and fills the stage panel's name,
    /// number, description, objective headings and star images.
    /// </summary>
    [DevClassHeader("Stage Manager", true, "icon_v2")]
    public class StageManager : DevMonoBehaviour
    {
        [DevEditorToolbar("Objectives UI")]
        [Header("----- Stage UI -----")]
        public TMPro.TextMeshProUGUI chapterNoText;
        public TMPro.TextMeshProUGUI stageNameText;
        public TMPro.TextMeshProUGUI stageDiscriptionText;
        public TMPro.TextMeshProUGUI stageNoText;

        /// <summary>
        /// Heading 1 is always "Survive"; headings 2 to 5 show the names of the stage's first four
        /// objectives.
        /// </summary>
        [Header("----- Stage Objective 1 -----")]
        public TMPro.TextMeshProUGUI stageObjective1HeadingText;
        public TMPro.TextMeshProUGUI stageObjective2HeadingText;
        public TMPro.TextMeshProUGUI stageObjective3HeadingText;
        public TMPro.TextMeshProUGUI stageObjective4HeadingText;
        public TMPro.TextMeshProUGUI stageObjective5HeadingText;
        [Header("----- Stage Objective Stars -----")]
        public Sprite completeStar;
        public Sprite incompleteStar;
        /// <summary>
        /// Needs at least five images: index 0 shows the survive star, and indices 1 to 4 show
        /// stars for objectives 0 to 3.
        /// </summary>
        public Image[] stageObjective1Image;

        public static StageManager instance;
        Chapter currentChapter;
        Stage currentStage;
        /// <summary>
        /// Both IDs start at 1 and are overwritten from PrefsHandler in LoadStageData.
        /// </summary>
        int currentChapterID = 1;
        int currentStageID = 1;

        /// <summary>
        /// Runs each time this component is enabled, so stage numbers written to PrefsHandler
        /// before enabling are the ones shown.
        /// </summary>
        private void OnEnable()
        {
            LoadStageData();
        }

        public void Awake()
        {
            MakeSingleton();
        }

        void MakeSingleton()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(this.gameObject);
            }
        }

        void LoadStageData()
        {
            currentChapterID = PrefsHandler.GetInstance().CURRENT_PLAYING_CHAPTER;
            currentStageID = PrefsHandler.GetInstance().CURRENT_PLAYING_STAGE;
            currentChapter = GameDataManager.instance.GetChapterByID(currentChapterID);
            // Yields null when no stage in the chapter has the saved ID.
            currentStage = currentChapter.chapterStages.Where(stage => stage.stageID == currentStageID).FirstOrDefault();
            PopulateStageFields();
        }

        /// <summary>
        /// Expects the stage to have at least four objectives and the image array at least five
        /// entries; fewer throws an index error.
        /// </summary>
        void PopulateStageFields()
        {
            stageNameText.text = currentStage.stageName;
            chapterNoText.text = "CHAPTER " + currentChapter.chapterID;
            stageDiscriptionText.text = currentStage.stageDiscription;
            stageNoText.text = currentStageID.ToString();
            stageObjective1HeadingText.text = "Survive";

            if (currentStage.survived == true)
            {
                stageObjective1Image[0].sprite = completeStar;
            }
            else
            {
                stageObjective1Image[0].sprite = incompleteStar;
            }
            // Loop index i drives image i from objective i - 1, so i = 1 maps to objective 0 and i
            // = 4 to objective 3.
            for (int i = 1; i < 5; i++)
            {
                if (currentStage.chapterObjectives[i-1].objectiveAchieved == true)
                {
                    stageObjective1Image[i].sprite = completeStar;
                }
                else
                {
                    stageObjective1Image[i].sprite = incompleteStar;
                }
            }
            stageObjective2HeadingText.text = currentStage.chapterObjectives[0].objectiveName;
            stageObjective3HeadingText.text = currentStage.chapterObjectives[1].objectiveName;
            stageObjective4HeadingText.text = currentStage.chapterObjectives[2].objectiveName;
            stageObjective5HeadingText.text = currentStage.chapterObjectives[3].objectiveName;
        }
        void SetStageObjectives()
        {
            if (currentChapterID == 1)
            {
                for (int i = 0; i < currentChapter.chapterStages.Count; i++)
                {
                    if (currentChapter.chapterStages[i].stageUnlocked == true)
                    {
                    }
                }
            }
            else if (currentChapterID == 2)
            {
                for (int i = 0; i < currentChapter.chapterStages.Count; i++)
                {
                    if (currentChapter.chapterStages[i].stageUnlocked == true)
                    {
                    }
                }
            }
        }
    }
}
namespace DevGameArchitecture
{
    /// <summary>
    /// Drives the chapter selection screen: shows the chapter name and number, marks each stage
    /// button locked or unlocked, shows three chapter objective progress rows, and records the
    /// stage the player picks.
    /// </summary>
    [DevClassHeader("Story Manager", true, "icon_v2")]
    public class StoryManager : DevMonoBehaviour
    {
        [DevEditorToolbar("Objectives UI")]
        [Header("----- Chapter UI -----")]
        public TMPro.TextMeshProUGUI chapterNoText;
        public TMPro.TextMeshProUGUI chapterNameText;
        public Sprite lockedStageSprite;
        public Sprite unlockedStageSprite;
        /// <summary>
        /// Only chapters 1 and 2 have their own panel and stage image list.
        /// </summary>
        public Button nextChapterButton;
        public Button prevChapterButton;
        public GameObject chapter01Panel;
        public GameObject chapter02Panel;

        [Header("----- Objective 1 -----")]
        public TMPro.TextMeshProUGUI chapterObjective1HeadingText;
        public TMPro.TextMeshProUGUI chapterObjective1ProgressText;
        public Image chapterObjective1ProgressBar;
        [Header("----- Objective 2 -----")]
        public TMPro.TextMeshProUGUI chapterObjective2HeadingText;
        public TMPro.TextMeshProUGUI chapterObjective2ProgressText;
        public Image chapterObjective2ProgressBar;
        [Header("----- Objective 3 -----")]
        public TMPro.TextMeshProUGUI chapterObjective3HeadingText;
        public TMPro.TextMeshProUGUI chapterObjective3ProgressText;
        public Image chapterObjective3ProgressBar;
        [Header("----- Chapter 1 Stages -----")]
        public List<GameObject> chapter1StagesImages;
        [Header("----- Chapter 2 Stages -----")]
        public List<GameObject> chapter2StagesImages;
        public static StoryManager instance;
        Chapter currentChapter;
        /// <summary>
        /// Starts at 1; only ScrollViewValue and OpenNextChapter change it, and each reloads the
        /// screen afterwards.
        /// </summary>
        int currentChapterID = 1;

        public void Awake()
        {
            MakeSingleton();
        }

        /// <summary>
        /// Loads once on Start; later refreshes happen only through ScrollViewValue and
        /// OpenNextChapter.
        /// </summary>
        private void Start()
        {
            LoadChaptersData();
        }

        void MakeSingleton()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// Expects the chapter to have at least three objectives, since the three LoadObjective
        /// methods index 0, 1 and 2.
        /// </summary>
        void LoadChaptersData()
        {
            currentChapter = GameDataManager.instance.GetChapterByID(currentChapterID);
            chapterNameText.text = currentChapter.chapterName;
            chapterNoText.text = "CHAPTER " + currentChapter.chapterID;
            SetStages();
            LoadObjective1Data();
            LoadObjective2Data();
            LoadObjective3Data();
        }

        /// <summary>
        /// Chapter IDs other than 1 and 2 leave every stage image as it was.
        /// </summary>
        void SetStages()
        {
            if (currentChapterID == 1)
            {
                for (int i = 0; i < currentChapter.chapterStages.Count; i++)
                {
                    if (currentChapter.chapterStages[i].stageUnlocked == true)
                    {
                        chapter1StagesImages[i].GetComponent<Button>().interactable = true;
                        chapter1StagesImages[i].GetComponent<Image>().sprite = unlockedStageSprite;
                        chapter1StagesImages[i].transform.GetChild(0).gameObject.SetActive(true);
                        chapter1StagesImages[i].transform.GetChild(1).gameObject.SetActive(false);
                    }
                    else
                    {
                        chapter1StagesImages[i].GetComponent<Button>().interactable = false;
                        chapter1StagesImages[i].GetComponent<Image>().sprite = lockedStageSprite;
                        chapter1StagesImages[i].transform.GetChild(1).gameObject.SetActive(true);
                        chapter1StagesImages[i].transform.GetChild(0).gameObject.SetActive(false);
                    }
                }
            }
            else if (currentChapterID == 2)
            {
                for (int i = 0; i < currentChapter.chapterStages.Count; i++)
                {
                    if (currentChapter.chapterStages[i].stageUnlocked == true)
                    {
                        chapter2StagesImages[i].GetComponent<Button>().interactable = true;
                        chapter2StagesImages[i].GetComponent<Image>().sprite = unlockedStageSprite;
                        chapter2StagesImages[i].transform.GetChild(0).gameObject.SetActive(true);
                        chapter2StagesImages[i].transform.GetChild(1).gameObject.SetActive(false);
                    }
                    else
                    {
                        chapter2StagesImages[i].GetComponent<Button>().interactable = false;
                        chapter2StagesImages[i].GetComponent<Image>().sprite = lockedStageSprite;
                        chapter2StagesImages[i].transform.GetChild(1).gameObject.SetActive(true);
                        chapter2StagesImages[i].transform.GetChild(0).gameObject.SetActive(false);
                    }
                }
            }
        }

        void LoadObjective1Data()
        {
            chapterObjective1HeadingText.text = currentChapter.chapterObjectives[0].objectiveName;

            // Example: target 100 and progress 40 shows "60 to go"; once progress reaches the
            // target, the text is hidden.
            if (currentChapter.chapterObjectives[0].objectiveProgress < currentChapter.chapterObjectives[0].objectiveTarget)
            {
                chapterObjective1ProgressText.text = (currentChapter.chapterObjectives[0].objectiveTarget - currentChapter.chapterObjectives[0].objectiveProgress) + " to go";
                chapterObjective1ProgressText.enabled = true;
            }
            else
            {
                chapterObjective1ProgressText.enabled = false;
            }
            // The float cast avoids integer division, so 40 / 100 gives 0.4 instead of 0. DOTween
            // animates the bar to that fill over 0.5 seconds.
            chapterObjective1ProgressBar.DOFillAmount((float)currentChapter.chapterObjectives[0].objectiveProgress / currentChapter.chapterObjectives[0].objectiveTarget, 0.5f);
        }
        /// <summary>
        /// Same steps as LoadObjective1Data, applied to the chapter's second objective.
        /// </summary>
        void LoadObjective2Data()
        {
            chapterObjective2HeadingText.text = currentChapter.chapterObjectives[1].objectiveName;

            if (currentChapter.chapterObjectives[1].objectiveProgress < currentChapter.chapterObjectives[1].objectiveTarget)
            {
                chapterObjective2ProgressText.text = (currentChapter.chapterObjectives[1].objectiveTarget - currentChapter.chapterObjectives[1].objectiveProgress) + " to go";
                chapterObjective2ProgressText.enabled = true;
            }
            else
            {
                chapterObjective2ProgressText.enabled = false;
            }
            chapterObjective2ProgressBar.DOFillAmount((float)currentChapter.chapterObjectives[1].objectiveProgress / currentChapter.chapterObjectives[1].objectiveTarget, 0.5f);
        }
        /// <summary>
        /// Same steps as LoadObjective1Data, applied to the chapter's third objective.
        /// </summary>
        void LoadObjective3Data()
        {
            chapterObjective3HeadingText.text = currentChapter.chapterObjectives[2].objectiveName;

            if (currentChapter.chapterObjectives[2].objectiveProgress < currentChapter.chapterObjectives[2].objectiveTarget)
            {
                chapterObjective3ProgressText.text = (currentChapter.chapterObjectives[2].objectiveTarget - currentChapter.chapterObjectives[2].objectiveProgress) + " to go";
                chapterObjective3ProgressText.enabled = true;
            }
            else
            {
                chapterObjective3ProgressText.enabled = false;
            }
            chapterObjective3ProgressBar.DOFillAmount((float)currentChapter.chapterObjectives[2].objectiveProgress / currentChapter.chapterObjectives[2].objectiveTarget, 0.5f);

        }
        /// <summary>
        /// Switches chapters only when the scroll position crosses the middle. Past 0.5 moves
        /// chapter 1 to 2, below 0.5 moves chapter 2 to 1, and exactly 0.5 changes nothing. The
        /// current-ID checks stop repeated scroll events from reloading the same chapter.
        /// </summary>
        public void ScrollViewValue(Vector2 scrollPosition)
        {
            if (scrollPosition.x > 0.5f)
            {
                if (currentChapterID == 1)
                {
                    currentChapterID = 2;
                    LoadChaptersData();
                    Debug.Log($"Scroll To Chapter:{currentChapterID}");
                }
            }
            else if (scrollPosition.x < 0.5f)
            {
                if (currentChapterID == 2)
                {
                    currentChapterID = 1;
                    LoadChaptersData();
                    Debug.Log($"Scroll To Chapter:{currentChapterID}");
                }
            }
        }
        /// <summary>
        /// The two values written here are what StageManager.LoadStageData and
        /// ObjectiveUpdaterManager.OnEnable read, so they are set before the stage panel is opened.
        /// </summary>
        public void OpenChapterStage(int stageID)
        {
            PrefsHandler.GetInstance().CURRENT_PLAYING_CHAPTER = currentChapterID;
            PrefsHandler.GetInstance().CURRENT_PLAYING_STAGE = stageID;
            MainMenuManager.instance.OpenStagePanel(true);
        }
        /// <summary>
        /// The ID is stored before any range check. Example: with 2 chapters, ID 2 shows the
        /// previous button and hides the next one, while ID 1 hides previous and shows next. For ID
        /// 0 or an ID above the total, neither branch changes the buttons, but the screen is still
        /// reloaded with that ID.
        /// </summary>
        public void OpenNextChapter(int ID)
        {
            currentChapterID = ID;
            if (ID > 1 && ID <= GameDataManager.instance.GetTotalChaptersCount())
            {
                prevChapterButton.gameObject.SetActive(true);
                nextChapterButton.gameObject.SetActive(true);
                if (ID == GameDataManager.instance.GetTotalChaptersCount())
                {
                    nextChapterButton.gameObject.SetActive(false);
                }
            }
            if (ID == 1)
            {
                prevChapterButton.gameObject.SetActive(false);
                nextChapterButton.gameObject.SetActive(true);
            }
            ShowChapterPanel();
            LoadChaptersData();
        }
        /// <summary>
        /// Only IDs 1 and 2 switch panels; any other ID leaves both panels as they were.
        /// </summary>
        void ShowChapterPanel()
        {
            if (currentChapterID == 1)
            {
                chapter02Panel.SetActive(false);
                chapter01Panel.SetActive(true);
            }
            else if (currentChapterID == 2)
            {
                chapter01Panel.SetActive(false);
                chapter02Panel.SetActive(true);
            }
        }
    }
}
namespace DevGameArchitecture
{
    /// <summary>
    /// Keeps a working coin balance and copies it into PLAYER_CURRENT_COINS and the
    /// gameplayCoinsTexts labels, both inherited from CoinsHandler.
    /// </summary>
    [DevClassHeader("Coins Manager", true, "icon_v2")]
    public class CoinsManager : CoinsHandler
    {
        public static CoinsManager coinsManagerInstance;
        /// <summary>
        /// Working copy of the balance, written back to PLAYER_CURRENT_COINS after every change.
        /// </summary>
        public int currentCoins;
        // Start is called before the first frame update
        void Start()
        {
            // Assigned in Start, with no duplicate check, so the copy that starts last is the one
            // reached through coinsManagerInstance.
            coinsManagerInstance = this;
            SetGameCoins();
        }

        void SetGameCoins()
        {
            currentCoins = PLAYER_CURRENT_COINS;

            foreach (TMPro.TextMeshProUGUI coinsText in gameplayCoinsTexts)
            {
                // Null entries in the label list are skipped, so unassigned slots do not throw.
                if (coinsText != null)
                {
                    coinsText.text = currentCoins.ToString();
                }
            }
        }

        /// <summary>
        /// Example: a balance of 120 plus 30 stores and shows 150.
        /// </summary>
        public void AddCoins(int value)
        {
            currentCoins += value;
            SetCoinsValue();
        }
        /// <summary>
        /// A value larger than the balance takes it below zero; for example, 20 - 50 stores -30.
        /// </summary>
        public void SubtractCoins(int value)
        {
            currentCoins -= value;
            SetCoinsValue();
        }

       /// <summary>
       /// Writes the balance back to PLAYER_CURRENT_COINS before refreshing the labels, so the
       /// stored value and the labels stay in step.
       /// </summary>
       void SetCoinsValue()
        {
            PLAYER_CURRENT_COINS = currentCoins;

            foreach (TMPro.TextMeshProUGUI coinsText in gameplayCoinsTexts)
            {
                if (coinsText != null)
                {
                    coinsText.text = currentCoins.ToString();
                }
            }
        }
    }
}
