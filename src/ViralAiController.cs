/*
 * Moves an enemy toward, away from or around its target, fires the embedded Shooting gun in a
 * coroutine, and tracks health. While a target exists and the enemy is alive, Update calls
 * Movement and then CheckHealth. Movement starts Shoot only when gun.onShot is clear. Shoot
 * publishes shooting and reloading for the animator, and death or revival broadcasts
 * SwitchRagdoll.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ViralAiController : MonoBehaviour
{
	public Transform target;

	private float moveSpeed;

	public float walkSpeed;

	public float turnSpeed;

	public float moveDistance;

	private Vector3 moveDirection;

	private CharacterController controller;

	public float damage;

	public AudioClip painSound;

	public int maxHealth;

	private int currentHp;

	private bool killed;

	public GameObject DeadBody;

	[HideInInspector]
	public bool shooting;

	[HideInInspector]
	public bool reloading;

	public Shooting gun;

	public ViralAiController()
	{
		moveSpeed = 5f;
		walkSpeed = 5f;
		turnSpeed = 5f;
		moveDistance = 5f;
		damage = 0.5f;
		maxHealth = 100;
		gun = new Shooting();
	}

	public virtual IEnumerator Shoot()
	{
		// An empty clip makes this call a reload that fires nothing; onShot stays set for
		// reloadTime so no new Shoot starts, then the clip refills.
		if (gun.clipCount <= 0)
		{
			reloading = true;
			gun.onShot = true;
			yield return new WaitForSeconds(gun.reloadTime);
			gun.clipCount = gun.clip;
			reloading = false;
			gun.onShot = false;
			yield break;
		}
		shooting = true;
		gun.onShot = true;
		audio.clip = gun.shotSound;
		audio.Play();
		Vector3 direction = Spread(gun.accuracy);
		RaycastHit hit;
		// Tracers spawn on three of every four frames, and their force is scaled by mass so launch
		// speed doesn't depend on the prefab.
		if (gun.tracer && Time.frameCount % 4 != 0)
		{
			Rigidbody t = (Rigidbody)UnityEngine.Object.Instantiate(gun.tracer, gun.shootPos.position, gun.shootPos.rotation);
			t.AddForce(direction * 10000f * t.mass);
		}
		// The ray reaches twice shotRange (100 units by default), and only colliders tagged Player
		// receive ApplyDamage.
		if (Physics.Raycast(gun.shootPos.position, direction, out hit, gun.shotRange * 2f) && hit.collider.CompareTag("Player"))
		{
			hit.collider.SendMessage("ApplyDamage", (int) damage);
		}
		gun.clipCount -= 1;
		// onShot stays set for fireRate seconds, which spaces the shots; at 0.1 s that is at most
		// ten per second.
		yield return new WaitForSeconds(gun.fireRate);
		gun.onShot = false;
		shooting = false;
	}

	public virtual Vector3 Spread(float amount)
	{
		// Each offset is uniform in [-amount, amount]; at 0.005 the aim strays at most about 0.3
		// degrees per axis before the muzzle's rotation maps it to world space.
		float x = (1f - 2f * UnityEngine.Random.value) * amount;
		float y = (1f - 2f * UnityEngine.Random.value) * amount;
		return gun.shootPos.transform.TransformDirection(new Vector3(x, y, 1));
	}

	public virtual void Awake()
	{
		if (target == null)
		{
			target = GameObject.FindWithTag("Player").transform;
		}
		transform.tag = "Enemy";
		controller = (CharacterController)transform.GetComponent(typeof(CharacterController));
		currentHp = maxHealth;
		shooting = false;
		reloading = false;
		// Shoot and ApplyDamage play sounds through the audio property, so the AudioSource is
		// added here.
		gameObject.AddComponent(typeof(AudioSource));
	}

	public virtual void Movement()
	{
		moveDirection = transform.TransformPoint(
			target.position +
				new Vector3(UnityEngine.Random.Range(-10, 10), transform.position.y, UnityEngine.Random.Range(-10, 10)));
		Vector3 forward = transform.TransformDirection(Vector3.forward);
		if (moveDirection != Vector3.zero)
		{
			moveDirection = moveDirection.normalized;
		}
		// In range, the enemy also strafes along its right axis while moveSpeed is pulled toward
		// its own negation, which slows the strafe and can reverse it; below -0.5 the Lerp target
		// equals the current value, so moveSpeed holds.
		if (CheckPlayerDistance(gun.shotRange) && gun.gunAvailable)
		{
			if (!gun.onShot)
			{
				StartCoroutine(Shoot());
			}
			controller.Move(transform.right * Time.deltaTime * moveSpeed * 0.5f);
			float j = moveSpeed;
			if (moveSpeed < -0.5f)
			{
				moveSpeed = Mathf.Lerp(moveSpeed, j, Time.deltaTime * 0.2f);
			}
			else
			{
				moveSpeed = Mathf.Lerp(moveSpeed, -j, Time.deltaTime * 0.2f);
			}
		}
		// With a clear line to the target, the enemy closes in when farther than moveDistance and
		// backs off when nearer. If the line is blocked but nothing lies within 10 units ahead, it
		// does the same at a slower approach. Otherwise it slides sideways, scaled by
		// Sin(Time.time).
		if (!Physics.Linecast(transform.position, target.position))
		{
			if (Vector3.Distance(transform.position, target.position) > moveDistance)
			{
				moveSpeed = Mathf.Lerp(moveSpeed, walkSpeed, Time.deltaTime * 0.5f);
				controller.Move(forward * Time.deltaTime * moveSpeed * 2f);
			}
			else
			{
				moveSpeed = Mathf.Lerp(moveSpeed, walkSpeed * 0.5f, Time.deltaTime * 0.8f);
				controller.Move(-forward * Time.deltaTime * moveSpeed);
			}
		}
		else if (!Physics.Raycast(transform.position, forward, 10f))
		{
			if (Vector3.Distance(transform.position, target.position) > moveDistance)
			{
				moveSpeed = Mathf.Lerp(moveSpeed, walkSpeed, Time.deltaTime * 0.5f);
				controller.Move(forward * Time.deltaTime * moveSpeed * 1.5f);
			}
			else
			{
				moveSpeed = Mathf.Lerp(moveSpeed, walkSpeed * 0.5f, Time.deltaTime * 0.8f);
				controller.Move(-forward * Time.deltaTime * moveSpeed);
			}
		}
		else
		{
			moveDirection = transform.TransformDirection(moveDirection);
			controller.Move((moveDirection + transform.right) * Time.deltaTime * moveSpeed * Mathf.Sin(Time.time));
		}
		if (!controller.isGrounded)
		{
			// Gravity is applied by hand here, because CharacterController.Move adds none.
			controller.Move(-Vector3.up * Time.deltaTime * 20f);
		}
		Quaternion rotation = transform.rotation;
		rotation.x = Mathf.Lerp(transform.rotation.x, 0f, Time.deltaTime * 5f);
		transform.rotation = rotation;
		rotation = transform.rotation;
		rotation.z = Mathf.Lerp(transform.rotation.z, 0f, Time.deltaTime * 5f);
		transform.rotation = rotation;
		rotation = Quaternion.LookRotation(
			target.position - transform.position,
			Vector3.up);
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * turnSpeed);
	}

	public virtual void Update()
	{
		if (target && !killed)
		{
			Movement();
			CheckHealth();
		}
	}

	public virtual void CheckHealth()
	{
		// killed latches, so the tag change and the ragdoll broadcast happen once per death, and
		// Update stops calling Movement.
		if (!killed && currentHp <= 0)
		{
			currentHp = 0;
			killed = true;
			gameObject.tag = "Untagged";
			gameObject.BroadcastMessage("SwitchRagdoll", 1);
		}
		if (currentHp > maxHealth)
		{
			currentHp = maxHealth;
		}
	}

	public virtual IEnumerator Revive()
	{
		yield return new WaitForSeconds(5f);
		currentHp = 100;
		gameObject.BroadcastMessage("SwitchRagdoll", 0);
		killed = false;
	}

	public virtual void DroppedGun()
	{
		gun.gunAvailable = false;
	}

	public virtual void ApplyDamage(int hit)
	{
		if (!killed)
		{
			currentHp -= hit;
			if (painSound)
			{
				audio.clip = painSound;
				audio.Play();
			}
		}
	}

	public virtual bool CheckPlayerDistance(float dis)
	{
		return Vector3.Distance(transform.position, target.position) < dis;
	}

	public virtual void Main()
	{
	}
}
