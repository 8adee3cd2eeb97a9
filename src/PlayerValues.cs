/*
 * Keeps one PlayerValues reachable through the static instance: the first to wake claims it, and
 * later copies destroy their own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerValues : MonoBehaviour
{
    public static PlayerValues instance;

    public Image armorBar;
    public float playerArmor;
    public Vector2 armorVect;

    public Image healthBar;
    public float playerHealth;
    public Vector2 healthVect;

    private void MakeSingleton()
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

    void Awake()
    {
        MakeSingleton();
    }
}
