/*
 * Homes a torpedo on the player: each physics step it faces the Player-tagged object found at
 * Start and pushes forward with a constant relative force. On hitting anything with a different
 * tag it destroys itself, first damaging the player if the player was hit.
 */
using UnityEngine;
using DevGameArchitecture;

public class TorpedoesAI : MonoBehaviour
{
    public DevDamage robotDamage;
    public NonConsumableWeaponTypes weaponTypes;
    public float force;
    Vector3 cumulativeForces; // cumulative force of up down and lateral force
    Transform target;
    Transform thisTransform;
    // Start is called before the first frame update
    void Start()
    {
        cumulativeForces = Vector3.zero;
        cumulativeForces += new Vector3(0f, 0f, force);
        target = GameObject.FindGameObjectWithTag("Player").transform;
        thisTransform = gameObject.transform;

    }
    void FixedUpdate()
    {
        thisTransform.LookAt(target);
        thisTransform.GetComponent<Rigidbody>().AddRelativeForce(cumulativeForces);
    }
    void OnCollisionEnter(Collision collision)
    {
        Debug.Log("Bullet Collision :" + collision.gameObject.name);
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
