using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class ViralRagdoll : MonoBehaviour
	{
	public Transform weapon;
	public float ragPush = 100;
	public GameObject ragCam;
	public bool thirdPersonCam;
	object Renderers;

	public virtual void Awake()
		{
		// drop my weapon as a physics object
		if(weapon)
			{
			weapon.gameObject.AddComponent(typeof(Rigidbody));
			weapon.gameObject.AddComponent(typeof(BoxCollider));
			weapon.parent = null;
			}

		RagDollFun();
		// my third person camera follows the ragdoll
		if(thirdPersonCam)
			{
			ragCam.transform.parent = null;
			((SmoothFollow)ragCam.AddComponent("SmoothFollow")).target = transform;
			}
		}

	public virtual void RagDollFun()
		{
		// and apply fun times
		Component[] Rigs = transform.GetComponentsInChildren(typeof(Rigidbody));
		for (int i = 0; i < Rigs.Length; i++)
			{
			Rigidbody rig = (Rigidbody) Rigs[i];
			Vector3 Dir = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(-1f, 1f));
			// for each rigidbody, apply both movement and torque
			rig.AddForce(Dir * ragPush * rig.mass);
			rig.AddRelativeTorque(Dir * ragPush * rig.mass, ForceMode.Acceleration);
			}
		}

	public virtual void Update()
		{
		// look at me again
		if(thirdPersonCam) 
			ragCam.transform.LookAt(transform);

		// decay ragdoll
		Renderers = transform.GetComponentsInChildren(typeof(Renderer));
		foreach(Renderer i in (IEnumerable) Renderers)
			{
			Color fade = i.material.color;
			fade.a = Mathf.Lerp(fade.a, 0, Time.deltaTime);
			i.material.color = fade;
			}
		}

	public virtual void Main() {}
	}
