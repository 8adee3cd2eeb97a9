/*
 * Wraps four inspector-assigned audio sources in public play, stop and pause methods, so UI
 * buttons or other scripts can trigger click, menu, gameplay and flight sounds.
 */
using UnityEngine;

public class SoundHandler : MonoBehaviour
{
    public AudioSource buttonClick, mainMenu, gameplay,falconFly;

    public void PlayButtonSound()
    {
        buttonClick.Play();
    }
    public void FalconFLySoundPlay()
    {
        falconFly.Play();
    }
    public void FalconFLySoundStop()
    {
        falconFly.Stop();
    }
    public void GameplaySoundPlay()
    {
        gameplay.Play();

    }
    public void GameplaySoundStop()
    {
        gameplay.Stop();

    }
    public void GameplaySoundPause()
    {
        gameplay.Pause();

    }
    // Update is called once per frame
    void Update()
    {

      

    }
}
