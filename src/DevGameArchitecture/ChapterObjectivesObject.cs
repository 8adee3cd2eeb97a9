using System.Collections.Generic;
using UnityEngine;

namespace DevGameArchitecture
{
    /// <summary>
    /// Designer-set chapter list that GameDataManager seeds its first save from.
    /// </summary>
    public class ChapterObjectivesObject : ScriptableObject
    {
        public List<Chapter> chapterList;
    }
}
