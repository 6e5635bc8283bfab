/*
 * Runs a vehicle-mounted gun that can only fire while mounted, which VehicleOn and VehicleOff
 * switch along with the CamBobber component on Mycam. While mounted, Update starts either a
 * raycast Fire or a rigidbody FireProjectile coroutine when Fire1 is held and no shot is pending.
 * It also eases the camera field of view toward 60/zoomScale while Fire2 is held, and back to 60
 * otherwise. Each shot holds nextFire at 1 for fireRate seconds and stores its frame in
 * m_FrameShot, so LateUpdate shows the muzzle only in that frame. Each shot also starts KickBack,
 * which nudges the weapon back and then restores the position saved in Start.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RayMountedWeapon : MonoBehaviour
{
	public bool neverEmpty = true;
	public bool Projectile;
	public bool zoom = true;
	public int zoomScale = 2;
	public Rigidbody bullet;
	public Transform weapon;
	private Vector3 weaponPos;
	public Transform shootPos;
	public Camera Mycam;
	public Renderer Muzzle;
	public AudioClip Sound;
	public GameObject BulletHole;
	public GameObject Smoke;
	public float fireRate = 0.08f;
	public int ammo = 100;
	public int Damage = 5;
	public int force = 1000;
	public int range = 100;
	public float KickAmount = 0.5f;
	private int m_FrameShot = -1;
	private bool mounted;


	public virtual void Start ()
	{
		// Rest pose that KickTO restores after every kick; it is read before any kick can offset
		// it.
		weaponPos = weapon.transform.localPosition;
		// VehicleOff casts the CamBobber found on Mycam, so Mycam needs that component before
		// Start runs.
		VehicleOff(); //start off
		gameObject.AddComponent ("AudioSource");
		Muzzle.enabled = false;
	}

	/// <summary>
	/// Used as a flag: 1 while a shot coroutine waits out fireRate, 0 when another shot may start.
	/// </summary>
	private int nextFire;

	public virtual void Update ()
	{
		if (mounted == true)
		{
			// The following if/else is the whole body of this condition, so both shot types are
			// gated by Fire1 and nextFire.
			if (Input.GetButton ("Fire1") && nextFire == 0)
			if (Projectile) {
				//  Yep Awesome! here it goes!
				StartCoroutine (FireProjectile ());
			} else {
				StartCoroutine (Fire ());
			}
			// The target uses integer division: zoomScale 2 gives 30 and zoomScale 4 gives 15.
			// Each frame closes a deltaTime*5 fraction of the remaining gap.
			if (Input.GetButton ("Fire2") && Mycam.fieldOfView > 60 / zoomScale) {
				float FOV = Mathf.Lerp (Mycam.fieldOfView, 60 / zoomScale, Time.deltaTime * 5);
				Mycam.fieldOfView = FOV;
			} 
			if (!Input.GetButton ("Fire2") && Mycam.fieldOfView < 60) {
				float FOV = Mathf.Lerp (Mycam.fieldOfView, 60, Time.deltaTime * 5);
				Mycam.fieldOfView = FOV;
			}
		}
	}

	public virtual void LateUpdate ()
	{
		if (Muzzle){
			// The muzzle is lit only in the exact frame a shot recorded, and it turns off on the
			// next frame.
			if (m_FrameShot == Time.frameCount){
				Muzzle.enabled = true;
				Muzzle.light.enabled=true;
			}else{
				Muzzle.enabled = false;
				Muzzle.light.enabled=false;
			}
		}
	}

	public virtual IEnumerator FireProjectile ()
	{ // fires a projectile NOT a raycast
		if (ammo > 0) {
			nextFire = 1;
			audio.PlayOneShot (Sound);
				Rigidbody projectile = (Rigidbody)Instantiate(bullet, shootPos.position, shootPos.rotation);
				// Here range is used as the force magnitude, pushing along the projectile's own
				// forward axis.
				projectile.AddRelativeForce(Vector3.forward *range);
				StartCoroutine(KickBack());
				//Unlimited Ammo mod
				m_FrameShot = Time.frameCount;

				if(neverEmpty==false)
				ammo -= 1;

				yield return new WaitForSeconds (fireRate);
				nextFire = 0;

		}
	}

	public virtual IEnumerator Fire ()
	{ // fires a raycast
		// The random direction is chosen even when there is no ammo, but it is only used when a
		// shot is fired.
		Vector3 direction= Spread ();
		RaycastHit hit;
		if (ammo > 0) {
			nextFire = 1;
			audio.PlayOneShot (Sound);
			if (Physics.Raycast (shootPos.position, direction, out hit, range)) {

				// DontRequireReceiver lets hit objects without ApplyDamage or Point methods be
				// struck without error.
				hit.collider.SendMessageUpwards ("ApplyDamage", Damage, SendMessageOptions.DontRequireReceiver);
				hit.collider.SendMessageUpwards ("Point", hit.point, SendMessageOptions.DontRequireReceiver);
				if (hit.rigidbody) {
					hit.rigidbody.AddForceAtPosition (transform.forward * force, hit.point);
				}
				//if we hit a wall (selecting object with level tag)
				if (hit.collider.transform.CompareTag ("Level")) {
//look for rotation
					Quaternion rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
					//bullet
					if (this.BulletHole) {

						GameObject BulletHole = (GameObject)Instantiate(this.BulletHole,hit.point,rotation);
						// Parenting makes the hole follow the hit object if that object moves.
						BulletHole.transform.parent= hit.collider.transform;
					}
					if (this.Smoke) {

						Instantiate(this.Smoke,hit.point,rotation);

					}

				}
			}
			StartCoroutine(KickBack());
			m_FrameShot = Time.frameCount;

			if(neverEmpty==false)
			ammo -= 1;

			yield return new WaitForSeconds (fireRate);
			nextFire = 0;
		}
	}

	public virtual IEnumerator KickBack ()
	{ // kicks the gun back - animation
		// Example: with z 0, KickAmount 0.5 and deltaTime 0.02, the new z is -0.01.
		float scale= weapon.transform.localPosition.z-KickAmount * Time.deltaTime;
		Vector3 kickPos = weapon.transform.localPosition;
		kickPos.z=scale;
		weapon.transform.localPosition=kickPos;
		yield return new WaitForSeconds (0.1f);
		KickTO();
	}
	/// <summary>
	/// Snaps back to the saved pose rather than undoing one offset, so overlapping kicks still end
	/// at rest.
	/// </summary>
	public virtual void KickTO(){weapon.transform.localPosition=weaponPos;}
	public virtual Vector3 Spread ()
	{ // Spread shooting feature
		// 1-2*Random.value lies in [-1,1], so each offset is within ±0.02 around shootPos's
		// forward axis.
		float v =  (1 - 2 * Random.value) * 0.02f;
		float h =  (1 - 2 * Random.value) * 0.02f;
		return shootPos.transform.TransformDirection (new Vector3 (v, h, 1));
	}

	public virtual void OnGUI ()
	{ //show ammo on screen
		if (mounted)


			GUI.Box (new Rect (Screen.width - 190, Screen.height - 40, 100, 20), new GUIContent ("Ammo: " + ammo));
	}
	public virtual void VehicleOn(){mounted=true;((CamBobber)Mycam.GetComponent(typeof(CamBobber))).enabled=true;} //to be able to fire when entered vehicle
	public virtual void VehicleOff(){mounted=false;((CamBobber)Mycam.GetComponent(typeof(CamBobber))).enabled=false;} //yp disable firing

	public virtual void Main()
	{}
}
