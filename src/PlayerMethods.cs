/*
 * Handles the player vehicle's guns. An enemy sets isLocked and calls SetMeAsEnemy, and Update
 * then aims every gun at that enemy's first child. removeMeAsEnemy clears the lock and resets gun
 * rotations. Firing runs as a coroutine launching slots 0 and 1 each frame until StopFire.
 */
using System.Collections;

using HWRWeaponSystem;

using UnityEngine;
using UnityEngine.UI;

public class PlayerMethods : MonoBehaviour
{
    private Vector2 origHealthVect;
    private Vector2 origArmorVect;

    public GameObject enemyNear;
    public GameObject[] guns;
    public bool isLocked;

    public GameObject gameManager;

    public WeaponController weaponControllerForGuns;
    public WeaponController weaponControllerForMissile;
    private PlayerValues playerValues;

    private bool isFiring;
    private Coroutine firingRoutine;

    void Start()
    {
        isLocked = false;

    }

    public void Revive()
    {

    }

    void Update()
    {
        if (isLocked)
        {
            foreach (GameObject toLook in guns)
            {
                // While locked, enemyNear must be set and have at least one child.
                toLook.transform.LookAt(enemyNear.transform.GetChild(0));
            }
        }
    }

    public void SetMeAsEnemy(GameObject enemy)
    {
        enemyNear = enemy;
    }

    public void removeMeAsEnemy()
    {
        isLocked = false;
        foreach (GameObject toLook in guns)
        {
            toLook.transform.localRotation = Quaternion.identity;
        }
    }

    public void StartFire()
    {
        isFiring = true;
        firingRoutine = StartCoroutine(StartFiring());
    }

    public void StopFire()
    {
        isFiring = false;
        // Needs a prior StartFire to have stored the coroutine.
        StopCoroutine(firingRoutine);
    }

    IEnumerator StartFiring()
    {
        while (isFiring)
        {
            weaponControllerForGuns.LaunchWeapon(0);
            weaponControllerForGuns.LaunchWeapon(1);
            yield return null;
        }
    }

    public void FireMissile()
    {
        weaponControllerForMissile.LaunchWeapon(0);
    }
}
