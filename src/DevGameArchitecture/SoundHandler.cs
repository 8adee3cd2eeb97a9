/*
 * A ScriptableObject asset holding the game's sound clips, loaded on first access to Instance and
 * cached in the static field.
 */
using UnityEngine;
using System.Collections.Generic;
using DevGameArchitecture;

namespace DevGameArchitecture
{
    [System.Serializable]
    public class SoundHandler : ScriptableObject
    {
        public static SoundHandler soundHandlerInstance;
        public SoundsEnum gameSoundsEnum;
        public List<AudioClip> gameSoundsList = new List<AudioClip>();

        public static SoundHandler Instance
        {  get
            {
                if (!soundHandlerInstance)
                {
                    // Resources.Load yields null if the asset is missing or of another type, so
                    // later accesses try the load again.
                    soundHandlerInstance = Resources.Load("SoundHandler") as SoundHandler;
                }
                return soundHandlerInstance;
            }
        }
    }
}
