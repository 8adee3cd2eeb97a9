/*
 * Finds the active game objects carrying the fixed building tag through a static call.
 */
using UnityEngine;


public class SelectByTag : MonoBehaviour  
{
    private static string SelectedTag = "TargetBuilding";

    public static void SelectObjectsWithTag()
    {
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(SelectedTag);
    }
}
