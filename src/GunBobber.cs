/*
 * Makes the held gun sway, bob and tilt by easing its local position and rotation around the rest
 * pose captured in Start. Each LateUpdate, GatherInputs reads movement and run state from the root
 * PlayerController, mouse axes and RayWeaponsSelect.aiming, and turns them into a target offset,
 * tilt size and sway speed. LateUpdate then eases the rotation back toward rest and applies
 * RotateGun, BobGun and, while moving and not aiming, SwayGun on top. Every offset is eased by
 * frame time, so the gun settles back to rest when input stops.
 */
using UnityEngine;

public class GunBobber : MonoBehaviour
{

    /// <summary>
    /// Taken from the root object. GatherInputs retries the lookup each frame while it is missing
    /// and reads no input until it is found.
    /// </summary>
    PlayerController controller;
    Transform myTransform;
    public float swaySpeed = 5.0f;
    private float currentSwaySpeed;
    Vector3 desiredPosition;

    Vector3 originalPos;

    /// <summary>
    /// 0 means the gun is heading to desiredPosition and 1 means it is heading to its mirror about
    /// the rest position;
    /// SwayGun flips it once the gun is within 0.01 units.
    /// </summary>
    int swayTarget;
    public float swayX = 0.05f;
    public float rotationSpeed = 0.5f;
    private float currentRotationSpeed;
    public float rotationMax = 0.05f;
    /// <summary>
    /// Size of the quaternion component offsets used by RotateGun and SwayGun, set every frame by
    /// GatherInputs.
    /// </summary>
    float desiredRotation;

    /// <summary>
    /// Rest rotation that LateUpdate slerps back toward every frame.
    /// </summary>
    Quaternion originalRot;

    Vector3 directionVector = Vector3.zero;

    float mouseHDirection;
    float mouseVDirection;

    bool onAim;
    bool onRun;
    public virtual void Start()
    {
        myTransform = transform;
        originalPos = myTransform.localPosition;
        originalRot = myTransform.localRotation;

        currentSwaySpeed = swaySpeed;

        controller = (PlayerController)transform.root.GetComponent(typeof(PlayerController));

        currentRotationSpeed = rotationSpeed;
    }

    public virtual void GatherInputs()
    {
        if (!controller)
            controller = (PlayerController)transform.root.GetComponent(typeof(PlayerController));

        else
        {
            directionVector = controller.directionVector;
            mouseHDirection = Input.GetAxis("Mouse X");
            mouseVDirection = Input.GetAxis("Mouse Y");
            onRun = controller.run;
            onAim = RayWeaponsSelect.aiming;


            // Running wins over aiming and clears onAim, so the rest of the frame treats the gun
            // as unaimed. With the defaults this gives sway speed 7.5, rotation 0.05 and target
            // originalPos + (0.05, 0, 0).
            if (onRun)
            {
                onAim = false;
                currentSwaySpeed = swaySpeed * 1.5f;
                desiredRotation = rotationMax;
                desiredPosition = originalPos + new Vector3(swayX, 0, 0);

            }
            else if (onAim)
            {
                onRun = false;
                // A sway speed of 100 lets the sway catch up almost at once. Rotation is halved to
                // 0.025 and the target is the rest position.
                currentSwaySpeed = 100;
                desiredRotation = rotationMax * 0.5f;
                desiredPosition = originalPos;
            }
            else
            {
                // Walking or standing uses half the side offset, 0.025 with the defaults.
                currentSwaySpeed = swaySpeed;
                desiredRotation = rotationMax;
                desiredPosition = originalPos + new Vector3(swayX * 0.5f, 0, 0);
            }
        }
    }

    // Update is called once per frame
    public virtual void LateUpdate()
    {
        GatherInputs();

        // The rotation is pulled back toward rest before the offsets below are added, so any tilt
        // fades once the mouse stops.
        myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, originalRot, Time.deltaTime * currentRotationSpeed * 0.8f);

        RotateGun();
        BobGun();

        // The gun only sways while moving and not aiming. Otherwise its position eases back to
        // rest at rate 10.
        if (directionVector != Vector3.zero)
        {
            if (!onAim)
                SwayGun();
            else
                myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, originalPos, Time.deltaTime * 10);
        }
        else
            myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, originalPos, Time.deltaTime * 10);

    }

    /// <summary>
    /// Writes the raw x, y and z quaternion components instead of Euler angles. Horizontal mouse
    /// motion lerps y toward minus or plus desiredRotation and z toward twice that. Vertical motion
    /// lerps x toward 0.8 times it. With zero input nothing changes here, and only the rest slerp
    /// in LateUpdate acts.
    /// </summary>
    public virtual void RotateGun()
    {
        if (mouseHDirection > 0)
        {
            float z = Mathf.Lerp(myTransform.localRotation.y, -desiredRotation, Time.deltaTime * currentRotationSpeed);
            myTransform.localRotation = new Quaternion(myTransform.localRotation.x, z, myTransform.localRotation.z, myTransform.localRotation.w);

            float y = Mathf.Lerp(myTransform.localRotation.z, -desiredRotation * 2, Time.deltaTime * currentRotationSpeed);
            myTransform.localRotation = new Quaternion(myTransform.localRotation.x, myTransform.localRotation.y, y, myTransform.localRotation.w);
        }
        else if (mouseHDirection < 0)

        {
            float z = Mathf.Lerp(myTransform.localRotation.y, desiredRotation, Time.deltaTime * currentRotationSpeed);
            myTransform.localRotation = new Quaternion(myTransform.localRotation.x, z, myTransform.localRotation.z, myTransform.localRotation.w);

            float y = Mathf.Lerp(myTransform.localRotation.z, desiredRotation * 2, Time.deltaTime * currentRotationSpeed);
            myTransform.localRotation = new Quaternion(myTransform.localRotation.x, myTransform.localRotation.y, y, myTransform.localRotation.w);
        }



        if (mouseVDirection > 0)
        {
            float x = Mathf.Lerp(myTransform.localRotation.x, -desiredRotation * 0.8f, Time.deltaTime * currentRotationSpeed);
            myTransform.localRotation = new Quaternion(x, myTransform.localRotation.y, myTransform.localRotation.z, myTransform.localRotation.w);

        }
        else if (mouseVDirection < 0)

        {
            float x = Mathf.Lerp(myTransform.localRotation.x, desiredRotation * 0.8f, Time.deltaTime * currentRotationSpeed);
            myTransform.localRotation = new Quaternion(x, myTransform.localRotation.y, myTransform.localRotation.z, myTransform.localRotation.w);
        }
    }

    public virtual void BobGun()
    {
        // Runs only at a timeScale of exactly 1, so a paused or slowed game freezes the bob. Each
        // frame it adds 0.0005 × sin(3t) to y, or 0.000025 × sin(3t) while aiming. The rotation
        // nudges scale with the current local y.
        if (Time.timeScale == 1)
        {
            float multi = 0.0005f;
            if (onAim)
                multi = multi * 0.05f;
            float y = myTransform.localPosition.y + Mathf.Sin(Time.time * 3) * multi;
            myTransform.localPosition = new Vector3(myTransform.localPosition.x, y, myTransform.localPosition.z);

            float x = myTransform.localRotation.x + Mathf.Sin(Time.time * 3) * myTransform.localPosition.y * -0.1f;
            myTransform.localRotation = new Quaternion(x, myTransform.localRotation.y, myTransform.localRotation.z, myTransform.localRotation.w);

            y = myTransform.localRotation.z + Mathf.Sin(Time.time * 3) * myTransform.localPosition.y * -0.1f;
            myTransform.localRotation = new Quaternion(myTransform.localRotation.x, myTransform.localRotation.y, y, myTransform.localRotation.w);
        }
    }

    public virtual void SwayGun()
    {
        // If the player is moving while airborne, this returns before any sway happens.
        // LateUpdate's return lerp does not run either, so the position holds.
        if (!controller.isGrounded())
            return;

        if (!onAim)
        {
            // Strafing tilts z against directionVector.x, and a slow sine at 2 rad/s drifts y.
            float fz = -directionVector.x * desiredRotation;
            float z = Mathf.Lerp(myTransform.localRotation.z, fz, Time.deltaTime * currentRotationSpeed);
            myTransform.localRotation = new Quaternion(myTransform.localRotation.x, myTransform.localRotation.y, z, myTransform.localRotation.w);

            float y = myTransform.localRotation.y + Mathf.Sin(Time.time * 2) * -0.001f;
            myTransform.localRotation = new Quaternion(myTransform.localRotation.x, y, myTransform.localRotation.z, myTransform.localRotation.w);
        }





        // The gun moves back and forth between the two targets with Slerp scaled by
        // smoothDeltaTime, switching target whenever it gets within 0.01 units.
        if (swayTarget == 0)
        {
            if (Vector3.Distance(myTransform.localPosition, desiredPosition) >= 0.01f)
                myTransform.localPosition = Vector3.Slerp(myTransform.localPosition, desiredPosition, Time.smoothDeltaTime * currentSwaySpeed);
            else
                swayTarget = 1;
        }
        else if (swayTarget == 1)
        {
            if (Vector3.Distance(myTransform.localPosition, originalPos * 2 - desiredPosition) >= 0.01f)
                myTransform.localPosition = Vector3.Slerp(myTransform.localPosition, originalPos * 2 - desiredPosition, Time.smoothDeltaTime * currentSwaySpeed);
            else
                swayTarget = 0;
        }
    }
}
