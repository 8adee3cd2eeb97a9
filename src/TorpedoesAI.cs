using UnityEngine;
using DevGameArchitecture;

public class TorpedoesAI : MonoBehaviour
{
    public DevDamage robotDamage;
    public NonConsumableWeaponTypes weaponTypes;
    public float force;
    Vector3 commulativeForces; // commulative force of up down and lateral force
    Transform target;
    Transform thisTransform;
    // Start is called before the first frame update
    void Start()
    {
        commulativeForces = Vector3.zero;
        commulativeForces += new Vector3(0f, 0f, force);
        // Targets the first object tagged Player. This throws if there is none.
        target = GameObject.FindGameObjectWithTag("Player").transform;
        thisTransform = gameObject.transform;

    }
    void FixedUpdate()
    {
        // Re-aiming each physics step turns the constant relative +z force into homing.
        thisTransform.LookAt(target);
        thisTransform.GetComponent<Rigidbody>().AddRelativeForce(commulativeForces);
    }
    void OnCollisionEnter(Collision collision)
    {
        Debug.Log("Bullet Collision :" + collision.gameObject.name);
        // Contacts with same-tagged objects are ignored. Any other contact destroys the torpedo,
        // but only the player takes damage.
        if (collision.gameObject.tag != gameObject.tag)
        {
            if (collision.gameObject.CompareTag("Player"))
            {
                PlayerHealthHandler.instance.TakeDamage(robotDamage, false);
            }
            Destroy(gameObject);
        }
    }
}
