/*
 * Holds the main menu's current state and inspector references to its panels, buttons and loading
 * image; it contains no logic.
 */
using UnityEngine;
using UnityEngine.UI;
using DevGameArchitecture;

namespace DevGameArchitecture
{
    public class MainMenuHandler : DevMonoBehaviour
    {
        [DevEditorToolbar("UI Panels")]
        public MenuState menuState;
        /// <summary>
        /// The screens the main menu can be in. Only the chosen value is stored, and this class has
        /// no mapping from a state to the panels above, so setting menuState alone toggles nothing.
        /// </summary>
        public enum MenuState
        {
            StageSelection,
            StageDetail,
            WeaponSelection,
            CharaccterSelection,
            CharacterLocked,
            Loading,
            Exit
        }
        
        public GameObject storyPanel;
        public GameObject characterSelectionPanel;
        public GameObject stagePanel;
        public GameObject storePanel;
        public GameObject weaponSelectionPanel;
        public GameObject weaponsPanel;
        public GameObject boostsPanel;
        public GameObject weaponDetailPanel;
        public GameObject loadingPanel;
        public GameObject sideButtonsPanel;
        public GameObject currencyPanel;
        public GameObject gameExitPanel;
        public GameObject settingsPanel;

        [Header("----- UI Buttons")]
        [DevEditorToolbar("Other UI")]
        public Button removeAdsButton;
        public Button restoreButton;
        public Button moreGamesButton;

        [Header("----- UI Images")]
        public Image loadingFillImageBar;
    }
}
