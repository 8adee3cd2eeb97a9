/*
 * Turns this object every frame to face the assigned target transform.
 */
using UnityEngine;

public class GunsLookAtScript : MonoBehaviour
{
    public Transform lookAtObj;
    private Transform thisTransform;

    void Start()
    {
        thisTransform = transform;
    }

    void Update()
    {
        thisTransform.LookAt(lookAtObj);
    }
}
