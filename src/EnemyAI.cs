/*
 * Drives one enemy. Each frame it picks whichever player vehicle is active and claims or releases
 * that player's target lock based on a 30-degree cone in front of the player. It then either
 * stands and fires when in range or walks a chain of waypoints with the NavMeshAgent. The lock
 * flag lives on the player's PlayerMethods, so an enemy claims it only when no other holder has
 * it.
 */
using HWRWeaponSystem;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class EnemyAI : MonoBehaviour
{
    private bool deathNoteSent;
    public GameObject gameManager;
    private bool iAmLocked;
    public Image healthBar;
    private Vector2 healthVect;
    public float health;
    public float armor;
    public GameObject gun1;
    public GameObject gun2;
    public Transform goal;
    public GameObject playerFalcon;
    public GameObject playerTruck;
    private GameObject player;
    private Vector3 targetLookAt;
    public WeaponController weapon;
    private int weaponNum;
    public float firingStartThresholdDistance;
    private NavMeshAgent agent;
    private Animator snakeAnim;

    private void Awake()
    {

    }

    void Start()
    {
        deathNoteSent = false;
        iAmLocked = false;
        // Keeps the bar's starting size; ApplyDamage narrows this copy and writes it back.
        healthVect = healthBar.rectTransform.sizeDelta;
        // Health, armor and firing range are reset here, overriding inspector values.
        health = 100;
        armor = 0;
        snakeAnim = GetComponent<Animator>();
        snakeAnim.SetBool("Idle", false);
        agent = GetComponent<NavMeshAgent>();
        firingStartThresholdDistance = 200;
        weapon = GetComponentInChildren<WeaponController>();
        // Gives the agent a destination before the first Update.
        Move();
    }

    void Update()
    {
        if (playerFalcon.activeSelf)
        {
            player = playerFalcon;
        }
        else
        {
            player = playerTruck;
        }
        Vector3 relative = transform.position - player.transform.position;
        float angle = Vector3.Angle(relative, player.transform.forward);
        // An angle of 30 or less puts the enemy inside a 60-degree cone ahead of the player.
        if (angle <= 30 && !player.GetComponent<PlayerMethods>().isLocked)
        {
            iAmLocked = true;
            player.GetComponent<PlayerMethods>().isLocked = true;
            player.GetComponent<PlayerMethods>().SetMeAsEnemy(gameObject);
        }
        else if (iAmLocked && angle > 30)
        {
            // Only the enemy that claimed the lock releases it, once it leaves the cone.
            iAmLocked = false;
            player.GetComponent<PlayerMethods>().removeMeAsEnemy();
        }
        // In range the agent is disabled so the enemy halts while firing; Move re-enables it.
        if (Vector3.Distance(player.transform.position, transform.position) <= firingStartThresholdDistance)
        {
            if (gun2 != null)
            {
                snakeAnim.SetBool("Walk", false);
            }
            LookAtPlayer();
            Fire();
            agent.enabled = false;
        }
        else
        {
            // Within 22 units of the current waypoint, the goal advances, so each waypoint needs a
            // NextPointRefference with nextPoint set.
            if (Vector3.Distance(goal.position, transform.position) <= 22)
            {
                goal = goal.GetComponent<NextPointRefference>().nextPoint.transform;
            }
            Move();
        }
        healthBar.gameObject.transform.LookAt(player.transform);
    }

    private void Fire()
    {
        weapon.LaunchWeapon();
        // Integer Random.Range gives 0 or 1; weaponNum stays 0 here, so the weapon switches on
        // about half the frames.
        if (Random.Range(0, 2) != weaponNum)
        {
            weapon.SwitchWeapon();
        }
    }

    private void LookAtPlayer()
    {
        targetLookAt = player.transform.position;
        // Flattening the height keeps the body turning only around its vertical axis, while the
        // guns aim in full 3D.
        targetLookAt.y = transform.position.y;
        transform.LookAt(targetLookAt);
        if (gun1 != null)
        {
            gun1.transform.LookAt(player.transform);
        }
        if (gun2 != null)
        {
            gun2.transform.LookAt(player.transform);
        }
    }

    private void Move()
    {
        agent.enabled = true;
        if (gun2 != null)
        {
            snakeAnim.SetBool("Walk", true);
        }
        agent.destination = goal.position;
    }

    private void ApplyDamage(float value)
    {
        health -= value;
        // 25 damage lowers health from 100 to 75 and the bar width by 0.25.
        healthVect.x -= value / 100;
        healthBar.rectTransform.sizeDelta = healthVect;
        if (health <= 0)
        {
            // Releasing the lock first resets the player's guns before destruction at frame end.
            if (iAmLocked)
            {
                iAmLocked = false;
                player.GetComponent<PlayerMethods>().removeMeAsEnemy();
            }
            Destroy(gameObject);
            if (!deathNoteSent)
            {
                deathNoteSent = true;
            }
        }
    }
}
