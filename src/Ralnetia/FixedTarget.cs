/*
 * A serializable pairing of a target transform with an integer indicator ID.
 */
using UnityEngine;

namespace Ralnetia
{   [System.Serializable]
    public class FixedTarget
    {
        public Transform target;
        public int indicatorID;
    }

}
