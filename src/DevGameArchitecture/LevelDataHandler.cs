/*
 * Stores one level's setup for the inspector and other scripts: heading, total time, chapter,
 * start position, the current character (hidden from the inspector), and enemy counts and objects.
 */
using UnityEngine;
using System.Collections.Generic;
using DevGameArchitecture;
using DG.Tweening;

namespace DevGameArchitecture
{
    /// <summary>
    /// It holds the data for 1 level.
    /// </summary>
    public class LevelDataHandler : DevMonoBehaviour
    {
        [DevEditorToolbar("Level Objectives")]
        public string levelHeading;
        public int levelTotalTime;
        public eChapters _currentLevel;
        public Transform levelStartingPosition;
        [HideInInspector]
        public GameObject currentGameCharacter;

        [Header("Enemy Details")]
        public int activeEnemyNumber;
        public int deadEnemiesCounter;
        public List<GameObject> enemiesInLevel;
    }
}
