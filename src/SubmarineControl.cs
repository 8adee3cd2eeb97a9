/*
 * Drives a submarine rigidbody from on-screen joystick axes plus a separate lift value. Update
 * samples the raw axes each frame, and FixedUpdate applies relative thrust, lift and yaw torque
 * before bending the velocity toward the nose, imitating water resisting sideways motion. Lift set
 * by UpDownPressed persists until called again.
 */
using UnityEngine;
using CnControls;

public class SubmarineControl : MonoBehaviour
{
    public float upwardForce;
    float lift;
    public float thrust;
    public float turnForce;
    float h, v;
    Vector3 cumulativeForce; // cumulative force of up down and lateral force
    Vector3 cumulativeTorque;
    Rigidbody submarineRB;
    float waterDynamicFactor;// fwd.vel
    Vector3 localVelocity;
    Vector3 velocityAfterTurningAndPitching;
    public float waterDynamicEffect = 0.1f;



    // Start is called before the first frame update
    void Start()
    {
        cumulativeForce = Vector3.zero;
        submarineRB = gameObject.GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        h = CnInputManager.GetAxisRaw("Horizontal");
        v = CnInputManager.GetAxisRaw("Vertical");
    }
    private void FixedUpdate()
    {
        AddForces();
        CalculateWaterDynamicEffect();
    }
    public void UpDownPressed(float i)
    {
        lift = i;
    }

    void AddForces()
    {
        // Lerp from zero at 0.5 just halves the value: h = 1, turnForce = 100, step 0.02 gives a
        // yaw torque of 1.
        cumulativeTorque = new Vector3(0f, Mathf.Lerp(0f,h * turnForce * Time.deltaTime ,0.5f), 0f);
        cumulativeForce = new Vector3(0f, lift * upwardForce * Time.deltaTime , Mathf.Lerp(0f,v * thrust * Time.deltaTime,0.5f));// consists of three forces, up-down , back-forth, left-right
        // Once moving backward faster than 1 unit per second along local z, steering torque is
        // mirrored.
        if (transform.InverseTransformDirection(submarineRB.velocity).z < -1f)
        {
           cumulativeTorque = -cumulativeTorque;

        }
        submarineRB.AddRelativeForce(cumulativeForce);
        submarineRB.AddRelativeTorque(cumulativeTorque);

    }

    void CalculateWaterDynamicEffect()
    {
        if(submarineRB.velocity.magnitude > 0)
        {
            // Squared alignment is 1 when moving along the nose axis and 0 when sliding sideways;
            // in reverse GetSpeed is 0, so the blend leaves velocity unchanged.
            waterDynamicFactor = Vector3.Dot(transform.forward, submarineRB.velocity.normalized);
            waterDynamicFactor = waterDynamicFactor * waterDynamicFactor;
            velocityAfterTurningAndPitching = Vector3.Lerp(submarineRB.velocity, (transform.forward * GetSpeed()), waterDynamicFactor * GetSpeed() * waterDynamicEffect * Time.deltaTime);
            submarineRB.velocity = velocityAfterTurningAndPitching;
        }
        
    }
    public float GetSpeed()
    {
        localVelocity = transform.InverseTransformDirection(submarineRB.velocity);
        return Mathf.Max(0, localVelocity.z);
        
    }
}
