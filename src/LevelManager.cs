/*
 * Sets up a level at scene start. It picks one spawn set at random, spawns each attacker listed
 * for the selected level at a random waypoint of that set, and adds an off-screen indicator for
 * each. It then places the player at the set's start point. GameManager reads levelInfo,
 * levelCamera and playerTransfrom from here.
 */
using UnityEngine;
using System;
using Invector.CharacterController;
using System.Collections.Generic;
using Invector;

public class LevelManager : MonoBehaviour
{
    public Transform playerTransfrom;
    private GameManager gm;
    public GameObject levelCamera;


    int randomIndex;
    int levelIndex;

    int characterIndex;

    public List<LevelInfo> levelInfo = new List<LevelInfo>();
    public List<SpawnPoints> levelWayPointAndSpawnPoints = new List<SpawnPoints>();

    public void Start()
    {
        // The integer Random.Range leaves out its maximum, so with 3 spawn sets this gives 0, 1 or
        // 2.
        randomIndex = UnityEngine.Random.Range(0, levelWayPointAndSpawnPoints.Count);

        levelIndex = MainMenuScript.selectedLevelIndex;
        characterIndex = MainMenuScript.selectedCharacterIndex;
        gm = GameManager.instance;

        InstantiatePlayerAndEnemies();
    }


    private void InstantiatePlayerAndEnemies()
    {

        for (int i = 0; i < levelInfo[levelIndex].aiAttackers.Length; i++)
        {

            // Each attacker draws its own start waypoint, so two attackers can start on the same
            // one.
            int waypointIndex = UnityEngine.Random.Range(0, levelWayPointAndSpawnPoints[randomIndex].waypointParent.transform.childCount);
            GameObject attacker = Instantiate(levelInfo[levelIndex].aiAttackers[i].gameObject, levelWayPointAndSpawnPoints[randomIndex].waypointParent.transform.GetChild(waypointIndex).position, levelWayPointAndSpawnPoints[randomIndex].waypointParent.transform.GetChild(waypointIndex).rotation);
            Debug.Log(attacker.name);
            gm.offscreen.AddIndicator(attacker.transform, 0);


            // The camera comes from the chosen spawn set; GameManager turns it on at start and off
            // when the objective is dismissed.
            levelCamera = levelWayPointAndSpawnPoints[randomIndex].levelCamera;


            for (int j = 0; j < levelWayPointAndSpawnPoints[randomIndex].waypointParent.transform.childCount; j++)
            {
                // Every attacker gets all waypoints of the set, in child order.
                attacker.GetComponent<AiScript>().wayPoint.Add(levelWayPointAndSpawnPoints[randomIndex].waypointParent.transform.GetChild(j));
            }
        }


        playerTransfrom.position = levelWayPointAndSpawnPoints[randomIndex].playerInitPoint.position;
        playerTransfrom.rotation = levelWayPointAndSpawnPoints[randomIndex].playerInitPoint.rotation;

    }
}
[Serializable]
public class SpawnPoints
{
    public Transform waypointParent;
    public Transform playerInitPoint;
    public GameObject levelCamera;
}
