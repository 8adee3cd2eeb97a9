/*
 * Waits two seconds, loads the named scene in the background while showing progress on the slider,
 * then lets the scene activate.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashScript : MonoBehaviour
{
    public string levelName;
    public Slider loadingSlider;

    private void Start()
    {
        StartCoroutine(Load());
    }

    IEnumerator Load()
    {
        yield return new WaitForSeconds(2);

        AsyncOperation AO = SceneManager.LoadSceneAsync(levelName);

        AO.allowSceneActivation = false;

        // While activation is held back, progress stops at 0.9, so the loop ends there rather than
        // waiting for 1.
        while (AO.progress < 0.9f)
        {
            loadingSlider.value=AO.progress;
            yield return null;
        }

        loadingSlider.value = AO.progress;

        AO.allowSceneActivation = true;
    }
}
