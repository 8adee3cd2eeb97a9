using UnityEngine;

public class SimpleAiScript : MonoBehaviour
{
    private bool iAmLocked = false;

    private Transform targetWayPoint; // The point for which the ai is headed
    private Transform targetPlayer; // The player
    private Transform targetBuilding; // Building within building gameobject
    private Transform targetEnemy;// The enemy
    private GameObject weapon; // An empty game object placed at the gun ending so that the target point is in rotation + ai followsit
    private GameObject extraWeapon; // As weapon, presently used in the boss
    private HWRWeaponSystem.WeaponController weaponController; // The component weapon controller
    public HWRWeaponSystem.WeaponController extraWeaponControllerForBoss; //Other weapon controller
    private float firingThreshold = 100f; // distance from target beyond which firing stops
    private float speed = 5.0f; // The speed of movement

    // Start is called before the first frame update
    void Start()
    {
        iAmLocked = false;
        // Needs a WeaponController on this object or a child.
        weaponController = GetComponentInChildren<HWRWeaponSystem.WeaponController>();
        // FindClosestObj returns null when nothing carries the tag, so these lines throw unless
        // the scene has a WayPoint, a Player and a TargetBuilding with at least one child.
        targetWayPoint = FindClosestObj("WayPoint").transform;
        targetPlayer = FindClosestObj("Player").transform;
        targetBuilding = FindClosestObj("TargetBuilding").transform.GetChild(0);
        // Requires the gun at child 0 / child 0. Bosses also need child 1 / child 0.
        weapon = transform.GetChild(0).GetChild(0).gameObject;
        if (extraWeaponControllerForBoss != null)
        {
            extraWeapon = transform.GetChild(1).GetChild(0).gameObject;     // only in case of boss
        }
    }

    // Update is called once per frame
    void Update()
    {
        AIMovementAndShooting();
        CallPlayerForAutoAiming();
    }
    public void CallDeath()
    {
        iAmLocked = false;
        targetPlayer.GetComponent<PlayerMethods>().removeMeAsEnemy();
    }
    void CallPlayerForAutoAiming()
    {
        // The angle is measured from the player's facing to this enemy. At 30 degrees or less, the
        // enemy is in front of the player.
        Vector3 heading = transform.position - targetPlayer.transform.position;
        float angle = Vector3.Angle(heading, targetPlayer.transform.forward);
        
        // The isLocked flag is shared on the player, so only one enemy holds the lock at a time.
        if ((angle <= 30.0f) && !targetPlayer.GetComponent<PlayerMethods>().isLocked)
        {
            iAmLocked = true;
            targetPlayer.GetComponent<PlayerMethods>().isLocked = true;
            targetPlayer.GetComponent<PlayerMethods>().SetMeAsEnemy(gameObject);
        }
        else if(iAmLocked && angle > 30.0f)
        {
            iAmLocked = false;
            targetPlayer.GetComponent<PlayerMethods>().removeMeAsEnemy();
        }
    }
    void AIMovementAndShooting()
    {
        // Picks the nearest active player again when the current one is deactivated, e.g. after
        // switching forms.
        if (targetPlayer.gameObject.activeSelf == false)
        {
            targetPlayer = FindClosestObj("Player").transform;
        }
        if (Vector3.Distance(transform.position, targetPlayer.position) <= firingThreshold) // Within the firing threshold keep firing at the player and stop movement
        {

            LookAtObj(weapon, targetPlayer.gameObject);
            // Stands still while firing within 100 units of the player.
            gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
            weaponController.LaunchWeapon();
            if (extraWeaponControllerForBoss != null)
            {
                LookAtObj(extraWeapon, targetPlayer.gameObject);
                extraWeaponControllerForBoss.LaunchWeapon();
            }
        }
        else // Move towards waypoints and shoot at the targetbuilding
        {
            LookAtObj(gameObject, targetWayPoint.gameObject);
            LookAtObj(weapon, targetBuilding.gameObject);

            // Moves at speed units per second along the heading set by the look-at above, 5 by
            // default.
            gameObject.GetComponent<Rigidbody>().velocity = transform.forward * speed;

            // Within 1 unit of a waypoint, follows the NextPointRefference chain. Each waypoint
            // needs a nextPoint.
            if (Vector3.Distance(targetWayPoint.position, transform.position) <= 1.0f)
            {
                targetWayPoint = targetWayPoint.GetComponent<NextPointRefference>().nextPoint.transform;
            }
            weaponController.LaunchWeapon();
            if (extraWeaponControllerForBoss != null)
            {
                LookAtObj(extraWeapon, targetBuilding.gameObject);
                extraWeaponControllerForBoss.LaunchWeapon();
            }
        }
    }

    public void LookAtObj(GameObject thisObj, GameObject lookAtObj)
    {
        thisObj.transform.LookAt(lookAtObj.transform);
    }

    public GameObject FindClosestObj(string tag)
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag(tag);

        GameObject closestObj = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject obj in objs)
        {
            Vector3 diff = obj.transform.position - position;
            // Comparing squared distances gives the same order without a square root. On a tie,
            // the earlier object is kept.
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance)
            {
                closestObj = obj;
                distance = curDistance;
            }
        }
        return closestObj;
    }
}
