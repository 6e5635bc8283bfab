/*
 * Plays the gun's stab, shoot, reload and unholster clips when they exist, and skips any clip the
 * Animation component lacks. Reload turns GunBobber off while its clip plays.
 */
using UnityEngine;
using System.Collections;

public class RayGunAnimator : MonoBehaviour
{
    public GunBobber gunBobber;
    public virtual void Start()
    {
        gunBobber = (GunBobber)GetComponent("GunBobber");
    }

    public virtual void Stab(float speed)
    {
        if (animation.GetClip("stab"))
        {
            // Scales the playback rate, so 2 plays the stab twice as fast.
            animation["stab"].speed = speed;
            animation.Play("stab");
        }
    }

    public virtual void Shoot()
    {
        if (animation.GetClip("shoot"))
            animation.Play("shoot");
    }

    public virtual IEnumerator Reload()
    {
        if (animation.GetClip("reload"))
        {
            gunBobber.enabled = false;
            animation.Play("reload");
            yield return new WaitForSeconds(animation["reload"].length);
            gunBobber.enabled = true;
        }
    }

    public virtual void Unholster()
    {
        if (animation.GetClip("unholster"))
            animation.Play("unholster");
    }
}
