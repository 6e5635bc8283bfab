/*
 * Sets off a timed explosion: it adds a trigger sphere and an audio source, then runs separate
 * coroutines for the light flash, debris and blast force, sound, and particles. Awake starts them
 * all at once, so each has its own delay from spawn time. The added SphereCollider's radius is the
 * range that sprayForce reads later. Explode ends by starting Kill, so the object is destroyed
 * about 1 + killTime seconds after spawning (3 s with the defaults).
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]

public class RayExplosionSystem : MonoBehaviour
{
	private Vector3 Pos;
	public float killTime = 2;
	public bool Chunks = true;
	public bool Force = true;
	public int forcePower = 100;
	public int radius = 5;
	public int Damage = 10;
	public Rigidbody chunk;
	public int chunkCount = 25;
	public float chunkDelay = 0.05f;
	public AudioClip explosionSound;
	public int minimunSound = 20;
	public ParticleEmitter Fire;
	public ParticleEmitter Smoke;
	public Light Light;
	public virtual void Awake ()
	{
		this.light.enabled = false;
		this.light.intensity = 5f;
		StartCoroutine(Lights());
		this.Pos = this.transform.position;
		// The collider must exist before ForceChunks starts: with Chunks off, sprayForce runs
		// straight away and casts this collider to SphereCollider.
		this.gameObject.AddComponent(typeof(SphereCollider));
		((SphereCollider)this.transform.collider).radius = radius;
		this.transform.collider.isTrigger = true;
		StartCoroutine(ForceChunks());
		// Added before Sound starts, because Sound uses this.audio without waiting first.
		this.gameObject.AddComponent("AudioSource");
		StartCoroutine(Sound());
		this.Smoke.emit = false;
		this.Fire.emit = false;
		StartCoroutine(Explode());
	}

	public virtual IEnumerator ForceChunks ()
	{
		if(Chunks)
		{
			yield return new WaitForSeconds(this.chunkDelay);
			this.sprayChunks();
		}
		if(Force)
		{ 
			yield return new WaitForSeconds(this.chunkDelay);
			this.sprayForce();
		}
	}

	public virtual IEnumerator Explode ()
	{
		this.Smoke.emit = true;
		yield return new WaitForSeconds(0.5f);
		this.Fire.emit = true;
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(Kill());
	}
	/// <summary>
	/// Steps intensity through 5, 4, 3, 2, 1 at 0.08 s each; it stops at 1 and leaves the light on.
	/// </summary>
	public virtual IEnumerator Lights(){
		this.light.enabled = true;
		int x = 5;
		while(x > 0){
			this.light.intensity = x;
			yield return new WaitForSeconds(0.08f);
			x--;
		}
	}

	public virtual IEnumerator Kill ()
	{
		yield return new WaitForSeconds(this.killTime);
		UnityEngine.Object.Destroy(this.gameObject);
	}
	 
	public virtual IEnumerator Sound ()
	{
		this.audio.clip = this.explosionSound;
		this.audio.minDistance = this.minimunSound;
		// The audible range grows with the square of the minimum: 20 gives minDistance 20 and
		// maxDistance 20² × 2 = 800.
		this.audio.maxDistance = Mathf.Pow(this.minimunSound, 2)*2;
		yield return new WaitForSeconds(0.1f);
		this.audio.Play();
	}

	 
	public virtual void sprayChunks ()
	{
		for(int i = 0; i < chunkCount; i++){
			Vector3 Direction = UnityEngine.Random.insideUnitSphere * 5;
			float rand = UnityEngine.Random.Range(-0.5f, 0.5f);
			// X and z share one random offset, and y rises by i / (2 × chunkCount), so with 25
			// chunks the heights run from 0 to 0.48 above Pos.
			var Position = new Vector3(Pos.x + rand, Pos.y + i / 2f / chunkCount, Pos.z + rand);
			var chunk = (Rigidbody)UnityEngine.Object.Instantiate(this.chunk, Position, UnityEngine.Random.rotation);
			chunk.AddForce(Direction * 5);
			// The velocity is set directly, so each chunk starts at up to 5 × 5 = 25 units/s.
			chunk.velocity = Direction*5;
		}
	}

	public virtual void sprayForce ()
	{
		Collider[] colliders = Physics.OverlapSphere(this.Pos, ((SphereCollider)this.transform.collider).radius);
		for (int i = 0; i < colliders.Length; i++)
		{
			if (!colliders[i])
			{
				continue;
			}
			Vector3 nearestPoint = colliders[i].collider.ClosestPointOnBounds(this.Pos);
			float rangeMod = Vector3.Distance(nearestPoint, this.Pos);
			if (colliders[i].rigidbody)
			{
				// Falls off linearly from the nearest bounds point: radius 5 at distance 2 gives
				// (1 − 0.4) × 100 = 60; anything at or past the radius gets 0.
				float amplitude = 1f - Mathf.Clamp01(rangeMod / ((SphereCollider)this.transform.collider).radius);
				amplitude = amplitude * this.forcePower;
				colliders[i].rigidbody.AddExplosionForce(amplitude, this.Pos, ((SphereCollider)this.transform.collider).radius, 3f);
			}
			if (colliders[i].collider && colliders[i].collider.CompareTag("Enemy"))
			{
				float damageTaken = 1f - Mathf.Clamp01(rangeMod / ((SphereCollider)this.transform.collider).radius);
				damageTaken = damageTaken * Damage;
				// The int cast truncates: distance 4.5 with Damage 10 gives 0.1 × 10 = 1, and
				// distance 4.6 gives 0.
				colliders[i].collider.SendMessageUpwards("ApplyDamage", (int) damageTaken, SendMessageOptions.DontRequireReceiver);
				colliders[i].collider.SendMessageUpwards("Point", colliders[i].transform.position, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
