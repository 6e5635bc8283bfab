/*
 * Each frame, eases the gun's local position and rotation toward one of three configured poses
 * (aim, hip or sprint), chosen from RayWeaponsSelect.aiming and the root PlayerController's run
 * flag, and zooms the tagged main camera. Activate(0) enables the behaviour, and any other value
 * disables it. Update does nothing until the controller is found and Active is set. Scoped guns
 * come in two styles. Without renderScope, holding the right mouse button hides the gun's
 * renderers, and OnGUI draws a full-screen scope texture. With renderScope, a separate scope
 * camera copies the main camera's rotation and takes the zoomed field of view.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ScopeClass
{
    public Texture2D ScopeTxt;
    public Camera ScopeCam;
    public AudioSource SoundHolder;
}

[Serializable]
public class GunPoser : MonoBehaviour
{
    /// <summary>
    /// Looked up on the hierarchy root; while missing, Update retries the lookup and skips all
    /// posing.
    /// </summary>
    private PlayerController controller;
    private Transform self;
    [NonSerialized]
    public bool Active;
    public float Speed;
    public float rotationSpeed;
    public Vector3 AimPos;
    public Vector3 AimRot;
    public Vector3 HipPos;
    public Vector3 HipRot;
    public Vector3 SprintPos;
    public Vector3 SprintRot;
    private Quaternion currRot;
    public float zoomSpeed;
    /// <summary>
    /// Divides the base 60-degree field of view: Zoom 1 gives 60, Zoom 4 gives 15.
    /// </summary>
    public float Zoom;
    private GameObject cmra;
    [NonSerialized]
    public bool reloading;
    private bool running;
    private bool aiming;
    /// <summary>
    /// While true, OnGUI covers the screen with ScopeTxt; only the overlay style (Scoped without
    /// renderScope) sets it.
    /// </summary>
    private bool scopeOn;
    public bool canAim;
    public bool Scoped;
    public ScopeClass scope;
    public bool renderScope;
    /// <summary>
    /// Holds the Renderer array from Awake; SetGunsVisible casts it back to IEnumerable to loop
    /// over it.
    /// </summary>
    private object Guns;

    public GunPoser()
    {
        Speed = 10;
        rotationSpeed = 10;
        zoomSpeed = 8;
        Zoom = 1;
        canAim = true;
        scope = new ScopeClass();
    }

    public virtual void Awake()
    {
        controller = (PlayerController)transform.root.GetComponent(typeof(PlayerController));
        self = transform;
        // Starting at the hip pose means the first frames ease from there.
        self.localPosition = HipPos;
        currRot = Quaternion.identity;
        cmra = GameObject.FindWithTag("MainCamera");
        // Gathered once, so renderers added to the gun later are not toggled.
        Guns = GetComponentsInChildren(typeof(Renderer));
    }

    public virtual void Activate(int x)
    {
        // Any non-zero value deactivates and clears the aim and scope flags, so a later activation
        // starts unaimed.
        if (x == 0)
        {
            Active = true;
            // GatherInputs reacts only to button down and up edges, so a gun switched in while aim
            // is already held is hidden here instead.
            if (RayWeaponsSelect.aiming && Scoped && !renderScope)
            {
                SetGunsVisible(false);
            }
        }
        else
        {
            Active = false;
            scopeOn = false;
            aiming = false;
        }
    }

    private void SetGunsVisible(bool visible)
    {
        foreach (Renderer gunRenderer in (IEnumerable)Guns)
        {
            gunRenderer.enabled = visible;
        }
    }

    public virtual void GatherInputs()
    {
        // Only the overlay scope style hides the gun: right button down hides it, and release
        // shows it again.
        if (!renderScope && Scoped)
            if (Input.GetMouseButtonDown(1))
            {
                SetGunsVisible(false);
            }
            else if (Input.GetMouseButtonUp(1))
            {
                SetGunsVisible(true);
            }
    }

    public virtual void Update()
    {
        if (!controller) controller = (PlayerController)transform.root.GetComponent(typeof(PlayerController));
        else
        {
            if (!Active) return;
            GatherInputs();
            // Aiming applies only while the player is not running, aiming is allowed and no reload
            // is in progress.
            if (RayWeaponsSelect.aiming && !controller.run && canAim && !reloading)
            {
                aiming = true;
                // With t = deltaTime * Speed, each frame covers a fixed fraction of the remaining
                // gap: at 60 fps and Speed 10, about 17%, so the pose eases in and approaches the
                // target gradually.
                self.localPosition = Vector3.Slerp(self.localPosition, AimPos, Time.deltaTime * Speed);
                currRot = Quaternion.Euler(AimRot.x, AimRot.y, AimRot.z);
                self.localRotation = Quaternion.Slerp(self.localRotation, currRot, Time.deltaTime * rotationSpeed);
                // For example, Zoom 2 lerps toward 30 degrees; renderScope guns leave the main
                // camera's zoom alone.
                if (!renderScope) cmra.camera.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 60 / Zoom, Time.deltaTime * zoomSpeed);
                if (Scoped)
                    if (renderScope)
                    {
                        scope.ScopeCam.transform.rotation = cmra.transform.rotation;
                        scope.ScopeCam.camera.fieldOfView = 60 / Zoom;
                    }
                    else scopeOn = true;
            }
            if (controller.run && !RayWeaponsSelect.aiming)
            {
                running = true;
                aiming = false;
                // When there is no movement input while the run flag is set, the gun holds the hip
                // pose rather than the sprint pose.
                if (Mathf.Abs(Input.GetAxis("Vertical")) + Mathf.Abs(Input.GetAxis("Horizontal")) == 0)
                {
                    self.localPosition = Vector3.Slerp(self.localPosition, HipPos, Time.deltaTime * Speed);
                    currRot = Quaternion.Euler(HipRot.x, HipRot.y, HipRot.z);
                    self.localRotation = Quaternion.Slerp(self.localRotation, currRot, Time.deltaTime * rotationSpeed);
                }
                else
                {
                    self.localPosition = Vector3.Slerp(self.localPosition, SprintPos, Time.deltaTime * Speed);
                    currRot = Quaternion.Euler(SprintRot.x, SprintRot.y, SprintRot.z);
                    self.localRotation = Quaternion.Slerp(self.localRotation, currRot, Time.deltaTime * rotationSpeed);
                }
            }
            if (!RayWeaponsSelect.aiming && !controller.run)
            {
                aiming = false;
                running = false;
                // During a reload this block leaves the transform untouched.
                if (!reloading)
                {
                    self.localPosition = Vector3.Slerp(self.localPosition, HipPos, Time.deltaTime * Speed);
                    currRot = Quaternion.Euler(HipRot.x, HipRot.y, HipRot.z);
                    self.localRotation = Quaternion.Slerp(self.localRotation, currRot, Time.deltaTime * rotationSpeed);
                }
            }
            // Whenever the aiming flag is clear, the main camera eases back to 60 degrees and the
            // scope camera is re-aligned at a fixed 30 degrees.
            if (!aiming)
            {
                if (renderScope)
                {
                    scope.ScopeCam.transform.position = cmra.transform.position;
                    scope.ScopeCam.transform.rotation = cmra.transform.rotation;
                    scope.ScopeCam.fieldOfView = 30;
                }
                cmra.camera.fieldOfView = Mathf.Lerp(cmra.camera.fieldOfView, 60, Time.deltaTime * zoomSpeed);
                scopeOn = false;
            }
        }
    }

    public virtual void OnGUI()
    {
        if (scopeOn)
        {
            // The rectangle covers the whole screen in GUI coordinates, and the texture is
            // stretched to fill it.
            Rect Coords = new Rect(0, 0, Screen.width, Screen.height);
            GUI.DrawTexture(Coords, scope.ScopeTxt, ScaleMode.StretchToFill);
        }
    }
}
