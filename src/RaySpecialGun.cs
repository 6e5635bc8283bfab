/*
 * A gravity gun driven by a state number in Gravity.status. In state 1, holding Fire1 pushes
 * whatever rigidbody the camera's ray hits, and releasing Fire2 catches one no heavier than
 * maxWeight. State 2 holds the caught body holdDistance ahead of the gun, and pressing Fire1 moves
 * to state 3. State 3 charges nowForce while Fire1 is held and launches the body on release.
 * Pushes and launches spend Power; once Power reaches zero, ChargePower waits and then refills it.
 * Holding Run suspends all of this and points the laser along the gun.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Settings for gravity mode plus its runtime state (the NonSerialized fields), which are shared by
/// Update, CatchObject, PushObject and LaunchObject.
/// </summary>
[System.Serializable]
public class specialGravity
{
	public float maxForce = 100;
	public float minForce = 10;
	public int maxWeight = 500;
	public bool pushDamage = true;
	public int holdDistance = 8;
	/// <summary>
	/// The launch charge. It grows by minForce × 5 per second while Fire1 is held in state 3. With
	/// minForce 10 it gains 50 per second, passing maxForce 100 in about 2 s; the check comes
	/// before the add, so it can end slightly above. LaunchObject uses it as a multiplier.
	/// </summary>
	[System.NonSerialized]
	public float nowForce;
	[System.NonSerialized]
	public Rigidbody rigid;
	/// <summary>
	/// 1 means free, 2 holding, 3 charging a launch. Update forces it back to 1 whenever rigid is
	/// null.
	/// </summary>
	[System.NonSerialized]
	public int status = 1;
	/// <summary>
	/// A damage giver added to the caught object. Its damage is maxForce while held and nowForce +
	/// Power at launch.
	/// </summary>
	[System.NonSerialized]
	public SimpleDamageGiver dmg;
}

[System.Serializable]
public class RaySpecialGun : MonoBehaviour
{

	public specialType special= specialType.Gravity;
	private bool gunActive;
	public GunPoser Poser;
	public bool chargePower= true;
	public int chargeWait= 5;
	private bool charging;
	public float Power= 100;
	/// <summary>
	/// The whole-number Power at Start. A refill adds this many steps of 1. Starting from 0 with
	/// Power 100, it takes chargeWait seconds plus 100 × 0.5 s = 50 s to reach 100 again.
	/// </summary>
	private int startPower;
	public float range= 100;
	public float Damage= 50;
	public AudioClip ReleaseSound;
	public AudioClip CaptureSound;
	public ParticleEmitter Laser;
	public ParticleEmitter SpecialEffect;
	public specialGravity Gravity= new  specialGravity ();

	public virtual void Start ()
	{
		gameObject.AddComponent (typeof(AudioSource));
		startPower = (int)Power;
		
	}

	public virtual void LateUpdate ()
	{
		// Both sizes ease toward Power / 1000 and a fifth of that, at a rate of Time.deltaTime ×
		// 2. With Power 100 they settle at 0.1 and 0.02, so the effect shrinks as Power drains.
		SpecialEffect.maxSize = Mathf.Lerp (SpecialEffect.maxSize, Power / 1000, Time.deltaTime * 2);
		SpecialEffect.minSize = Mathf.Lerp (SpecialEffect.minSize, (Power / 1000) / 5, Time.deltaTime * 2);
	}

	public virtual IEnumerator ChargePower ()
	{
		// Set before the wait, so Update does not start a second refill while this one is pending.
		charging = true;
		yield return new WaitForSeconds (chargeWait);
		for (int x = 0; x<startPower; x++) {
			Power += 1;
			yield return new WaitForSeconds (0.5f);
		}
		charging = false;
	}

	public virtual void Update ()
	{
		if (Power <= 0 && !charging)
			StartCoroutine(ChargePower());
		if (special == specialType.Gravity) {
			// While Run is held, the laser follows the gun and the whole gunActive branch is
			// skipped. Catching, pushing and moving the held body all stop.
			if (Input.GetButton ("Run"))
				Laser.transform.rotation = transform.rotation;
			if (gunActive)
			{ 
				if (!Input.GetButton ("Run"))
				{
					Laser.transform.rotation = Camera.main.transform.rotation;
					if (Gravity.rigid == null)
						Gravity.status = 1;
					// The state checks are not chained with else. A state entered in this frame
					// runs its own block in the same frame; for example, a body caught now is
					// moved toward the hold point at once.
					if (Gravity.status == 1)
					{
						if (Input.GetButtonUp ("Fire2"))
							CatchObject ();
						if (Input.GetButton ("Fire1"))
						{
							// PushObject runs every frame Fire1 is held, so each frame that hits a
							// rigidbody applies force and costs 0.05 Power.
							PushObject ();
							audio.clip = CaptureSound;
							if (!audio.isPlaying)
								audio.Play ();
							Laser.emit = true;
						}
 else { Laser.emit = false; audio.Stop (); }
					}
					if (Gravity.status == 2 )
					{
						Laser.emit = true;
						if (Gravity.rigid != null)
						{
							// A Lerp factor of Time.deltaTime × 50 is about 0.83 at 60 frames a
							// second, so the body almost snaps to the hold point. Gravity is
							// switched off so it does not sag.
							Gravity.rigid.transform.position = Vector3.Lerp (Gravity.rigid.transform.position, transform.position + transform.forward * Gravity.holdDistance, Time.deltaTime * 50);
							Gravity.rigid.useGravity = false;
						}
						if (Input.GetButtonDown ("Fire1"))
							Gravity.status = 3;
						audio.Stop ();
						audio.clip = CaptureSound;
						if (!audio.isPlaying)
							audio.Play ();
					}
					if (Gravity.status == 3)
					{
						Laser.emit = true;
						if (Gravity.rigid != null)
						{
							Gravity.rigid.transform.position = Vector3.Lerp (Gravity.rigid.transform.position, transform.position + transform.forward * Gravity.holdDistance, Time.deltaTime * 50);
							// In state 3 the body also turns toward the gun's rotation, at a Slerp
							// rate of 5 per second.
							Gravity.rigid.transform.rotation = Quaternion.Slerp (Gravity.rigid.transform.rotation, transform.rotation, Time.deltaTime * 5);
						}
						if (Input.GetButtonUp ("Fire1"))
							LaunchObject (Gravity.nowForce);
						if (Input.GetButton ("Fire1") && Gravity.nowForce < Gravity.maxForce)
							Gravity.nowForce += Gravity.minForce * Time.deltaTime * 5;
					}
				}
			}
		}
	}

	public virtual void CatchObject ()
	{
		RaycastHit hit;
		// The ray runs along the main camera's view, not from the gun. A body heavier than
		// maxWeight is ignored and the state stays 1.
		if (Physics.Raycast (Camera.main.transform.position, Camera.main.transform.forward, out hit, range)) 
			if (hit.rigidbody)
			{
				if (hit.rigidbody.mass <= Gravity.maxWeight)
				{
					Gravity.dmg = ((SimpleDamageGiver)hit.collider.gameObject.AddComponent ("SimpleDamageGiver"));
					Gravity.dmg.damage = Gravity.maxForce;
					Gravity.rigid = hit.rigidbody;
					// Rotation is frozen so the held body does not tumble while it is carried.
					// LaunchObject releases it.
					Gravity.rigid.constraints = RigidbodyConstraints.FreezeRotation;
					Gravity.status = 2;
				}
			}
	}

	public virtual void PushObject ()
	{
		RaycastHit hit;
		if (Physics.Raycast (Camera.main.transform.position, Camera.main.transform.forward, out hit, range)) 
			if (hit.rigidbody)
			{
				if (Power > 0)
				{
					if (audio.isPlaying)
					{
						audio.Stop ();
						audio.PlayOneShot (ReleaseSound);
					}
					Gravity.rigid = hit.rigidbody;
					// The force is Power × mass. Under the default ForceMode.Force, the
					// acceleration equals Power whatever the mass. rigid is set only for this call
					// and cleared right after, so the state stays 1.
					Gravity.rigid.AddForce (transform.forward * (Power * Gravity.rigid.mass));
					Gravity.rigid.AddForce (Vector3.up * 10);
					Gravity.rigid = null;
					if (Gravity.pushDamage)
					{
						// The damage is cast to int before it is sent. Power falls by 0.05 only
						// when the ray hits a rigidbody.
						hit.collider.SendMessageUpwards ("ApplyDamage", (int) Damage, SendMessageOptions.DontRequireReceiver);
						hit.collider.SendMessageUpwards ("Point", hit.point, SendMessageOptions.DontRequireReceiver);
					}
					Power -= 0.05f;
				}
			} else if (hit.collider.transform.root.tag == "Enemy")
				hit.collider.transform.root.Translate(-transform.forward * Time.deltaTime);
	}

	/// <summary>
	/// force is nowForce, so the push is nowForce × Power × mass. With nowForce 50, Power 100 and
	/// mass 2, that comes to 10000. Each launch costs 5 Power.
	/// </summary>
	public virtual void LaunchObject (float force)
	{
		if (Power > 0)
		{
			if (audio.isPlaying)
				audio.Stop ();
			 audio.clip = ReleaseSound;
			 audio.Play ();
			 Gravity.rigid.constraints = RigidbodyConstraints.None;
			 StartCoroutine(Gravity.dmg.Kill());
			 Gravity.dmg.damage = Gravity.nowForce + Power;
			 Gravity.rigid.useGravity = true;
			 Gravity.rigid.AddForce (transform.forward * (force * Power * Gravity.rigid.mass));
			 Gravity.rigid.AddForce (Vector3.up * 10);
			 Power -= 5;
		}
		// The charge and state are reset whether or not Power allowed a launch.
		Gravity.nowForce = 0;
		Gravity.status = 1;
	}

	public virtual IEnumerator selectWeapon ()
	{
		// Unlike RayGunShoot, gunActive is set at once, before the 0.2 s wait. The renderers are
		// gathered only after the wait.
		gunActive = true;
		Poser.enabled = true;
		yield return new WaitForSeconds(0.2f);
		Component[] gos = GetComponentsInChildren (typeof(Renderer));
		foreach (Renderer ua in gos)
			ua.enabled = true;
		gunActive = true;
	}

	public virtual void deselectWeapon ()
	{
		// Disabling the poser and every child renderer hides the gun. gunActive = false stops
		// Update from reading input.
		gunActive = false;
		Poser.enabled = false;
		Component[] gos = GetComponentsInChildren (typeof(Renderer));
		foreach (Renderer ua in gos)
			ua.enabled = false;
		
	}

	public virtual void Paused ()
	{
		gunActive = false;
	}

	public virtual void UnPause ()
	{
		gunActive = true;
	}

	public virtual void Main ()
	{}
}
