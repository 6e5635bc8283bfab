/*
 * Turns fire presses into short stabs and applies their effects on trigger contact. Update starts
 * Stab only while gunActive is set and no stab is running. Stab holds the shared striking flag for
 * 0.1 seconds, and OnTriggerStay reads that flag to damage enemies or spawn sparks. Selection,
 * pausing and unpausing all work through gunActive.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(GunPoser))]
[RequireComponent(typeof(GunDropper))]
public class RayGunMelee : MonoBehaviour
{
    public string Name;

    public int Damage = 5;

    public float KickAmount = 0.5f;

    public RayGunAnimator animator;

    public bool gunActive;

    public GunPoser Poser;

    /// <summary>
    /// Set only by Stab, and the only thing that lets OnTriggerStay deal damage or spawn effects.
    /// </summary>
    private bool striking;

    public GameObject Spark;

    public GameObject Blood;

    public GameObject Dirt;

    public virtual void Awake()
    {
        Poser = (GunPoser)transform.GetComponent(typeof(GunPoser));
        gameObject.AddComponent("AudioSource");
        gameObject.layer = 3;
    }

    public virtual void Update()
    {
        if (gunActive)
        {
            // Requiring !striking stops a press during a stab from starting an overlapping
            // coroutine.
            if (!striking && Input.GetButtonDown("Fire1"))
            {
                StartCoroutine(Stab());
            }
        }
    }

    public virtual IEnumerator Stab()
    {
        striking = true;

        animator.Stab(2);

        yield return new WaitForSeconds(0.1f);
        striking = false;
    }

    public virtual void OnTriggerStay(Collider collide)
    {
        // OnTriggerStay runs every physics step while the colliders overlap, so one 0.1-second
        // stab can apply Damage more than once.
        if (collide.collider.CompareTag("Enemy"))
        {
            if (striking)
            {
                // DontRequireReceiver lets hits on objects with no ApplyDamage handler pass
                // without an error.
                collide.collider.SendMessageUpwards("ApplyDamage", Damage, SendMessageOptions.DontRequireReceiver);
                collide.collider.SendMessageUpwards("Point", collide.ClosestPointOnBounds(transform.position), SendMessageOptions.DontRequireReceiver);
                Instantiate(Blood, transform.position, transform.rotation);
            }
        }
        else if (collide.collider.CompareTag("Level"))
        {
            if (striking)
            {
                Instantiate(Spark, transform.position, transform.rotation);
            }
        }
    }

    public virtual IEnumerator selectWeapon()
    {
        // Input stays blocked through the 0.2-second wait, so fire cannot start a stab before the
        // renderers reappear.
        gunActive = false;
        Poser.enabled = true;
        Component[] Guns = this.GetComponentsInChildren(typeof(Renderer));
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
        Component[] Guns = GetComponentsInChildren(typeof(Renderer));
        foreach (Renderer go in Guns)
        {
            go.enabled = false;
        }
    }

    public virtual void Paused()
    {
        // A stab already in progress still finishes and can still hit.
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
