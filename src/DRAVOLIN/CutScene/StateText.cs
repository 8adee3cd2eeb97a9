/*
 * A serializable record pairing a text string with two float timing values.
 */
using UnityEngine;

namespace DRAVOLIN.CutScene
{
    [System.Serializable]
    public class StateText
    {
        public float TimeToShow;
        public float TimeBeforeShow;
        public string sText;
    }

}
