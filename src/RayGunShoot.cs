/*
 * The player's firearm. While gunActive and not reloading, Fire1 shoots by modeIn: one shot a press
 * (single), a shot every fireRate while held (auto) or three shots fireRate apart a press (burst);
 * X cycles the mode. Each shot raycasts from shootPos and damages, pushes and marks what it hits.
 * An empty clip reloads from roundz after reloadTime.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The RequireComponent attributes guarantee the GunPoser that Awake reads and the GunDropper on
/// the same object.
/// </summary>
[Serializable]
[RequireComponent(typeof(GunPoser))]
[RequireComponent(typeof(GunDropper))]
public class RayGunShoot : MonoBehaviour
{
    public string Name;

    /// <summary>
    /// X steps the mode through (value + 1) % 3. For example, value 2 wraps to 0.
    /// </summary>
    public gunTypes modeIn;

    /// <summary>
    /// clipcount is the rounds in the clip, at most clipSize. roundz is the reserve that Reload
    /// draws from.
    /// </summary>
    public int clipcount = 30;

    public int clipSize = 30;

    public int roundz = 90;

    public int Damage = 10;

    public float force = 100;

    public float range = 100;

    /// <summary>
    /// The delay in seconds after every shot, including the last shot of a burst and a single shot.
    /// It therefore caps the rate in all modes.
    /// </summary>
    public float fireRate = 0.1f;

    public float reloadTime = 1.5f;

    public Transform shootPos;

    public AudioClip shotSound;

    public RayGunAnimator animator;

    public GunPoser Poser;

    public ViralFx Fx;

    public RayCrossHair crossHair;

    /// <summary>
    /// Cleared by deselectWeapon and Paused. It is set only once selectWeapon's 0.2 s delay is
    /// over.
    /// </summary>
    public bool gunActive;

    /// <summary>
    /// True while a Fire coroutine runs. It stops Update from starting a second Fire or a Reload.
    /// </summary>
    private bool firing;

    private bool reloading;

    public virtual void Awake()
    {
        Poser = (GunPoser)transform.GetComponent(typeof(GunPoser));
        // Adds the AudioSource that Shot plays through.
        gameObject.AddComponent("AudioSource");
    }

    public virtual void Update()
    {
        // While reloading, all input is ignored, including the mode key.
        if (gunActive && !reloading)
        {
            if (Input.GetKeyDown("x"))
            {
                modeIn = (gunTypes)(((int)modeIn + 1) % 3);
            }
            // Auto fires while the button is held; single and burst fire once a press.
            bool pull = modeIn == gunTypes.auto ? Input.GetButton("Fire1") : Input.GetButtonDown("Fire1");
            // In auto mode, holding the button starts a new Fire as soon as the previous one ends,
            // giving one shot every fireRate seconds.
            if (!firing && pull && clipcount > 0)
            {
                StartCoroutine(Fire(modeIn == gunTypes.burst ? 3 : 1));
            }
            // The reload starts by itself once the clip is empty and the reserve is not, and never
            // in the middle of a burst.
            if (!firing && clipcount <= 0 && roundz > 0)
            {
                StartCoroutine(Reload());
            }
        }
    }

    public virtual IEnumerator Fire(int shots)
    {
        firing = true;
        // The loop also stops when the clip empties. For example, a burst with 2 rounds left fires
        // 2 shots.
        for (int i = 0; i < shots && clipcount > 0; i++)
        {
            Shot();
            yield return new WaitForSeconds(fireRate);
        }
        if (crossHair) crossHair.shooting = false;
        firing = false;
    }

    public virtual void Shot()
    {
        clipcount -= 1;
        audio.PlayOneShot(shotSound);
        if (animator) animator.Shoot();
        if (crossHair) crossHair.shooting = true;
        Vector3 direction = shootPos.forward;
        RaycastHit hit;
        if (Physics.Raycast(shootPos.position, direction, out hit, range))
        {
            // Both messages go to the hit collider and its parents. DontRequireReceiver lets
            // objects without those methods be hit without error.
            hit.collider.SendMessageUpwards("ApplyDamage", Damage, SendMessageOptions.DontRequireReceiver);
            hit.collider.SendMessageUpwards("Point", hit.point, SendMessageOptions.DontRequireReceiver);
            if (hit.rigidbody)
            {
                hit.rigidbody.AddForceAtPosition(direction * force, hit.point);
            }
            // Rotates the up axis onto the surface normal, so effects face out of the surface that
            // was struck.
            Quaternion rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
            if (Fx)
            {
                // The effect is chosen by the tag of the collider that was hit. The tracer is
                // drawn only when the ray hits something within range.
                Fx.SpawnFx(hit.collider.tag, hit.point, rotation);
                Fx.Tracer(direction, shootPos);
            }
            // Blood is looked up on the root object, so hitting any child collider of an enemy
            // finds it.
            ViralTopBlood blood = (ViralTopBlood)hit.collider.transform.root.GetComponent(typeof(ViralTopBlood));
            if (blood)
            {
                blood.StartCoroutine(blood.Blood(hit.point, rotation));
            }
        }
    }

    public virtual IEnumerator Reload()
    {
        reloading = true;
        Poser.reloading = true;
        if (animator) StartCoroutine(animator.Reload());
        yield return new WaitForSeconds(reloadTime);
        // moved = min(clipSize - clipcount, roundz). With clipSize 30, clipcount 0 and roundz 20,
        // the clip gets 20 and the reserve drops to 0.
        int moved = Mathf.Min(clipSize - clipcount, roundz);
        clipcount += moved;
        roundz -= moved;
        Poser.reloading = false;
        reloading = false;
    }

    /// <summary>
    /// Adds to the reserve only, with no cap. The clip refills at the next reload.
    /// </summary>
    public virtual void Ammo(int count)
    {
        roundz += count;
    }

    public virtual IEnumerator selectWeapon()
    {
        gunActive = false;
        Poser.enabled = true;
        if (animator) animator.Unholster();
        // The renderers are gathered before the wait and switched on after it. Shooting resumes
        // only after that, when gunActive is set.
        Component[] Guns = GetComponentsInChildren(typeof(Renderer));
        yield return new WaitForSeconds(0.2f);
        foreach (Renderer go in Guns)
        {
            go.enabled = true;
        }
        gunActive = true;
    }

    public virtual void deselectWeapon()
    {
        gunActive = false;
        Poser.enabled = false;
        foreach (Renderer go in GetComponentsInChildren(typeof(Renderer)))
        {
            go.enabled = false;
        }
    }

    /// <summary>
    /// Clears only gunActive, so Update stops reading input while any running Fire or Reload
    /// coroutine finishes.
    /// </summary>
    public virtual void Paused()
    {
        gunActive = false;
    }

    public virtual void UnPause()
    {
        gunActive = true;
    }

    public virtual void Main()
    {
    }
}
