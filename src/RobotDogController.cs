/*
 * Reads two input axes each frame, plays a matching animation clip, and moves or turns the
 * object's CharacterController. Beyond a 0.2 dead zone, forward input moves it forward, backward
 * input moves it back at a quarter of the speed, and horizontal input turns it. Gravity is a
 * separate Move call driven by an integer that drops by one each airborne frame.
 */
using UnityEngine;
using CnControls;

/// <summary>
/// Controls robot dog movement and its animations from input axes.
/// </summary>
public class RobotDogController : MonoBehaviour
{
    public float speed;
    public float rotationSpeed;

    CharacterController controller;
    public Animation anim;

    Vector3 move = Vector3.zero;

    float verticalValue;
    float horizontalValue;

    /// <summary>
    /// Decreases by one per airborne frame, so the fall rate depends on frame rate. It is reset to
    /// zero on ground.
    /// </summary>
    public int verticalVelocity;

    [Header("------- Input Axis -------")]
    public string verticalAxis = "Vertical";
    public string horizontalAxis = "Horizontal";

    void Start()
    {
        controller = GetComponent<CharacterController>();
    }

    void Update()
    {
        verticalValue = CnInputManager.GetAxis(verticalAxis);
        horizontalValue = CnInputManager.GetAxis(horizontalAxis);

        // This checks for exactly zero, so input inside the dead zone keeps whatever clip was
        // playing.
        if (verticalValue == 0 && horizontalValue == 0)
        {
            anim.CrossFade("IDLE");
        }

        //Go straight.
        if (verticalValue > 0.2f)
        {
            anim.CrossFade("Run");

            move = Vector3.forward;
            move = transform.TransformDirection(move);
            controller.Move(move * Time.deltaTime * speed * verticalValue);
        }

        //Go backwards.
        if (verticalValue < -0.2f)
        {
            anim.CrossFade("Back");
         
            move = Vector3.forward;
            move = transform.TransformDirection(move);
            // Because verticalValue is negative here, the forward vector moves backward. With
            // speed 8 and input -1, it moves 2 units per second.
            controller.Move(move * Time.deltaTime * (speed / 4) * verticalValue);
        }

        //Turn right.
        if (horizontalValue > 0.2f)
        {
            // Turning while stopped or reversing plays Back. Moving forward keeps Run.
            if(verticalValue <= 0)
            {
                anim.CrossFade("Back");
            }

            transform.Rotate(0, Time.deltaTime * rotationSpeed * horizontalValue, 0);
        }

        //Turn left.
        if (horizontalValue < -0.2f)
        {
            if (verticalValue <= 0)
            {
                anim.CrossFade("Back");
            }

            transform.Rotate(0, Time.deltaTime * rotationSpeed * horizontalValue, 0);
        }

        if (controller.isGrounded)
        {
            verticalVelocity = 0;
        }
        else
        {
            verticalVelocity--;
        }

        // Lerping from zero scales the vector by deltaTime*0.15. For example, velocity -10 at 0.02
        // s moves down 0.03.
        move = Vector3.Lerp(Vector3.zero, new Vector3(0, verticalVelocity, 0), Time.deltaTime * 0.15f);
        controller.Move(move);
    }
}
