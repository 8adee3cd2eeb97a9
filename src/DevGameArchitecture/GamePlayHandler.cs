/*
 * Holds the gameplay UI's current state and inspector references to its panels and next button; it
 * contains no logic.
 */
using UnityEngine;
using UnityEngine.UI;
using DevGameArchitecture;

namespace DevGameArchitecture
{
    public class GamePlayHandler : DevMonoBehaviour
    {
        [DevEditorToolbar("UI Panels")]
        public GamePlayState gamePlayState;
        /// <summary>
        /// The screens the gameplay UI can be in. Only the stored value is kept, so changing
        /// gamePlayState does not show or hide any panel in this class.
        /// </summary>
        public enum GamePlayState
        {
            Objective,
            GamePlay,
            PauseScreen,
            LevelFail,
            LevelComplete,
            RateUs,
            PinCodeSecurityCamera
        }

        public GameObject pausePanel;
        public GameObject rateUSPanel01;
        public GameObject rateUSPanel02;
        public GameObject rateUSPanel03;
        public GameObject revivePanel;
        public GameObject objectivePanel;
        public GameObject levelFailPanel;
        public GameObject gamePlayUIPanel;
        public GameObject levelCompletePanel;
        public GameObject fadeInPanel;
        public GameObject fadeOutPanel;
        public GameObject fadeInOutPanel;

        [Header("----- UI Buttons -----")]
        [DevEditorToolbar("Other UI")]
        public Button nextButton;
    }
}
