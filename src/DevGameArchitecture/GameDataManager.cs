/*
 * Keeps the chapter list in one object that survives scene loads and loads it when the object
 * wakes. On the first run, which a PlayerPrefs integer marks, it writes the default list from
 * chapterObjectives into SaveGame storage and then reads it back; later runs read only the saved
 * copy. Callers change Chapter objects in chaptersList in place, and those changes stay in memory
 * until UpdateChaptersDataToDatabase saves them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using BayatGames.SaveGamePro;

namespace DevGameArchitecture
{
    [DevClassHeader("Game Data Manager", true, "icon_v2", false, "")]
    public class GameDataManager : GameDataLoader
    {
        public static GameDataManager instance;

        [DevEditorToolbar("Chapters")]
        public List<Chapter> chaptersList;

        /// <summary>
        /// PlayerPrefs key whose value 1 records that the defaults were written; 0 or a missing key
        /// means a first run.
        /// </summary>
        private string CHAPTERS_ADDED = "ChapterAdded";
        private string CHAPTERS = "Chapters";

        private void Awake()
        {
            MakeSingleton();
            LoadGameData();
        }
        public int GetTotalChaptersCount() {
            return chaptersList.Count();
        }
        private void MakeSingleton() {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                // Destroy takes effect at the end of the frame, so the lines below and
                // LoadGameData still run on a duplicate.
                Destroy(gameObject);
            }
            // The object is detached from its parent because DontDestroyOnLoad works only on root
            // objects.
            transform.parent = null;
            DontDestroyOnLoad(gameObject);
            name = "[MANAGER]- GAME_DATA_MANAGER";
        }
        public void LoadGameData() {
            if (PlayerPrefs.GetInt(CHAPTERS_ADDED, 0) == 0)
            {
                SaveInitialChaptersDataToDatabase();
                // The flag is set after the save, so if the save throws, the flag stays 0 and the
                // next start writes the defaults again.
                PlayerPrefs.SetInt(CHAPTERS_ADDED, 1);
            }
            LoadChaptersFromDatabase();
        }
        private void SaveInitialChaptersDataToDatabase()
        {
            SaveGame.Save<List<Chapter>>(CHAPTERS, chapterObjectives.chapterList);
        }
        private void LoadChaptersFromDatabase()
        {
            chaptersList = SaveGame.Load<List<Chapter>>(CHAPTERS);
        }
        public void UpdateChaptersDataToDatabase()
        {
            SaveGame.Save<List<Chapter>>(CHAPTERS, chaptersList);
        }
        // Get Chapter by ID
        public Chapter GetChapterByID(int cID)
        {
            // Returns null when no chapter has the ID; if IDs repeat, the first match wins.
            return chaptersList.Where(chapter => chapter.chapterID == cID).FirstOrDefault();
        }

        //Update chapter
        public void UpdateChapterByID(int cID, Chapter updatedChapter) {
            Chapter currentChapter = GetChapterByID(cID);
            // A missing ID gives null, and IndexOf then returns -1 unless the list itself holds a
            // null, so nothing is replaced.
            int chapterIndex = chaptersList.IndexOf(currentChapter);

            if (chapterIndex != -1)
            {
                chaptersList[chapterIndex] = updatedChapter;  // Then just replace the old object
            }
        }

        public void UnLockNextChapterFirstStage(int cID) {
            Chapter _nextChapter = null;
            // cID is only checked against the count, so with 5 chapters any ID up to 5 passes; the
            // lookup itself is by ID.
            if (cID <= chaptersList.Count)
            {
                _nextChapter = GetChapterByID(cID);
                if (_nextChapter != null) {
                    // Only the first stage is unlocked, and nothing is saved here.
                    _nextChapter.chapterStages[0].stageUnlocked = true;
                }
            }
        }
    }
}
