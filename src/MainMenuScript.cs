/*
 * Runs the main menu. On first launch it seeds default prefs. It then lets the player cycle
 * through four characters, buy them with saved currency, pick an unlocked level and load the
 * gameplay scene behind a progress bar. Progress lives in the PlayerPrefs keys UnlockedLevel,
 * CharacterN and TotalCurrency, which GameManager also reads and updates. The chosen level and
 * character go into static fields that the gameplay scene reads. The purchase handlers set unlock
 * prefs and raise onSuccessFullEvent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;

public class MainMenuScript : MonoBehaviour
{

    public GameObject exitDialog;
    public GameObject loading;
    public GameObject characterSelectionPanel;

    public GameObject mainMenuPanel;
    public GameObject levelSelectionPanel;
    public GameObject unlockCharacterDialog;
    public GameObject unlockButton;
    public GameObject notEnoughMoney;

    public delegate void OnInappSuccessFull();
    /// <summary>
    /// InvokeEvents subscribes in OnEnable and unsubscribes in OnDisable. The event is raised after
    /// each unlock or ad-removal handler.
    /// </summary>
    public static event OnInappSuccessFull onSuccessFullEvent;

    public Material bumbleBeeMaterials;

    /// <summary>
    /// prices and characterTextures are indexed by characterIndex, which runs from 0 to 3, so each
    /// needs at least four entries.
    /// </summary>
    public int[] prices;
    public Texture[] characterTextures;

    public Button[] levelButton;
    public Text priceText;
    public Text totalEarning;
    public Slider loadingSlider;
    /// <summary>
    /// Starts at 0 on each menu load, while the static selectedCharacterIndex keeps the last
    /// choice.
    /// </summary>
    int characterIndex;

    public static int selectedCharacterIndex;
    public static int selectedLevelIndex;

    public static MainMenuScript instance;
    private void Awake()
    {
        instance = this;
    }
    private void Start()
    {
        // Defaults are seeded first, so on the very first launch SetLock already reads Character0
        // as owned.
        SetDefaultPref();
        SetLock();
        EnableCharacter();
        AdsPlugin.Instance.ShowInterstatialAd();
        AdsPlugin.Instance.showBannerAd();   
        AdsPlugin.Instance.requestInterstitialAd(MediationSettings.interOnGpEndAdUnitId);
    }
    public void LeftRightButton(int value)
    {
        // Wraps around the four characters: from 3, +1 gives 0; from 0, -1 gives 3.
        characterIndex += value;
        if (characterIndex > 3)
        {
            characterIndex = 0;
        }
        if (characterIndex < 0)
        {
            characterIndex = 3;
        }

        // This is set even for a locked character; CharacterSelectionNextButton won't move on
        // until the shown character is owned.
        selectedCharacterIndex = characterIndex;
        SetLock();
        EnableCharacter();
    }
    private void SetLock()
    {
        totalEarning.text = "You Have: " + PlayerPrefs.GetInt("TotalCurrency");
        // A missing CharacterN key reads as 0, which means locked.
        if (PlayerPrefs.GetInt("Character" + characterIndex) == 0)
        {
            unlockButton.SetActive(true);
            priceText.text = prices[characterIndex].ToString();
        }
        else
        {
            unlockButton.SetActive(false);
            priceText.text = "Purchased";
        }

    }
    private void EnableCharacter()
    {
   
        bumbleBeeMaterials.mainTexture = characterTextures[characterIndex];
    }

    private void SetDefaultPref()
    {
        // DefaultValues marks that this has run. The first launch unlocks level 1 and character 0
        // and starts with no currency.
        if (PlayerPrefs.GetInt("DefaultValues") == 0)
        {
            PlayerPrefs.SetInt("DefaultValues", 1);
            PlayerPrefs.SetInt("UnlockedLevel", 1);
            PlayerPrefs.SetInt("Character0", 1);
            PlayerPrefs.SetInt("TotalCurrency", 0);

        }
    }

    public void UnlockCharacterButton()
    {

        // The confirm dialog opens only for a locked character the player can afford; every other
        // case shows notEnoughMoney.
        if (PlayerPrefs.GetInt("Character" + characterIndex) == 0 && PlayerPrefs.GetInt("TotalCurrency") >= prices[characterIndex])
        {

            unlockCharacterDialog.SetActive(true);

        }
        else
        {
            notEnoughMoney.SetActive(true);
        }
    }


    public void UnlockDialogYesButton()
    {

        // The balance is not checked here; UnlockCharacterButton checks it before opening the
        // dialog.
        PlayerPrefs.SetInt("Character" + characterIndex, 1);

        PlayerPrefs.SetInt("TotalCurrency", PlayerPrefs.GetInt("TotalCurrency") - prices[characterIndex]);
        SetLock();

    }

    public void BuyInappp(string inappID)
    {
        IAPPlugin.instance.BuyProductID(inappID);
    }

    public void ReStoreAds()
    {
        IAPPlugin.instance.RestorePurchases();
    }


    void Update()
    {
        // GetKey is true every frame the key is held, so the activeSelf check makes the dialog and
        // ad open only once.
        if (Input.GetKey(KeyCode.Escape))
        {
            if (!exitDialog.activeSelf)
            {
                exitDialog.SetActive(true);
                ShowAds();
            }

        }
    }
    public void ShowAds()
    {

        AdsPlugin.Instance.ShowInterstatialAd();
    }
    public void ExitGameYesButton()
    {
        Application.Quit();
    }
    public void OpenLink(string url)
    {
        Application.OpenURL(url);
    }

    public void ShowRewardedVideo()
    {
        if (AdsPlugin.Instance)
            AdsPlugin.Instance.showRewardedVideo();
    }
    public void PlayButton()
    {
        mainMenuPanel.SetActive(false);
        characterSelectionPanel.SetActive(true);
    }

    public void LevelSelectionNextButton()
    {
        loading.SetActive(true);
        StartCoroutine(Load());

    }


    public void CharacterSelectionNextButton()
    {
        if (PlayerPrefs.GetInt("Character" + characterIndex) == 1)
        {
            levelSelectionPanel.SetActive(true);
            characterSelectionPanel.SetActive(false);
        }
    }


    IEnumerator Load()
    {
        AsyncOperation AO = SceneManager.LoadSceneAsync("GamePlay");
        AO.allowSceneActivation = false;
        // Activation is held as in GameManager's loader. Here the interstitial is shown once the
        // load reaches 0.9, and then the scene activates.
        while (AO.progress < 0.9f)
        {
            loadingSlider.value = AO.progress;
            yield return null;
        }
        AdsPlugin.Instance.showInterstitialAd(MediationSettings.interOnGpEndAdUnitId);
        loadingSlider.value = AO.progress;
        AO.allowSceneActivation = true;
    }
    public void SetLevelButton()
    {
        // UnlockedLevel counts levels, so a value of 3 enables buttons 0, 1 and 2 and hides the
        // first child of each. levelButton needs at least that many entries.
        for (int i = 0; i < PlayerPrefs.GetInt("UnlockedLevel"); i++)
        {
            levelButton[i].interactable = true;
            levelButton[i].transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    public void SetLevel(int levelIndex)
    {
        // Stores the 0-based index that GameManager uses for levelInfo, then moves the outline
        // highlight to the chosen button.
        selectedLevelIndex = levelIndex;
        for (int i = 0; i < levelButton.Length; i++)
        {
            levelButton[i].GetComponent<Outline>().enabled = false;
        }
        levelButton[selectedLevelIndex].GetComponent<Outline>().enabled = true;
    }



    public void UnlockAllLevel()
    {
        // 10 unlocks every level, matching the last index 9 that GameManager allows.
        PlayerPrefs.SetInt("UnlockedLevel", 10);
        PlayerPrefs.SetInt("unlockalllevel", 1);
        this.SetLevelButton();

        onSuccessFullEvent?.Invoke();


    }


    public void RemoveAds()
    {
        PlayerPrefs.SetInt(AdsPlugin._RemoveAdPrefs, 1);
        AdsPlugin.Instance.hideBannerAd();
        AdsPlugin.Instance.hideRectangleAd();
        onSuccessFullEvent?.Invoke();



    }
    public void UnlockAllCharacter()
    {
        // Four characters, matching the 0 to 3 range in LeftRightButton.
        for (int i = 0; i < 4; i++)
        {

            PlayerPrefs.SetInt("Character" + i, 1);
        }

        unlockButton.SetActive(false);
        unlockCharacterDialog.SetActive(false);
        notEnoughMoney.SetActive(false);
        PlayerPrefs.SetInt("UnlockedAllCharacter", 1);

        onSuccessFullEvent?.Invoke();

    }

    /// <summary>
    /// Both inner calls raise onSuccessFullEvent too, so subscribers receive it three times here.
    /// </summary>
    public void UnlockAll()
    {
        UnlockAllLevel();
        UnlockAllCharacter();
        PlayerPrefs.SetInt("Unlockall", 1);
        onSuccessFullEvent?.Invoke();

    }
}
