using UnityEngine;
using DevGameArchitecture;

namespace DevGameArchitecture
{
    /// <summary>
    /// One stage: counts its dead enemies and completes the level when all of them are dead.
    /// </summary>
    [DevClassHeader("Level Manager", true, "icon_v2", false)]
    public class LevelManager : LevelDataHandler
    {
        void OnEnable()
        {
            EventHandler.OnEnemyDead.AddListener(CountDeadEnemy);
        }

        void OnDisable()
        {
            EventHandler.OnEnemyDead.RemoveListener(CountDeadEnemy);
        }

        void CountDeadEnemy()
        {
            deadEnemiesCounter++;
            if (deadEnemiesCounter == activeEnemyNumber)
            {
                EventHandler.OnLevelComplete.Send();
            }
        }
    }
}
