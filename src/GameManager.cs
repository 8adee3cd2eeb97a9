/*
 * Runs one gameplay level. On Start it reads the selected level's time limit from LevelManager and
 * counts it down on a slider each frame. The level fails on low health or when the time runs out,
 * and it is won once as many enemies have died as the level has attackers. Time.timeScale is 0
 * while a dialog is open (objective, pause, failure or win) and 1 again when play resumes. A
 * finished rewarded ad revives the player, and a win updates the unlock and currency prefs.
 */
using System.Collections;
using UnityEngine;
using Invector.CharacterController;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;
using UnityEngine.UI;
using Invector;

public class GameManager : MonoBehaviour
{
    public GameObject pauseDialog;
    public GameObject levelComplete;
    public GameObject levelFailed;
    public GameObject rateUsDialog;
    public GameObject reveiveDialog;
    public GameObject loading;
    public GameObject timeUpDialog;
    public GameObject objectiveDialog;
    public GameObject nextButton;

    public LevelManager levelManager;
 
    public Slider loadingSlider;
    public Slider levelTimeSlider;
    public Text objectiveText;
    public Text earningText;
    public Camera tpsCamera;
    public CanvasGroup gamePlayUI;
    public AudioSource sfxAudioSource;
    /// <summary>
    /// Set in Awake, so other scripts in the scene can read it from their Start.
    /// </summary>
    public static GameManager instance;
    public Ralnetia.OffScreenIndicator offscreen;
    public bool isPlayerDead;
    /// <summary>
    /// Being static, it outlives scene reloads, but Start resets it. So the pause interstitial
    /// plays at most once per level load.
    /// </summary>
    private static bool adShownOnPause = false;

    private int enemiesDiedCounter = 0;
    private int rateUsDialogCount = 0;
    private float levelTime;
  

    private vThirdPersonController tps;

    public void Awake()
    {
        instance = this;
    }




    private void OnEnable()
    {
        // Added here and removed in OnDisable, so only the enabled manager reacts to a finished
        // rewarded video.
        AdsPlugin.Instance.onCompleteRewardedVideo += CompleteReward;
    }

    private void OnDisable()
    {
        AdsPlugin.Instance.onCompleteRewardedVideo -= CompleteReward;
    }

    public void Start()
    {
        // Play must run at normal speed at level start, whatever time scale was left before the
        // load.
        Time.timeScale = 1f;
        adShownOnPause = false;
        GameAnalytics.NewDesignEvent("UI_Navigation:Gameplay_Screen:Level_Started:" + MainMenuScript.selectedLevelIndex);
        // Update reads tps every frame, so playerTransfrom must carry a vThirdPersonController.
        tps = levelManager.playerTransfrom.GetComponent<vThirdPersonController>();
        // levelInfo is indexed by the level chosen in the menu, so the list needs an entry for
        // every index the menu can set.
        levelTime = levelManager.levelInfo[MainMenuScript.selectedLevelIndex].levelTime;
        levelTimeSlider.maxValue = levelTime;
        levelTimeSlider.value = levelTime;

        levelManager.levelCamera.SetActive(true);

        // The objective dialog opens 5 s of scaled time after start, and ShowObjective then stops
        // time until OK is pressed.
        StartCoroutine(OpenObjectiveDialog());
    }

    IEnumerator OpenObjectiveDialog()
    {
        yield return new WaitForSeconds(5f);
        ShowObjective();
    }




    public void LoadLevel(string levelName)
    {
        StartCoroutine(LoadLevelCoroutine(levelName));
    }

    public void ShowRectangleAd()
    {
        AdsPlugin.Instance.requestRectangleAd(GoogleMobileAds.Api.AdPosition.BottomLeft);
        AdsPlugin.Instance.showRectangleAd();
    }
    void Update()
    {

        isPlayerDead = tps.currentHealth < 5f;
        // Health at or below 5 counts as a failure, once: not again while a failure dialog is open.
        if (tps.currentHealth <= 5f && !levelFailed.activeSelf && !reveiveDialog.activeSelf)
        {
            LevelFailedFun();
        }



        // The slider holds the remaining seconds. Time.deltaTime is 0 while timeScale is 0, so the
        // countdown pauses with every dialog. A 120 s level empties the bar after 120 s of
        // unpaused play.
        if (levelTimeSlider.value > 0f)
        {
            levelTimeSlider.value -= Time.deltaTime;
        }
        else if (!levelFailed.activeSelf && !reveiveDialog.activeSelf)
        {
            // The time has run out. The activeSelf checks stop this from firing again every frame
            // once a failure dialog is showing.
            LevelFailedFun();
        }
    }

    private void LevelFailedFun()
    {
        // Stops time and shows an interstitial. A revive is offered only if a rewarded video is
        // ready; otherwise the plain failure dialog opens.
        Time.timeScale = 0f;
        GameAnalytics.NewDesignEvent("UI_Navigation:Gameplay_Screen:Level_Failed:" + MainMenuScript.selectedLevelIndex);
        ShowAD();
        if (AdsPlugin.Instance.rewardedAvailable())
        {

            reveiveDialog.SetActive(true);
        }
        else
        {
            levelFailed.SetActive(true);
        }
    }

    public void ReviveYesButton()
    {
        // No ad plays in the Windows editor, so the reward is granted at once.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            CompleteReward();
        }
        else
        {


            // The revive itself happens in CompleteReward, through onCompleteRewardedVideo, after
            // the video finishes.
            AdsPlugin.Instance.showRewardedVideo();
        }
        GameAnalytics.NewDesignEvent("UI_Navigation:Gameplay_Screen:Revive_Dialog:Yes_Button");

    }

    public void ReviveNoButton()
    {
        // Turning down the revive falls back to the normal failure dialog.
        reveiveDialog.SetActive(false);
        levelFailed.SetActive(true);
        GameAnalytics.NewDesignEvent("UI_Navigation:Gameplay_Screen:Revive_Dialog:NO_Button");

    }

    public void HideRectangleAD()
    {
        AdsPlugin.Instance.hideRectangleAd();
        AdsPlugin.Instance.destroyRectangleAd();
    }
    public void PauseButtonClick()
    {
        Time.timeScale = 0f;
        if (!adShownOnPause)
        {
            ShowAD();
            adShownOnPause = true;
        }
        pauseDialog.SetActive(true);
    }

    public void CheckLevelComplete()
    {
        // Called once per enemy death. The win comes when the count reaches the length of this
        // level's aiAttackers array, which LevelManager spawns one object per entry from. The
        // count resets only when the scene reloads.
        enemiesDiedCounter++;

        if (enemiesDiedCounter >= levelManager.levelInfo[MainMenuScript.selectedLevelIndex].aiAttackers.Length)
        {
            // The win dialog opens 5 s later, measured in scaled time.
            StartCoroutine(LevelCompleteCoroutine());
            GameAnalytics.NewDesignEvent("UI_Navigation:Gameplay_Screen:Level_Completed:" + MainMenuScript.selectedLevelIndex);
        }

    }


    IEnumerator LevelCompleteCoroutine()
    {
        yield return new WaitForSeconds(5f);
        LevelComplete();
    }
    public void BuyInaaap(string inappString)
    {
        IAPPlugin.instance.BuyProductID(inappString);
    }
    public void NextButtonClick()
    {
        Time.timeScale = 1f;
        // The index stops at 9: from 8 it becomes 9, and from 9 it stays 9.
        if (MainMenuScript.selectedLevelIndex <= 8)
        {
            MainMenuScript.selectedLevelIndex++;
        }
        // Reloads the gameplay scene, whose Start then reads the updated static index.
        LoadLevel("GamePlay");

    }
    private void LevelComplete()
    {
        Time.timeScale = 0f;
        levelComplete.SetActive(true);

        rateUsDialogCount = ++PrefsHandler.GetInstance().RATE_US_COUNTER;
        ShowAD();
        // UnlockedLevel counts levels, while the index is 0-based, so only winning the highest
        // open level unlocks another. For example, index 2 with UnlockedLevel 3 sets it to 4. The
        // last level (index 9) has no next one, so UnlockedLevel stays at most 10.
        if (MainMenuScript.selectedLevelIndex + 1 == PlayerPrefs.GetInt("UnlockedLevel") && MainMenuScript.selectedLevelIndex < 9)
        {
            PlayerPrefs.SetInt("UnlockedLevel", PlayerPrefs.GetInt("UnlockedLevel") + 1);
        }
        // The earning is added to the saved total on every win, including replays of levels
        // already cleared.
        earningText.text = levelManager.levelInfo[MainMenuScript.selectedLevelIndex].levelEarning.ToString();
        PlayerPrefs.SetInt("TotalCurrency", PlayerPrefs.GetInt("TotalCurrency") + levelManager.levelInfo[MainMenuScript.selectedLevelIndex].levelEarning);

        // Index 9 is the last level, so it gets no Next button.
        if (MainMenuScript.selectedLevelIndex == 9)
        {
            nextButton.SetActive(false);

        }

        // Asks for a rating on every second win, counted in the prefs across loads, until the RateUs
        // pref is set.
        if (PlayerPrefs.GetInt("RateUs") == 0 && rateUsDialogCount % 2 == 0 && rateUsDialogCount > 0)
        {
            rateUsDialog.SetActive(true);
        }
    }

    public void OpenLink(string url)
    {
        Application.OpenURL(url);
    }
    public void Resume()
    {
        Time.timeScale = 1f;
        pauseDialog.SetActive(false);
    }

    public void CompleteReward()
    {
        Debug.Log("**************Complete Reward***********");
        // Revives the player by clearing isDead and setting health to 500, well above the 5-point
        // failure threshold, so Update does not fail the level again. It also restores the full
        // level time, closes both failure dialogs and resumes time.
        levelManager.playerTransfrom.GetComponent<vThirdPersonController>().isDead = false;
        levelManager.playerTransfrom.GetComponent<vThirdPersonController>().currentHealth = 500f;
        levelManager.playerTransfrom.GetComponent<vThirdPersonController>().currentStamina = 200;
        levelTimeSlider.value = levelManager.levelInfo[MainMenuScript.selectedLevelIndex].levelTime;
        levelFailed.SetActive(false);
        reveiveDialog.SetActive(false);
        Time.timeScale = 1f;

    }
    public void ShowAD()
    {
        AdsPlugin.Instance.ShowInterstatialAd();
    }

    public void PlayAudioClip(AudioClip clip)
    {
        sfxAudioSource.clip = clip;
        sfxAudioSource.Play();
    }
    /// <summary>
    /// Time goes back to 1 first, and the wait uses real time, so loading works even when it is
    /// started from a dialog that stopped time.
    /// </summary>
    IEnumerator LoadLevelCoroutine(string levelName)
    {

        loading.SetActive(true);
        Time.timeScale = 1f;
        yield return new WaitForSecondsRealtime(2f);
        AsyncOperation AO = SceneManager.LoadSceneAsync(levelName);
        // With activation held back, the progress stops at 0.9. The loop fills the bar up to that
        // point, then lets the scene activate.
        AO.allowSceneActivation = false;
        while (AO.progress < 0.9f)
        {
            loadingSlider.value = AO.progress;
            yield return null;
        }
        loadingSlider.value = AO.progress;
        AO.allowSceneActivation = true;


    }
    /// <summary>
    /// Stops time and shows this level's objective text; ObjectiveDialogOkButton starts time again.
    /// </summary>
    public void ShowObjective()
    {
        Time.timeScale = 0f;
        objectiveText.text = levelManager.levelInfo[MainMenuScript.selectedLevelIndex].levelObjective;
        objectiveDialog.SetActive(true);

    }
    public void ObjectiveDialogOkButton()
    {
        Time.timeScale = 1f;
        // Switches from the level overview camera to the player's third-person camera and makes
        // the gameplay HUD visible.
        levelManager.levelCamera.SetActive(false);
        gamePlayUI.alpha = 1f;
        tpsCamera.enabled = true;
    }



}
