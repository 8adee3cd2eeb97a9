/*
 * Links a waypoint to the one after it, forming enemy patrol chains.
 */
using UnityEngine;

public class NextPointRefference : MonoBehaviour
{
    public GameObject nextPoint;
}
