using System;
using UnityEngine;

[Serializable]
public class RayDamegeGiver : MonoBehaviour
	{
	public int Damage = 20;
	public int Power = 10;

	// bullet explosions
	public bool Explosion;

	// fire, i like both fire and bullets
	public bool Burn;

	public virtual void OnTriggerEnter (Collider Collide)
		{
		if (Collide.collider != GameObject.FindWithTag("Player").collider)
			{
			Collide.collider.SendMessageUpwards("ApplyDamage", Damage, SendMessageOptions.DontRequireReceiver);
			Collide.collider.SendMessageUpwards("Point", Collide.transform.position, SendMessageOptions.DontRequireReceiver);
			if(Explosion) AreaDamage();
			}
		}

	public virtual void OnCollisionEnter (Collision Collide)
		{
		if(Collide.collider != GameObject.FindWithTag("Player").collider)
			{
			Collide.collider.SendMessageUpwards("ApplyDamage", Damage, SendMessageOptions.DontRequireReceiver);
			Collide.collider.SendMessageUpwards("Point", Collide.transform.position, SendMessageOptions.DontRequireReceiver);
			if(Explosion) AreaDamage();
			}
		}

	public virtual void Update()
		{
		}

	public virtual void OnTriggerStay (Collider Collide)
		{
		if(Burn)
			{
			Collide.collider.SendMessageUpwards("Point", Collide.transform.position, SendMessageOptions.DontRequireReceiver);
			}
		}

	// explosions
	public virtual void AreaDamage()
		{
		// get hitpos, collider and radius to find all colliders on area
		Vector3 HitPos = transform.position;
		Collider[] Col = Physics.OverlapSphere(HitPos, ((SphereCollider)transform.collider).radius);
		foreach(Collider i in Col)
			{
			if(!i) continue;

			// in case i have a rigidbody, apply explosion force on it
			if(i.rigidbody) i.rigidbody.AddExplosionForce(Power, HitPos, ((SphereCollider)transform.collider).radius, 3f);

			// only damage me if i'm a collider
			if(i.collider)
				{
				// distance of collider and position
				Vector3 ClosestCollider = i.collider.ClosestPointOnBounds(HitPos);
				float Distance = Vector3.Distance(ClosestCollider, HitPos);

				// hiear closer == more damage // nifty math coding lol
				float DamageTaken = 1f - Mathf.Clamp01(Distance / ((SphereCollider)transform.collider).radius);

				// apply damage
				DamageTaken *= Damage;
				i.collider.SendMessageUpwards("ApplyDamage", (int) DamageTaken, SendMessageOptions.DontRequireReceiver);
				i.collider.SendMessageUpwards("Point", i.transform.position, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

	public virtual void Main() {}
	}
