using UnityEngine;

namespace DevGameArchitecture
{
    /// <summary>
    /// Base class of every DevGameArchitecture component.
    /// </summary>
    public class DevMonoBehaviour : MonoBehaviour
    {
    }
}
