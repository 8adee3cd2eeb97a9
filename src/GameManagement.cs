/*
 * Selects one of three characters and spawns it into a level. In the menu the camera pans between
 * character models as the player browses. Commit fixes the browsed choice, and SaveCurrentPlayer
 * stores it in PlayerPrefs under the key read by Awake and SpawnPlayer. SpawnPlayer activates only
 * the saved character and its canvas, places it at the active level's start and starts the level
 * timer.
 */
using DevGameArchitecture;

using UnityEngine;

public class GameManagement : MonoBehaviour
{
    public string from;

    public GameObject MainCanvas;
    public GameObject SideCanvas;
    public GameObject cam;
    public GameObject[] characters;
    private int committedPlayer;

    public GameObject[] playersImages;
    private int currentPlayer;

    public GameObject[] players;
    public GameObject[] canvasForPlayers;

    public GameObject inGamePanel;
    public GameObject outGamePanel;
    public GameObject pausePanel;

    private TimerHandler timerHandler;
    private LevelsHandler levelsHandler;

    void Awake()
    {
        currentPlayer = PlayerPrefs.GetInt("currentPlayer", 0);
        // Saving without Commit keeps the previously stored choice.
        committedPlayer = currentPlayer;

        if (from == "menu")
        {
            foreach (GameObject toDisable in playersImages)
            {
                toDisable.SetActive(false);
            }
            playersImages[currentPlayer].SetActive(true);


            // Only x follows the character; the camera keeps its height and depth.
            cam.transform.position = new Vector3(characters[currentPlayer].transform.position.x, cam.transform.position.y, cam.transform.position.z);
        }
    }

    public void SpawnPlayer()
    {
        currentPlayer = PlayerPrefs.GetInt("currentPlayer", 0);
        // Spawning happens only with a TimerHandler on this object, and the LevelsHandler on it
        // must have an active level.
        if (gameObject.GetComponent<TimerHandler>())
        {
            levelsHandler = gameObject.GetComponent<LevelsHandler>();

            // Fixed at three, so players and canvasForPlayers each need at least three entries.
            for (int i = 0; i < 3; i++)
            {
                if (i == currentPlayer)
                {
                    players[i].SetActive(true);
                    canvasForPlayers[i].SetActive(true);
                    

                    players[i].transform.position = levelsHandler.activeLevel.levelStartingPosition.position;
                }
                else
                {
                    players[i].SetActive(false);
                    canvasForPlayers[i].SetActive(false);
                }

            }

            timerHandler = gameObject.GetComponent<TimerHandler>();
            timerHandler.minutesToRefill = levelsHandler.activeLevel.levelTotalTime;
            timerHandler.StartTimer();
        }
    }

    public void nextPlayer()
    {
        currentPlayer += 1;
        // Next from 2 wraps to 0; previous from 0 wraps to 2.
        if (currentPlayer == 3)
        {
            currentPlayer = 0;
        }
        cam.transform.position = new Vector3(characters[currentPlayer].transform.position.x, cam.transform.position.y, cam.transform.position.z);
    }

    public void prevPlayer()
    {
        currentPlayer -= 1;
        if (currentPlayer == -1)
        {
            currentPlayer = 2;
        }
        cam.transform.position = new Vector3(characters[currentPlayer].transform.position.x, cam.transform.position.y, cam.transform.position.z);
    }

    public void Commit()
    {
        committedPlayer = currentPlayer;
    }

    public void SaveCurrentPlayer()
    {
        PlayerPrefs.SetInt("currentPlayer", committedPlayer);
    }
}
