/*
 * Switches the player between a lizard form and a drone form, each with its own prefab, camera,
 * controls panel, shooting button and shift button. SetCurrentLevelTransform picks the starting
 * form for a level, TransformPlayer flips to the other one, and a level-complete event hides the
 * active form three seconds later and shows the default camera. All of these read
 * playerTransformation: LizardToDrone means the drone is active and DroneToLizard means the lizard
 * is active. Each switch also sends a camera-change and a player-transform event and plays a
 * full-screen clip.
 */
using DevGameArchitecture;
using UnityEngine;
using UnityEngine.UI;

namespace DevGameArchitecture
{
    [DevClassHeader("Player's Transformation Handler", true, "icon_v2", false)]
    public class PlayerTransformationHandler : DevMonoBehaviour
    { 
        public PlayerTransformation playerTransformation;
        public GameObject defaultCamera;

        [Header("------- Lizard Elements -------")]
        [DevEditorToolbar("Lizard & Drone")]
        public GameObject playerLizardPrefab;
        public GameObject lizardControllsPanel;
        public GameObject lizardCamera;
        public Button shiftToDroneButton;
        public Button lizardShootingButton;
        public string lizardVideoName;

        [Header("------- Drone Elements -------")]
        public GameObject playerDronePrefab;
        public GameObject droneControllsPanel;
        public GameObject droneCamera;
        public Button shiftToLizardButton;
        public Button droneShootingButton;
        public string droneVideoName;
        public static PlayerTransformationHandler instance;

        /// <summary>
        /// Listens only while enabled; OnDisable removes the same listener, so a disabled handler
        /// gets no level-complete calls.
        /// </summary>
        void OnEnable()
        {
            EventHandler.OnLevelComplete.AddListener(OffOnLevelComplete);
        }
        void OnDisable()
        {
            EventHandler.OnLevelComplete.RemoveListener(OffOnLevelComplete);
        }
        void Awake()
        {
            MakeSingleton();
        }

        /// <summary>
        /// Keeps the first instance and has later copies destroy their own GameObject. The rename
        /// below still runs on a copy, because Destroy takes effect at the end of the frame.
        /// </summary>
        private void MakeSingleton()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                if (instance != this)
                {
                    Destroy(gameObject);
                }
            }
            name = "[MANAGER]- PLAYER_TRANSFORMATION_HANDLER"; 
        }

        /// <summary>
        /// Sets the starting form for a level; any other enum value changes nothing.
        /// </summary>
        public void SetCurrentLevelTransform(PlayerTransformation transformationName, Transform startPosition)
        {
            playerTransformation = transformationName;

            switch (playerTransformation)
            {
                case PlayerTransformation.LizardToDrone:
                    TransformToDrone(true, true);
                    // Runs after TransformToDrone, which placed the drone above the lizard, so
                    // this overrides that with 20 units above the level start point. The lizard,
                    // below, is placed exactly on the start point.
                    SetPlayerPositions(playerDronePrefab.transform, startPosition, true);
                    break;

                case PlayerTransformation.DroneToLizard:
                    TransformToLizard(true, true);
                    SetPlayerPositions(playerLizardPrefab.transform, startPosition,false);
                    break;

                default:
                    break;
            }
        }

        void PlayVideo(string videoName)
        {
            Handheld.PlayFullScreenMovie(videoName, Color.black, FullScreenMovieControlMode.Hidden);
        }
        /// <summary>
        /// Copies position and rotation; with addHeight the target is raised 20 world units, e.g. a
        /// source at (5, 0, 3) yields (5, 20, 3).
        /// </summary>
        void SetPlayerPositions(Transform toPlayerTransform, Transform fromPlayerTransform, bool addHeight)
        {
            if (addHeight)
            {
                toPlayerTransform.SetPositionAndRotation(fromPlayerTransform.position + new Vector3(0, 20, 0), fromPlayerTransform.rotation);
            }
            else
            {
                toPlayerTransform.SetPositionAndRotation(fromPlayerTransform.position, fromPlayerTransform.rotation);
            }
        }
        public void OffOnLevelComplete() 
        {
            // Invoke finds the method by its name string, so renaming OnDefaultCamera would
            // silently stop this delayed call.
            Invoke("OnDefaultCamera", 3f);
        }
        /// <summary>
        /// Turns the active form off through the false path, which skips the cross-call, video and
        /// events. The default camera is enabled last, because both form methods switch it off at
        /// their end.
        /// </summary>
        void OnDefaultCamera()
        {
            switch (playerTransformation)
            {
                case PlayerTransformation.LizardToDrone:
                    TransformToDrone(false, false);
                    break;

                case PlayerTransformation.DroneToLizard:
                    TransformToLizard(false, false);
                    break;
            }
            defaultCamera.SetActive(true);
        }

        /// <summary>
        /// Flips to the form opposite the current one; the form methods update
        /// playerTransformation, so the next call flips back.
        /// </summary>
        public void TransformPlayer()
        {
            switch (playerTransformation)
            {
                case PlayerTransformation.LizardToDrone:
                    TransformToLizard(true, false);
                    break;

                case PlayerTransformation.DroneToLizard:
                    TransformToDrone(true, false);
                    break;

                default:
                    break;
            }
        }

        void TransformToLizard(bool activeState,bool startActive)
        {
            lizardCamera.SetActive(activeState);
            lizardControllsPanel.SetActive(activeState);
            lizardShootingButton.gameObject.SetActive(activeState);
            shiftToDroneButton.gameObject.SetActive(activeState);
            playerLizardPrefab.SetActive(activeState);
            if (activeState)
            {
                // Only the activating call makes this cross-call, and the inner call gets false,
                // so the mutual recursion stops after one level.
                TransformToDrone(!activeState, false);
                // The drone is already hidden here, but its transform still gives the pose, so the
                // lizard appears where the drone was.
                SetPlayerPositions(playerLizardPrefab.transform, playerDronePrefab.transform, false);
                EventHandler.OnCameraChange.Send(lizardCamera.GetComponent<Camera>());
                playerTransformation = PlayerTransformation.DroneToLizard;
                PlayVideo(lizardVideoName);
                EventHandler.OnPlayerTransform.Send(playerLizardPrefab);
            }
            // Runs on both showing and hiding, so any call leaves the default camera off until
            // OnDefaultCamera turns it on.
            defaultCamera.SetActive(false);
        }

        void TransformToDrone(bool activeState,bool startActive)
        {
            droneCamera.SetActive(activeState);
            droneControllsPanel.SetActive(activeState);
            droneShootingButton.gameObject.SetActive(activeState);
            shiftToLizardButton.gameObject.SetActive(activeState);
            playerDronePrefab.SetActive(activeState);
            if (activeState)
            {
                TransformToLizard(!activeState, false);
                // The drone appears 20 units above the lizard's current position.
                SetPlayerPositions(playerDronePrefab.transform, playerLizardPrefab.transform, true);
                EventHandler.OnCameraChange.Send(droneCamera.GetComponent<Camera>());
                playerTransformation = PlayerTransformation.LizardToDrone;
                PlayVideo(droneVideoName);
                EventHandler.OnPlayerTransform.Send(playerDronePrefab);
            }
            defaultCamera.SetActive(false);
        }
    }
}
