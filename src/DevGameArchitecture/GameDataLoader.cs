namespace DevGameArchitecture
{
    /// <summary>
    /// Holds the chapter asset that GameDataManager seeds from.
    /// </summary>
    public class GameDataLoader : DevMonoBehaviour
    {
        public ChapterObjectivesObject chapterObjectives;
    }
}
