/*
 * Ally character that hunts the first Enemy-tagged object and otherwise trails the Player. Each
 * Update first eases its tilt through CheckGrounded, then branches on CanSeeTarget. When the
 * target is unseen, it walks toward the player. When it is seen, it turns to the target and either
 * charges for contact damage or hangs back and fires hitscan shots through the ShootProjectile
 * coroutine.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RayAiAlly : MonoBehaviour {
	public Transform Target;
	private Transform myTransform;
	private CharacterController controller;
	public int Damage;
	public int Range;
	public float seekMod;
	public Rigidbody Bullet;
	public Transform shotPos;
	public AudioClip shotSound;
	public float shotSpeed;
	public float shotAccuracy;
	public bool Shoot;
	/// <summary>
	/// True from the start of a shot cycle until shotSpeed seconds after it; Update starts a new
	/// cycle only while this is false.
	/// </summary>
	private bool shooting;
	public bool Flash;
	public Light lightSource;
	public Color origColor;
	public Color FlashColor;
	public ParticleEmitter line;
	public float Speed;
	private Quaternion Rot;
	private Vector3 NextPos;
	private bool patrolling;
	public bool Animate;
	public GameObject animator;
	public AnimationClip[] Animations;

	public RayAiAlly () {
		Damage = 1;
		Range = 50;
		seekMod = 0.8f;
		shotSpeed = 0.02f;
		shotAccuracy = 0.02f;
		Shoot = true;
		Flash = true;
		Speed = 5;
	}

	public void Awake () {
		// Adds the AudioSource that ShootProjectile plays shotSound through.
		gameObject.AddComponent("AudioSource");
		if(line!=null)
		{
			line.transform.position = shotPos.transform.position;
			line.emit = true;
		}
		myTransform = transform;
		// A target set in the Inspector is kept; otherwise the first Enemy-tagged object is used,
		// and Update retries every frame while none exists.
		if(Target==null)
		{
			Target = FindTarget();
		}
		NextPos = FollowPlayer();
	}
	
	public Transform FindTarget () {
		GameObject found = null;
		if(GameObject.FindWithTag("Enemy")!=null) {
			found = GameObject.FindWithTag("Enemy");
		}
		return found != null ? found.transform : null;
	}
	
	public void CheckGrounded () {
		RaycastHit hit;

		// Casts 2 units down, against the object's own up axis. On a hit, the x and z quaternion
		// components ease toward the rotation that turns world up onto the hit normal; otherwise
		// they ease toward zero. Both use a rate of deltaTime*5.
		if(Physics.Raycast(myTransform.position, -myTransform.up, out hit, 2)) {
		    Quaternion rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);

		    float x = Mathf.Lerp(myTransform.rotation.x, rotation.x, Time.deltaTime * 5);
		    Quaternion rotX = myTransform.rotation;
		    rotX.x = x;
		    myTransform.rotation = rotX;

		    float z = Mathf.Lerp(myTransform.rotation.z, rotation.z, Time.deltaTime * 5);
		    Quaternion rotZ = myTransform.rotation;
		    rotZ.z = z;
		    myTransform.rotation = rotZ;
		} else {
		    float x = Mathf.Lerp(myTransform.rotation.x, 0, Time.deltaTime * 5);
		    Quaternion rotX = myTransform.rotation;
		    rotX.x = x;
		    myTransform.rotation = rotX;

		    float z = Mathf.Lerp(myTransform.rotation.z, 0, Time.deltaTime * 5);
		    Quaternion rotZ = myTransform.rotation;
		    rotZ.z = z;
		    myTransform.rotation = rotZ;
		}
	}
	
	public void Update () {
		CheckGrounded();
		if(Target==null)
		{
			Target = FindTarget();
		} else
		{
			if(!CanSeeTarget())
			{
				if(Flash)
				{
					// lightSource must be assigned when Flash is on, because this branch does not
					// check it for null; Animations needs at least three clips when Animate is on.
					lightSource.color = origColor;
					lightSource.intensity = 5;
				}
				if(Animate)
				{
					animator.animation.CrossFade(Animations[2].name, 0.2f);
				}
				// While the stored point is 1 unit or more away, it is reset to the player's
				// position every frame, so the ally keeps steering at where the player is now.
				if(Vector3.Distance(myTransform.position, NextPos)>=1)
				{
					NextPos = FollowPlayer();
				}
				myTransform.position+=myTransform.forward*(Time.deltaTime*Speed);
				Quaternion Rot = Quaternion.LookRotation(NextPos - myTransform.position, Vector3.up);
				myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Rot, Time.deltaTime * 10);
			} else if(CanSeeTarget())
			{
				NextPos = Target.position - myTransform.position;
				if(Flash && lightSource!=null)
				{
					// PingPong goes from 0 to 1 and back over two seconds, so the light pulses
					// between origColor and FlashColor.
					float param = Mathf.PingPong(Time.time, 1.0f);
					lightSource.color = Color.Lerp (origColor, FlashColor, param);
					lightSource.intensity = 8;
				}
				if(Animate)
				{
					animator.animation.CrossFade(Animations[1].name, 0.2f);
				}
				Rot = Quaternion.LookRotation(Target.position - myTransform.position, Vector3.up);
				myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Rot, Time.deltaTime*5);
				if(Shoot)
				{
					// Range/2 is integer division, so the default 50 gives 25. Inside that
					// distance the ally advances at double speed; at or beyond it, the ally creeps
					// at 5% speed and fires.
					if(Vector3.Distance(myTransform.position, Target.position)<Range/2)
					{
						myTransform.Translate(Vector3.forward*Time.deltaTime*(Speed*2), Space.Self);
					}
					if(Vector3.Distance(myTransform.position, Target.position)>=Range/2)
					{
						myTransform.Translate(Vector3.forward*(Time.deltaTime*(Speed*0.05f)), Space.Self);
						if(!shooting)
						{
							StartCoroutine("ShootProjectile");
						}
					}
				}
				if(!Shoot)
				{
					// Without shooting, it charges until it is within 0.5 units, then sends
					// ApplyDamage every frame it stays there.
					if(Vector3.Distance(myTransform.position, Target.position)>0.5f)
					{
						myTransform.Translate(Vector3.forward*Time.deltaTime*(Speed*2), Space.Self);
					} else
					{
						Target.SendMessageUpwards("ApplyDamage", Damage, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
	}
	
	public bool CanSeeTarget () {
		bool visible = false;
		if(Target!=null)
		{
			if(Vector3.Distance(Target.position, myTransform.position)>Range)
			{
				visible=false;
			} else
			{
				// Within Range, the target counts as seen only when the first collider on the line
				// to it has the target's tag; a linecast that hits nothing leaves it false.
				RaycastHit hit;
				if(Physics.Linecast(myTransform.position, Target.position, out hit))
				{
					if(hit.collider.gameObject.tag!=Target.tag)
					{
						visible=false;
					} else
					{
						visible=true;
					}
				}
			}
		} else
		{
			visible=false;
		}
		return visible;
	}

	public IEnumerator ShootProjectile () {
		if(Animate)
		{
			if(Shoot)
			{
				animator.animation.CrossFade(Animations[1].name, 0.2f);
			}
		}
		if(Shoot)
		{
			Vector3 direction = Spread();
			// Set before any yield, so Update cannot start a second cycle while this one is
			// waiting.
			shooting = true;
			audio.clip = shotSound;
			audio.Play();
			if(line!=null)
			{
				line.emit = true;
				// The tracer emits along the shot direction for 0.01 seconds, and the hitscan that
				// follows reaches only half of Range.
				line.worldVelocity = direction * Time.deltaTime * 1000;
				yield return new WaitForSeconds(0.01f);
				line.emit = false;
			}
			RaycastHit hit;
			if(Physics.Raycast(shotPos.transform.position, direction, out hit, Range/2)) {
				hit.collider.SendMessageUpwards("ApplyDamage", Mathf.CeilToInt(Damage/2f), SendMessageOptions.DontRequireReceiver);
			}
			yield return new WaitForSeconds(shotSpeed);
			shooting = false;
		}
	}
	
	public Vector3 Spread () {
		// Each offset is uniform in [-shotAccuracy, shotAccuracy] in shotPos's local space; the
		// default 0.02 tilts a shot at most about 1.1 degrees per axis.
		float spreadX = (1 - 2 * Random.value) * shotAccuracy;
		float spreadY = (1 - 2 * Random.value) * shotAccuracy;
		return shotPos.transform.TransformDirection(new Vector3(spreadX, spreadY, 1));
	}
	
	public void OnCollisionStay (Collision collide) {
	}
	
	public Vector3 FollowPlayer () {
		// Requires an object tagged Player to exist.
		return GameObject.FindGameObjectWithTag("Player").transform.position;
	}
	
	public Vector3 Patrol () {
		// Random point within a radius of Range*1000 (50,000 at the default Range) on the XZ
		// plane, kept at the current height.
		Vector2  pos = Random.insideUnitCircle * Range * 1000;
		return new Vector3(pos.x, myTransform.position.y, pos.y );
	}
	
	public void Main () {
	}
	
}
