using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class PickupBox : MonoBehaviour
	{
	// boxType selection
	public boxType Box;

	// ammo boxes
	public RayGunShoot gun;
	public bool sustained;

	// random count box
	public bool Randomize = true;	
	public int RandomMax = 50;	// for random count; max number

	public int coolTime = 15;	// cool time
	bool ready = true;
	float posy;	// y pos

	// all boxes
	public bool Rotae = true;			// rotation is on?
		public float Speed = 15;		// rotation speed
		public int count = 10;			// amount for : ammo health
		public AudioClip Sound;
		Vector3 originalPos;
		bool touching;

	public virtual void Start()
		{
		if(Randomize) count = UnityEngine.Random.Range(10, RandomMax);
		DefinePos();
		gameObject.AddComponent("AudioSource");
		if(!sustained) StartCoroutine(KillBox());
		posy = transform.position.y;
		}

	// gets the origial position of the object
	public virtual void DefinePos()
		{ originalPos = transform.position; }

	// kill the object 
	public virtual IEnumerator KillBox()
		{
		yield return new WaitForSeconds(coolTime);
		UnityEngine.Object.Destroy(gameObject);
		}

	public virtual void Update()
		{
		// rotation
		if(Rotae)
			transform.Rotate(Vector3.up * (Time.deltaTime * (Speed * 10)));

		// up and down
		if(touching)
			{	
			Vector3 pos = transform.position;
			pos.y = Mathf.Lerp(pos.y, posy, Time.deltaTime * 5);
			transform.position = pos;
			}
		if(sustained) StartCoroutine(RandomCount());
		}

	// random count is cool even though ammo boxes do it too
	public virtual IEnumerator RandomCount()
		{
		yield return new WaitForSeconds(coolTime);
		count = UnityEngine.Random.Range(10, RandomMax);
		}

	// destroys itself when touching the player controller || ammo boxes sustains
	public virtual IEnumerator OnTriggerEnter (Collider hit)
		{
		if(hit.CompareTag ("Player"))
			{
			// ammo box
			if(Box == boxType.ammo)
				{
				audio.PlayOneShot(Sound);
	
				if(!sustained && gun)
					{
					gun.SendMessage("Ammo", count);
					UnityEngine.Object.Destroy(gameObject, 0.8f);
					}
	
				// sustained mode - cont ammo - suit reload
				if(sustained && ready)
					{ 
					ready = false;
					if(gun)	
						{
						gun.SendMessage("Ammo", count);
						yield return new WaitForSeconds(coolTime);
						}
					ready= true;
					}
				}

			// healt box :) 
			if(Box == boxType.health)
				{
				// destroys box - single use 
				if(!sustained)
					{
					hit.SendMessage("HealthBox", count);
					UnityEngine.Object.Destroy(gameObject);
					}

				// sustain and reuse health box after cool time - double life box for those noobs are going to complain...
				if(sustained && ready)
					{
					ready = false;
					hit.SendMessage("HealthBox", count);
					yield return new WaitForSeconds(coolTime);
					ready = true;
					}
				}
			}
		}

	// touching stuff
	public virtual void OnTriggerStay(Collider hit)
		{
		if(!hit.CompareTag ("Player")) touching = true;
		}

	public virtual void Main() {}
	}
