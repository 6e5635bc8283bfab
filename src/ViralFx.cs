/*
 * Spawns hit effects and tracer rounds from prefab fields. SpawnFx acts only for the "Level" tag,
 * placing a bullet hole and smoke at the hit; any other tag spawns nothing. Tracer clones the
 * tracer rigidbody at the given transform and launches it along dir.
 */
using System;
using UnityEngine;

[Serializable]
public class ViralFx : MonoBehaviour
{
    public GameObject bulletHole;
    public GameObject blood;
    public GameObject spark;
    public GameObject smoke;
    public GameObject explosion;
    public Rigidbody tracer;
    
    public virtual void Update()
    {

    }

    public virtual void SpawnFx(string tag, Vector3 pos, Quaternion rot)
    {
        if (tag == "Level")
        {
            UnityEngine.Object.Instantiate(this.bulletHole, pos, rot);
            UnityEngine.Object.Instantiate(this.smoke, pos, rot);
            

        }
    }

    public virtual void Tracer(Vector3 dir, Transform pos)
    {
        Rigidbody Clone = (Rigidbody)UnityEngine.Object.Instantiate(this.tracer, pos.position, pos.rotation);
        // Scaling the force by mass makes the launch speed the same whatever mass the tracer
        // prefab has.
        Clone.AddForce(dir*10000* Clone.mass);

    }

    public virtual void Main()
    {
    }
}
