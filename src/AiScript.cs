/*
 * Drives an enemy that patrols a loop of waypoints until the object tagged "Player" comes within
 * range, then closes in and fires at it. Each frame, Update refreshes the range flag, moves the
 * enemy and copies health into the child slider. TakeDamge lowers health. At zero it marks the
 * enemy dead, notifies the game manager, spawns an explosion and destroys the object after two
 * seconds, and OnDestroy then removes its offscreen indicator.
 */
using System.Collections.Generic;
using UnityEngine;
using HWRWeaponSystem;
using UnityEngine.UI;

public class AiScript : MonoBehaviour
{
    public Transform playerTransform;
    public GameObject onDeathExplosion;
    public Transform target;
    public float range, moveSpeed;
    public float health;
    public float shootRange;
    public bool isPlayerInRange, isdead;
    public List<Transform> wayPoint = new List<Transform>();
    public Slider healthSlider;
    WeaponController weapon;
    int wayPointIndex;
    Rigidbody rb;
    GameManager gm;
    void Start()
    {
        weapon = GetComponentInChildren<WeaponController>();
        playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        rb = GetComponent<Rigidbody>();
        healthSlider = GetComponentInChildren<Slider>();
        // The starting health becomes the slider's maximum, so the slider shows how much health is
        // left.
        healthSlider.maxValue = health;
        // While patrolling, the weapon aims at the parent of the first waypoint.
        target = wayPoint[0].transform.parent;
        gm = GameManager.instance;
    }
    void Update()
    {
        CheckPlayerInRange();
        Movement();
        healthSlider.value = health;
    }

    public void Movement()
    {
        if (!isPlayerInRange && !isdead)
        {
            transform.position = Vector3.MoveTowards(transform.position, wayPoint[wayPointIndex].position,
                 Time.deltaTime * moveSpeed);
            weapon.transform.LookAt(target);
            Vector3 dir = wayPoint[wayPointIndex].position - transform.position;
            transform.rotation = Quaternion.LookRotation(dir);
            if (Vector3.Distance(transform.position, wayPoint[wayPointIndex].position) < 1.0f)
            {
                // The index wraps modulo the count, so with three waypoints it goes 2 to 0 and the
                // patrol loops.
                wayPointIndex = (wayPointIndex + 1) % wayPoint.Count;
            }
        }
        else if (isPlayerInRange && !isdead && Vector3.Distance(transform.position, playerTransform.position) > shootRange)
        {
            transform.position = Vector3.MoveTowards(transform.position, playerTransform.position, Time.deltaTime * moveSpeed);
            weapon.transform.LookAt(playerTransform);
            Vector3 dir = playerTransform.position - transform.position;
            transform.rotation = Quaternion.LookRotation(dir);
        }

        if (isPlayerInRange && !isdead && !gm.isPlayerDead)
        {
            weapon.LaunchWeapon();
        }
    }

    public void TakeDamge(vDamage damage)
    {
        // Once dead, further hits are ignored, so the level check and explosion run once.
        if (!isdead)
        {
            health -= damage.damageValue;

            if (health <= 0)
            {
                isdead = true;
                GameManager.instance.CheckLevelComplete();
                Instantiate(onDeathExplosion, transform.position, transform.rotation, transform);
                Destroy(gameObject, 2.0f);
            }
        }
    }

    private void OnDestroy()
    {
        gm.offscreen.RemoveIndicator(transform);
    }

    bool CheckPlayerInRange()
    {
        isPlayerInRange = Vector3.Distance(transform.position, playerTransform.position) < range;
        return isPlayerInRange;
    }
}
