/*
 * Serializable records for story progress: a Chapter holds its Stages and its chapter-wide
 * objectives, each Stage holds its own objective list, and each ChapterObjective keeps a progress
 * count against a target plus an achieved flag.
 */
using System.Collections.Generic;

namespace DevGameArchitecture
{
    [System.Serializable]
    public class Chapter
    {
        public int chapterID;
        public string chapterName;
        public List<Stage> chapterStages;
        public List<ChapterObjective> chapterObjectives;
    }

    [System.Serializable]
    public class Stage
    {
        public int stageID;
        public string stageName;
        public string stageDiscription;
        /// <summary>
        /// survived keeps its default, false, in every stage Scenes builds.
        /// </summary>
        public bool survived;
        public bool stageUnlocked;
        public List<ChapterObjective> chapterObjectives;
    }

    [System.Serializable]
    public class ChapterObjective
    {
        public string objectiveName;
        public ObjectiveType objectiveType;
        public int objectiveProgress;
        public int objectiveTarget;
        public bool objectiveAchieved;
    }
}
