/*
 * Spawns a copy of the torpedo prefab at this object's position and rotation every 20 seconds,
 * first after 20 seconds, while the object stays active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TorpedoLauncher : MonoBehaviour
{
    public GameObject torpedo;
    // Start is called before the first frame update
    void Start()
    {
            StartCoroutine(LaunchTorpedoes());
        
    }

    IEnumerator LaunchTorpedoes()
    {
            while (true)
            {
                yield return new WaitForSeconds(20f);
                Debug.Log("Torpedo Launched");
                Instantiate(torpedo, transform.position, transform.rotation);
            }
    }
}
