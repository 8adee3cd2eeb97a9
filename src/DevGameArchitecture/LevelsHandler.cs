using System.Collections.Generic;
using UnityEngine;
using DevGameArchitecture;

namespace DevGameArchitecture
{
    /// <summary>
    /// It is responsible for loading the current chapter's stage.
    /// </summary>
    [DevClassHeader("Levels Handler", true, "icon_v2", false)]
    public class LevelsHandler : DevMonoBehaviour
    {
        public bool debugMode;
        public eChapters chapterNo;
        public eChapterStage stageNo;
        public LevelManager activeLevel;
        public List<LevelManager> chapter01StagesList;
        public List<LevelManager> chapter02StagesList;
        public static LevelsHandler levelHandlerInstance;
        public GameManagement gameManagement;

        void Start()
        {
            gameManagement = gameObject.GetComponent<GameManagement>();
            InitializeLevels();
        }

        /// <summary>
        /// Loading relies on the saved chapter and stage being 1-based, so stage 1 maps to list
        /// index 0.
        /// </summary>
        void InitializeLevels()
        {
            // The static instance is set in Start rather than Awake, so other scripts' Awake
            // methods still see it as null.
            levelHandlerInstance = this;

            // In debug mode, the inspector's 0-based enum values overwrite the saved progress. For
            // example, stageNo 2 is saved as stage 3, which then loads index 2.
            if (debugMode)
            {
                PrefsHandler.GetInstance().CURRENT_PLAYING_CHAPTER = (int)chapterNo + 1;
                PrefsHandler.GetInstance().CURRENT_PLAYING_STAGE = (int)stageNo + 1;
            }

            // The saved chapter defaults to 0 when nothing is stored; any value other than 1 or 2
            // loads no stage and spawns no player.
            if (PrefsHandler.GetInstance().CURRENT_PLAYING_CHAPTER == 1)
            {
                LoadChapter01Stage(PrefsHandler.GetInstance().CURRENT_PLAYING_STAGE - 1);
            }
            else if (PrefsHandler.GetInstance().CURRENT_PLAYING_CHAPTER == 2)
            {
                LoadChapter02Stage(PrefsHandler.GetInstance().CURRENT_PLAYING_STAGE - 1);
            }
        }

        /// <summary>
        /// This method activates the stage at the passed 'selectedLevel' index and spawns the player.
        /// </summary>
        /// <param name="selectedLevel">current level to activate.</param>
        public void LoadChapter01Stage(int selectedLevel)
        {
            // Only the upper bound is checked. A saved stage of 0 gives index -1, which passes
            // this test and then throws when the list is indexed.
            if (selectedLevel < chapter01StagesList.Count)
            {
                chapter01StagesList[selectedLevel].gameObject.SetActive(true);
                activeLevel = chapter01StagesList[selectedLevel];
                // activeLevel is assigned before SpawnPlayer is called, so the spawn can read the
                // stage that was just activated.
                gameManagement.SpawnPlayer();
            }
        }

        /// <summary>
        /// This method activates the stage at the passed 'selectedLevel' index and spawns the player.
        /// </summary>
        /// <param name="selectedLevel">current level to activate.</param>
        public void LoadChapter02Stage(int selectedLevel)
        {
            // Same bounds rule as chapter 1: an index of -1 is not rejected here.
            if (selectedLevel < chapter02StagesList.Count)
            {
                chapter02StagesList[selectedLevel].gameObject.SetActive(true);
                activeLevel = chapter02StagesList[selectedLevel];
                gameManagement.SpawnPlayer();
            }
        }
    }
}
