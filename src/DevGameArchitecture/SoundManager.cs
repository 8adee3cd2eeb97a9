using UnityEngine;
using DevGameArchitecture;

namespace DevGameArchitecture
{
    /// <summary>
    /// Plays the game's sounds by name from the SoundHandler asset: effects on one source, music on
    /// the other.
    /// </summary>
    [DevClassHeader("Sound Manager", true, "icon_v2", false)]
    public class SoundManager : DevMonoBehaviour
    {
        public static SoundManager instance;
        public AudioSource sfxAudioSource;
        public AudioSource musicAudioSource;

        void Awake()
        {
            MakeSingleton();
        }

        void MakeSingleton()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }

        public void PlaySound(string soundName, bool isSfx)
        {
            AudioSource source = isSfx ? sfxAudioSource : musicAudioSource;
            source.clip = SoundHandler.Instance.gameSoundsList.Find(clip => clip.name == soundName);
            source.Play();
        }
    }
}
