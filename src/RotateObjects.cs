/*
 * Spins every listed object about its local up axis by one degree per frame.
 */
using UnityEngine;

public class RotateObjects : MonoBehaviour
{
    public GameObject[] objects;

    void Start()
    {
    }

    void Update()
    {
        foreach (GameObject toRotate in objects){
            toRotate.transform.Rotate(Vector3.up);
        }
    }
}
