/*
 * Drives the main menu: it switches among panels held by MainMenuHandler, tracks the current
 * screen in menuState, and sends the Escape key to BackGame. EnableMenuPanel is the shared switch:
 * it hides every known panel and shows the requested one, so most Open methods call it and then
 * play the button sound. BackGame moves menuState from weapon selection to stage detail to stage
 * selection, and at stage selection it toggles the quit dialog. LoadScene starts the Gameplay
 * scene asynchronously, and Update shows its progress on the loading bar each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ControlFreak2;

namespace DevGameArchitecture
{
    [DevClassHeader("Main Menu Manager", true, "icon_v2", false, "")]
    public class MainMenuManager : MainMenuHandler
    {
        public GameObject characterObject;
        public GameObject thisObject;
        private GameManagement gameManagement;
        public CoinsManager coinsManager;
        public string removeAdsProductID;
        AsyncOperation asyncOperation;

        private int playerIndex;
        private int startIndex;
        private int endIndex = 2;

        public static MainMenuManager instance;

        private void Awake()
        {
            gameManagement = GetComponent<GameManagement>();
            // The time scale is reset to 1 whenever this object wakes, whatever value the previous
            // scene left.
            Time.timeScale = 1;
            MakeSingleton();
        }

        /// <summary>
        /// Unlike the data managers, this object is not kept across scene loads, so each menu scene
        /// brings its own instance; a second copy in the same scene is destroyed.
        /// </summary>
        private void MakeSingleton()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
            name = "[MANAGER]- MAIN_MENU_MANAGER";
        }
        private void Start()
        {
            InitMenuItems();
        }

        private void Update()
        {
            if (asyncOperation != null && !asyncOperation.isDone)
            {
                // The bar shows AsyncOperation.progress, a fraction from 0 to 1, and stops
                // updating once isDone is true.
                loadingFillImageBar.fillAmount = asyncOperation.progress;
            }
            // Unity also reports the Android back button as Escape, so both reach BackGame.
            if (CF2Input.GetKeyDown(KeyCode.Escape))
            {
                BackGame();
            }
        }

        public void LoadScene()
        {
            // BackGame has no case for Loading, so Escape does nothing while the scene loads.
            menuState = MenuState.Loading;
            sideButtonsPanel.SetActive(false);
            EnableMenuPanel(loadingPanel);
            asyncOperation = SceneManager.LoadSceneAsync("Gameplay");
        }

        /// <summary>
        /// Chooses the panel from menuState: the story panel at StageSelection, the stage panel at
        /// StageDetail, and weapon selection at WeaponSelection; any other state does nothing.
        /// </summary>
        public void OpenStoryPanel()
        {
            if (menuState == MenuState.StageSelection)
            {
                EnableMenuPanel(storyPanel);
            }
            else if (menuState == MenuState.StageDetail)
            {
                OpenStagePanel(false);
            }
            else if (menuState == MenuState.WeaponSelection)
            {
                OpenWeaponSectionPanel();
            }
        }

        public void OpenStorePanel()
        {
            EnableMenuPanel(storePanel);
            PlayButtonSFX();
        }

        public void OpenStagePanel(bool showAd)
        {
            menuState = MenuState.StageDetail;
            EnableMenuPanel(stagePanel);
            PlayButtonSFX();
            if (showAd)
            {
                // The ad is requested only when the caller asks for it; the back path calls this
                // method with false.
                AdsAnalyticsManager.instance.ShowMainMenuAds();
            }
        }

        public void OpenWeaponSectionPanel()
        {
            menuState = MenuState.WeaponSelection;
            EnableMenuPanel(weaponSelectionPanel);
            PlayButtonSFX();
        }

        public void OpenWeaponDetailPanel()
        {
            EnableMenuPanel(weaponDetailPanel);
            PlayButtonSFX();
        }

        public void OpenCharacterSelectionPanel()
        {
            // Character selection swaps whole objects instead of panels, so whichever menu panel
            // was open stays set underneath.
            thisObject.SetActive(false);
            characterObject.SetActive(true);
            PlayButtonSFX();
        }

        public void CharacterSelected()
        {
            thisObject.SetActive(true);
            characterObject.SetActive(false);
            PlayButtonSFX();
        }

        public void OpenWeaponsPanel()
        {
            EnableMenuPanel(weaponsPanel);
            // The weapons panel holds two child views: child 1 is shown for weapons and child 0
            // for boosts.
            weaponsPanel.transform.GetChild(0).gameObject.SetActive(false);
            weaponsPanel.transform.GetChild(1).gameObject.SetActive(true);
            PlayButtonSFX();
        }
        public void OpenBoostsPanel()
        {
            EnableMenuPanel(weaponsPanel);
            weaponsPanel.transform.GetChild(1).gameObject.SetActive(false);
            weaponsPanel.transform.GetChild(0).gameObject.SetActive(true);
            PlayButtonSFX();
        }

        public void OpenCurrencyPanel()
        {
            // This shows the currency panel without EnableMenuPanel, so the panel that was open
            // stays visible with it.
            currencyPanel.SetActive(true);
            PlayButtonSFX();
        }
        public void CloseCurrencyPanel()
        {
            currencyPanel.SetActive(false);
            PlayButtonSFX();
        }

        public void OpenSettingsPanel()
        {
            EnableMenuPanel(settingsPanel);
            PlayButtonSFX();
        }

        private void CloseSettingPanel()
        {
            settingsPanel.SetActive(false);
        }

        private void InitMenuItems()
        {
            instance = this;

            if (AdsAnalyticsManager.instance.IsInAppPurchased())
            {
                removeAdsButton.gameObject.SetActive(false);
            }
            // TO_NEXT_LEVEL works as a one-time flag: when it is set, it is cleared and the menu
            // starts at StageSelection without opening a panel; otherwise OpenStoryPanel picks a
            // panel from the current menuState.
            if (!GameConstants.TO_NEXT_LEVEL)
            {
                OpenStoryPanel();
            }
            else
            {
                GameConstants.TO_NEXT_LEVEL = false;
                menuState = MenuState.StageSelection;
            }
        }
        //Purchase Menu
        public void HideRemoveads()
        {
            removeAdsButton.gameObject.SetActive(false);
        }

        public void EnableMenuPanel(GameObject panelToActive)
        {
            // activeInHierarchy is false when a parent is inactive, so such a panel still goes
            // through the reset below.
            if (panelToActive.activeInHierarchy)
            {
                return;
            }
            // Every panel this menu knows is hidden first, so the requested panel is the only one
            // of them left visible.
            characterSelectionPanel.SetActive(false);
            storePanel.SetActive(false);
            storyPanel.SetActive(false);
            stagePanel.SetActive(false);
            weaponsPanel.SetActive(false);
            boostsPanel.SetActive(false);
            weaponDetailPanel.SetActive(false);
            weaponSelectionPanel.SetActive(false);
            loadingPanel.SetActive(false);
            gameExitPanel.SetActive(false);
            currencyPanel.SetActive(false);
            settingsPanel.SetActive(false);
            panelToActive.SetActive(true);
        }

        public void BackGame()
        {
            switch (menuState)
            {
                case MenuState.StageSelection:
                    // At StageSelection, Escape toggles the quit dialog, and an ad is requested
                    // only when the dialog opens.
                    if (!gameExitPanel.activeSelf)
                    {
                        ShowOrHideQuitDialog(true);
                        AdsAnalyticsManager.instance.ShowMainMenuAds();
                    }
                    else
                    {
                        ShowOrHideQuitDialog(false);
                    }
                    break;
                case MenuState.StageDetail:
                    // menuState is set first because OpenStoryPanel picks its panel from it, so
                    // this opens the story panel.
                    menuState = MenuState.StageSelection;
                    OpenStoryPanel();
                    break;
                case MenuState.WeaponSelection:
                    // OpenStagePanel sets menuState to StageDetail, so the next Escape goes back
                    // to stage selection.
                    OpenStagePanel(false);
                    break;
            }
        }

        private void ShowOrHideQuitDialog(bool changeState)
        {
            gameExitPanel.SetActive(changeState);
        }

        public void QuitApplication()
        {
            Application.Quit();
        }

        public void OpenMoreAppsLink()
        {
            Application.OpenURL(AdsAnalyticsManager.instance.GetMoreAppsLink());
        }
        // Store methods
        public void RestorePurchases()
        {
            IAPPlugin.instance.RestorePurchases();
        }

        public void BuyItem()
        {
            IAPPlugin.instance.BuyProductID(removeAdsProductID);
        }
        public void PlayButtonSFX()
        {
            if (SoundManager.instance)
            {
                SoundManager.instance.PlaySound(SoundsEnum.Button.ToString(), true);
            }
        }
    }
}
