/*
 * A thrown explosive whose Mode decides how it detonates. Timed modes explode after timer seconds.
 * Impact explodes on its first collision with anything not tagged Player, or after timeCap
 * seconds. proxMine explodes when an Enemy-tagged trigger enters. remoteMine explodes while Fire3
 * is held. Any mode also explodes when touched by an Explosion-tagged trigger, which lets
 * explosions chain. Explode spawns the Explosion prefab, or ten Smoke prefabs in smoke mode, and
 * then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class RayExplosive : MonoBehaviour
{
    public nadeType Mode = nadeType.frag;
    public bool Gravity = true;
    public bool sticky = false;
    public bool Force = false;
    public int Speed = 50;
    public int timeCap = 10;
    public float timer = 3.0f;

    public AudioClip hitSound;

    public GameObject Explosion;
    public GameObject Smoke;

    public virtual IEnumerator Start()
    {
        gameObject.AddComponent(typeof(AudioSource));

        // Every mode not excluded here counts as timed, so frag and smoke both take this branch.
        if (Mode != nadeType.proxMine && Mode != nadeType.remoteMine && Mode != nadeType.Impact)
        {
            yield return new WaitForSeconds(timer);
            Explode();
        }
        if (Mode == nadeType.Impact)
            StartCoroutine(TimeCap());

    }

    // Update is called once per frame
    public virtual void Update()
    {
        if (Input.GetButton("Fire3") && Mode == nadeType.remoteMine)
            Explode();

        // Force moves the object forward in local space at Speed units per second every frame. Its
        // rotation is frozen so that heading does not change.
        if (Force == true)
        {
            rigidbody.freezeRotation = true;
            transform.Translate(Vector3.forward * Speed * Time.deltaTime);
        }

        if (Gravity == false)
            transform.rigidbody.useGravity = false;
    }

    public virtual void Explode()
    {
        if (Mode != nadeType.smoke)
        {
            Instantiate(Explosion, transform.position, transform.rotation);

        }

        if (Mode == nadeType.smoke && Smoke)
        {

            // Random.Range with int arguments leaves out the maximum, so the x and z offsets are
            // -1 or 0 and y is always 0. All ten smoke puffs share this one position.
            Vector3 pos = transform.position + new Vector3(Random.Range(-1, 1), Random.Range(0, 1), Random.Range(-1, 1));
            for (int i = 0; i < 10; i++)
            {

                Instantiate(Smoke, pos, transform.rotation);

            }
        }

        Kill();

    }

    public virtual void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.tag == "Explosion")
            Explode();

        if (Mode == nadeType.proxMine)
        {
            if (collision.gameObject.tag == "Enemy")
                Explode();

        }
        else
            audio.PlayOneShot(hitSound);
    }

    public virtual void OnCollisionStay(Collision collide)
    {

        // A sticky explosive snaps to the first contact point and becomes a child of the object it
        // touched, so it follows that object. Its physics stops, and further collisions with that
        // collider are ignored.
        if (collide.gameObject.tag != "Explosion" && collide.gameObject.tag != "Player" && sticky && collide.transform.tag != "Level")
        {
            transform.position = collide.contacts[0].point;
            transform.parent = collide.transform;
            transform.rigidbody.velocity = Vector3.zero;
            transform.rigidbody.freezeRotation = true;
            transform.rigidbody.useGravity = false;

            Physics.IgnoreCollision(transform.collider, collide.transform.collider);
        }
    }


    public virtual void OnCollisionEnter(Collision collide)
    {
        if (collide.gameObject.tag != "Player")
            if (Mode == nadeType.Impact)
                Explode();
    }



    public virtual void Kill()
    {
        Destroy(gameObject);
    }

    public virtual IEnumerator TimeCap()
    {
        yield return new WaitForSeconds(timeCap);
        Explode();
    }
}
