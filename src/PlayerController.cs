/*
 * Drives a first-person character through a CharacterMotor. Each frame, Update calls GatherInputs,
 * which reads axes and buttons into the public flags and hands a movement direction and a jump
 * request to the motor. Update then eases the camera height toward the body and shrinks or
 * restores the controller height for crouching. UpdateSpeed blends currSpeed toward the crouch,
 * walk or run speed and derives the motor's speed limits from it. OnControllerColliderHit uses the
 * same currSpeed to shove light rigidbodies.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(CharacterMotor))]
public class PlayerController : MonoBehaviour
{
    private CharacterMotor motor;
    private CharacterController controller;
    private Transform myTransform;
    public int crouchSpeed;
    public int normSpeed;
    public int runSpeed;
    private float currSpeed;
    public float acceleration;
    public int pushMaxMass;
    public float pushForce;
    public float playerHeight;
    public Transform mainCam;
    public float camOffset;
    [HideInInspector]
    public bool jump;
    [HideInInspector]
    public bool run;
    [HideInInspector]
    public bool sights;
    [HideInInspector]
    public bool canAim;
    [HideInInspector]
    public bool crouch;
    [HideInInspector]
    public Vector3 directionVector;
    private bool crouching;
    private bool standing;
    public bool killSoldier;
    public GameObject soldier;
    
    /// <summary>
    /// Default values, which inspector values replace.
    /// </summary>
    public PlayerController()
    {
        crouchSpeed = 8;
        normSpeed = 10;
        runSpeed = 15;
        acceleration = 5;
        pushMaxMass = 10;
        pushForce = 2;
        playerHeight = 4;
        camOffset = 0.5F;
        standing = true;
        killSoldier = true;
    }
    
    public virtual void Awake()
    {
        motor = (CharacterMotor)GetComponent(typeof(CharacterMotor));
        controller = (CharacterController)GetComponent(typeof(CharacterController));
        myTransform = transform;
        // killSoldier defaults to true, so the soldier object is destroyed on Awake unless the
        // inspector turns it off.
        if (killSoldier)
        {
            UnityEngine.Object.Destroy(soldier);
        }
    }
    
    public virtual bool isGrounded()
    {
        return controller.isGrounded;
    }
    
    public virtual void GatherInputs()
    {
        // At timeScale zero or below, every flag is cleared; the motor is not written in this
        // branch, so it keeps its last input.
        if (Time.timeScale <= 0)
        {
            directionVector = Vector3.zero;
            run = false;
            sights = false;
            crouch = false;
            jump = false;
        }        else
        {
            if (canAim)
            {
                // sights follows RayWeaponsSelect.aiming only while canAim is set; otherwise it
                // keeps its last value.
                sights = RayWeaponsSelect.aiming;
            }
            // Jump, run and the crouch toggle are read only on the ground; in the air they are
            // cleared, so leaving the ground ends a crouch.
            if (controller.isGrounded)
            {
                jump = Input.GetButtonDown("Jump");
                run = Input.GetButton("Run");
                if (Input.GetButtonDown("Crouch"))
                {
                    if (crouch)
                    {
                        crouch = false;
                    }                    else
                    {
                        crouch = true;
                    }
                }
            }            else
            {
                run = false;
                crouch = false;
                jump = false;
            }
            directionVector = new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical"));
            if (directionVector != Vector3.zero)
            {
                // Normalizing stops diagonal input from being faster: (1,0,1) has length about
                // 1.414 and becomes about (0.707,0,0.707).
                directionVector = directionVector.normalized;
                UpdateSpeed();
            }            else
            {
                // With no input, speed decays; at deltaTime 0.02 the fraction is 0.2, so a fifth
                // of the remaining speed goes each frame.
                currSpeed = Mathf.Lerp(currSpeed, 0, Time.deltaTime * 10);
            }
            // Rotates the local input into world space by the player's facing.
            motor.inputMoveDirection = transform.rotation * directionVector;
            motor.inputJump = jump;
        }
    }
    
    public virtual void OnControllerColliderHit(ControllerColliderHit hit)
    {
        Rigidbody body = hit.collider.attachedRigidbody;
        // Only non-kinematic bodies of mass at most pushMaxMass are pushed.
        if (body == null || body.isKinematic || body.mass > pushMaxMass)
        {
            return;
        }
        // Hits made while moving mostly downward, such as the ground underfoot, push nothing.
        if (hit.moveDirection.y < -0.25)
        {
            return;
        }
        Vector3 pushDirection = new Vector3(hit.moveDirection.x, 0.1F, hit.moveDirection.z);
        // The velocity is replaced, not added; for example, direction (1,0,0), pushForce 2 and
        // currSpeed 10 give a velocity of (20,2,0).
        body.velocity = pushDirection * pushForce * currSpeed;
    }
    
    public virtual void Update()
    {
        GatherInputs();
        // Only y is eased toward the body height plus camOffset, at a fraction of 5 times
        // deltaTime; x and z stay as they are.
        float newY = Mathf.Lerp(mainCam.position.y, myTransform.position.y + camOffset, Time.deltaTime * 5);
        Vector3 camPos = mainCam.position;
        camPos.y = newY;
        mainCam.position = camPos;
        // Running overrides crouching, so holding Run stands the player up.
        if (!crouch || run)
        {
            Stand();
        }        else
        {
            // The controller eases toward half of playerHeight, for example from 4 to 2.
            controller.height = Mathf.Lerp(controller.height, playerHeight / 2, Time.deltaTime * 10);
        }
    }
    
    public virtual void Stand()
    {
        standing = true;
        if (controller.height < playerHeight)
        {
            // Height grows at 5 units per second while the body moves up at 2.5, which is half the
            // growth. This matches a capsule that grows evenly about its centre, so its bottom
            // stays level.
            controller.height = controller.height + 5 * Time.deltaTime;
            controller.Move(Vector3.up * 2.5F * Time.deltaTime);
        }        else
        {
            controller.height = playerHeight;
        }
    }
    
    public virtual void UpdateSpeed()
    {
        // With both run and crouch set, neither of the first two branches matches, so normSpeed is
        // used.
        if (run && !crouch)
        {
            currSpeed = Mathf.Lerp(currSpeed, runSpeed, Time.deltaTime * 2);
        }        else if (crouch && !run)
        {
            currSpeed = Mathf.Lerp(currSpeed, crouchSpeed, Time.deltaTime * 2);
        }        else
        {
            currSpeed = Mathf.Lerp(currSpeed, normSpeed, Time.deltaTime * 2);
        }
        if (sights && !run)
        {
            // The 10% cut applies to currSpeed itself, so the next frame's blend starts from the
            // reduced value.
            currSpeed = currSpeed * 0.9F;
        }
        motor.movement.maxForwardSpeed = Mathf.Lerp(motor.movement.maxForwardSpeed, currSpeed, Time.deltaTime * acceleration);
        // The sideways and backward limits follow the forward limit: a forward limit of 10 gives 8
        // sideways and 6 backwards.
        motor.movement.maxSidewaysSpeed = motor.movement.maxForwardSpeed * 0.8F;
        motor.movement.maxBackwardsSpeed = motor.movement.maxForwardSpeed * 0.6F;
    }
    
    public virtual void Main()
    {
    }
}
