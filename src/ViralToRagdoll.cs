/*
 * Turns a body into a tumbling, fading ragdoll. On Awake it frees the weapon as a separate physics
 * object and pushes every child rigidbody in a random direction; after that, each frame fades
 * every child renderer's alpha toward 0.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ViralToRagdoll : MonoBehaviour
{
    public Transform weapon;
    public float ragPush = 100;
    private object Renderers;

    public virtual void Awake()
    {
        // The weapon gets its own Rigidbody and BoxCollider before it is unparented.
        weapon.gameObject.AddComponent(typeof(Rigidbody));
        weapon.gameObject.AddComponent(typeof(BoxCollider));
        weapon.parent = null;
        // Because the weapon is unparented first, its new Rigidbody is not among the children that
        // RagDollFun pushes.
        RagDollFun();
    }

    public virtual void RagDollFun()
    {
        var rigidbodys = transform.GetComponentsInChildren(typeof(Rigidbody));
        for (int i = 0; i < rigidbodys.Length; i++)
        {
            // y ranges from 0 to 1, so the push never points downward; scaling the force by mass
            // gives every part a similar change in speed.
            var dir = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(-1f, 1f));
            ((Rigidbody)rigidbodys[i]).AddForce(dir * ragPush * ((Rigidbody)rigidbodys[i]).mass);
            ((Rigidbody)rigidbodys[i]).AddRelativeTorque(dir * ragPush * ((Rigidbody)rigidbodys[i]).mass, ForceMode.Acceleration);
        }
    }

    public virtual void Update()
    {
        // Renderers are collected again each frame, so any renderer that appears among the
        // children later also fades.
        Renderers = transform.GetComponentsInChildren(typeof(Renderer));
        foreach (Renderer theR in (IEnumerable)Renderers)
        {
            var color = theR.material.color;
            // Alpha moves toward 0 by about deltaTime of what remains each frame, roughly 1/60 at
            // 60 fps, so it approaches 0 without reaching it exactly.
            color.a = Mathf.Lerp(theR.material.color.a, 0, Time.deltaTime);
            theR.material.color = color;
        }
    }

    public virtual void Main() {}
}
