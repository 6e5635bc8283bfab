/*
 * Enemy character that targets the first Player-tagged object. Each Update eases its tilt through
 * CheckGrounded, then branches on CanSeeTarget. When the target is unseen, it wanders toward
 * distant random patrol points. When it is seen, it turns to the target and either holds its
 * distance while firing hitscan shots through the ShootProjectile coroutine or closes in for
 * contact damage; the shooting flag keeps at most one shot cycle running.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RayAiZero : MonoBehaviour {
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
	private bool shooting;
	public bool Flash;
	public Light Light;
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

	public RayAiZero () {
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
		gameObject.AddComponent("AudioSource");
		if(line!=null)
		{
			line.transform.position = shotPos.transform.position;
			line.emit = true;
		}
		myTransform = transform;
		if(Target==null)
		{
			Target = FindTarget();
		}
		// Starts wandering toward a random patrol point; a Target set in the Inspector is kept,
		// otherwise the first Player-tagged object is used.
		NextPos = Patrol();
	}
	
	public Transform FindTarget () {
		GameObject found = null;
		if(GameObject.FindWithTag("Player")!=null)
		{
			found = GameObject.FindWithTag("Player");
		}
		return found != null ? found.transform : null;
	}
	
	public void CheckGrounded () {
		RaycastHit hit;

		// Casts 0.5 units down, against the object's up axis. The x and z quaternion components ease
		// toward the hit normal's rotation on a hit, otherwise toward zero, at a rate of
		// deltaTime*15.
		if(Physics.Raycast(myTransform.position, -myTransform.up, out hit, 0.5f)) {
		    Quaternion rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);

		    float x = Mathf.Lerp(myTransform.rotation.x, rotation.x, Time.deltaTime * 15);
		    Quaternion rotX = myTransform.rotation;
		    rotX.x = x;
		    myTransform.rotation = rotX;

		    float z = Mathf.Lerp(myTransform.rotation.z, rotation.z, Time.deltaTime * 15);
		    Quaternion rotZ = myTransform.rotation;
		    rotZ.z = z;
		    myTransform.rotation = rotZ;
		} else {
		    float x = Mathf.Lerp(myTransform.rotation.x, 0, Time.deltaTime * 15);
		    Quaternion rotX = myTransform.rotation;
		    rotX.x = x;
		    myTransform.rotation = rotX;

		    float z = Mathf.Lerp(myTransform.rotation.z, 0, Time.deltaTime * 15);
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
				// Light must be assigned when Flash is on, and Animations needs at least three
				// clips when Animate is on.
				if(Flash)
				{
					Light.color = origColor;
					Light.intensity = 5;
				}
				if(Animate)
				{
					animator.animation.CrossFade(Animations[2].name, 0.2f);
				}
				// The int overload of Random.Range returns 1 to 9. A new patrol point is drawn
				// whenever the current one is farther away than that, which with points up to
				// 500,000 units away is nearly every frame.
				if(Vector3.Distance(myTransform.position, NextPos)>=Random.Range(1, 10))
				{
					NextPos = Patrol();
				}
				myTransform.Translate(Vector3.forward*Time.deltaTime*Speed, Space.Self);
				Quaternion Rot = Quaternion.LookRotation(NextPos - myTransform.position, Vector3.up);
				myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Rot, Time.deltaTime*5);
			} else if(CanSeeTarget())
			{
				NextPos = Target.position;
				if(Flash)
				{
					float param = Mathf.PingPong(Time.time, 1.0f);
					Light.color = Color.Lerp (origColor, FlashColor, param);
					Light.intensity = 8;
				}
				if(Animate)
				{
					animator.animation.CrossFade(Animations[1].name, 0.2f);
				}
				// Moves forward every frame while it sees the target.
				myTransform.Translate(Vector3.forward*Time.deltaTime*Speed, Space.Self);
				Rot = Quaternion.LookRotation(NextPos - myTransform.position, Vector3.up);
				myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Rot, Time.deltaTime*5);
				if(Shoot)
				{
					// At or beyond Range/2 (integer division, so 25 for the default 50), it fires
					// and translates back by the same Speed*deltaTime it moved forward. This holds
					// its position; closer than that, it keeps advancing.
					if(Vector3.Distance(myTransform.position, Target.position)>=(Range/2))
					{
						if(!shooting)
						{
							StartCoroutine("ShootProjectile");
						}
						myTransform.Translate(-Vector3.forward*Time.deltaTime*Speed, Space.Self);
					}
				} else
				{
					// Without shooting, it sends ApplyDamage every frame it is within 0.5 units of
					// the target.
					if(Vector3.Distance(myTransform.position, Target.position)<0.5f)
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
				// to it is tagged Player; a linecast that hits nothing leaves it false.
				RaycastHit hit;
				if(Physics.Linecast(myTransform.position, Target.position, out hit))
				{
					if(hit.collider.gameObject.tag!="Player")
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
			// Set before any yield, so Update cannot start a second cycle; it is cleared shotSpeed
			// seconds after the hitscan, which reaches Range.
			shooting = true;
			audio.clip = shotSound;
			audio.Play();
			if(line!=null)
			{
				line.emit = true;
				line.worldVelocity = direction * Time.deltaTime * 1000;
				yield return new WaitForSeconds(0.01f);
				line.emit = false;
			}
			RaycastHit hit;
			if(Physics.Raycast(shotPos.transform.position, direction, out hit, Range)) {
				hit.collider.SendMessageUpwards("ApplyDamage", Mathf.CeilToInt(Damage/2f), SendMessageOptions.DontRequireReceiver);
			}
			yield return new WaitForSeconds(shotSpeed);
			shooting = false;
		}
	}
	
	public Vector3 Spread () {
		// Offsets are uniform in [-shotAccuracy, shotAccuracy] in shotPos's local space; the
		// default 0.02 tilts a shot at most about 1.1 degrees per axis.
		float spreadX = (1 - 2 * Random.value) * shotAccuracy;
		float spreadY = (1 - 2 * Random.value) * shotAccuracy;
		return shotPos.transform.TransformDirection(new Vector3(spreadX, spreadY, 1));
	}
	
	public void OnCollisionStay (Collision collide) {
		NextPos = Patrol();
	}
	
	public Vector3 Patrol () {
		// Random point within a radius of Range*10000 (500,000 at the default Range) on the XZ
		// plane, kept at the current height.
		Vector2  pos = Random.insideUnitCircle * Range * 10000;
		return new Vector3(pos.x, myTransform.position.y, pos.y );
	}
	
	public void Main () {
	}
	
}
