/*
 * Keeps a blood particle effect parented to the character. Each Blood call moves the effect to the
 * hit point, emits for 0.1 s, and after 0.05 s drops a pool at foot height. BloodPool then grows,
 * centres, spins and fades that pool in bloodPoolMax steps 0.1 s apart.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ViralTopBlood : MonoBehaviour
{
	public GameObject bloodParticle;

	public GameObject bloodPool;

	public Transform leftFoot;

	public int bloodPoolMax = 10;

	public GameObject bloodHolder;

	private Component[] particle;

	public ViralTopBlood()
	{
		bloodPoolMax = 10;
	}

	public virtual void Awake()
	{
		bloodHolder = (GameObject)UnityEngine.Object.Instantiate(this.bloodParticle, transform.position, transform.rotation);
		bloodHolder.transform.parent = transform;
		// The emitters are cached once and silenced, so particles appear only while Blood has them
		// switched on.
		particle = bloodHolder.GetComponentsInChildren(typeof(ParticleEmitter));
		for (int i = 0; i < particle.Length; i++)
		{
			((ParticleEmitter)particle[i]).emit = false;
		}
	}

	public virtual IEnumerator Blood(Vector3 pos, Quaternion rot)
	{
		bloodHolder.transform.position = pos;
		bloodHolder.transform.rotation = rot;
		for (int i = 0; i < particle.Length; i++)
		{
			((ParticleEmitter)particle[i]).emit = true;
		}

		StartCoroutine(TurnOff(0.1f));
		yield return new WaitForSeconds(0.05f);
		if (bloodPool)
		{
			// The pool sits just under the left foot's height, directly below the character's
			// horizontal position.
			Vector3 poolPos = new Vector3(transform.position.x, leftFoot.position.y - 0.01f, transform.position.z);
			Quaternion poolRot = Quaternion.Euler(0f, UnityEngine.Random.Range(-360, 360), 0f);
			GameObject pool = (GameObject)UnityEngine.Object.Instantiate(this.bloodPool, poolPos, poolRot);
			StartCoroutine(BloodPool(pool));
		}
	}

	public virtual IEnumerator BloodPool(GameObject pool)
	{
		int p = 0;
		// With the default of 10 steps the pool animates for about one second, and the loop stops
		// early if the pool has been destroyed.
		while (p < this.bloodPoolMax)
		{
			if (!pool)
			{
				break;
			}
			Vector3 scale = pool.transform.localScale;
			scale.x = Mathf.Lerp(pool.transform.localScale.x, 10f, Time.deltaTime * 0.25f);
			pool.transform.localScale = scale;
			scale = pool.transform.localScale;
			scale.z = Mathf.Lerp(pool.transform.localScale.z, 10f, Time.deltaTime * 0.25f);
			pool.transform.localScale = scale;
			Vector3 position = pool.transform.position;
			position.x = Mathf.Lerp(pool.transform.position.x, transform.position.x, Time.deltaTime * 0.5f);
			pool.transform.position = position;
			position = pool.transform.position;
			position.z = Mathf.Lerp(pool.transform.position.z, transform.position.z, Time.deltaTime * 0.5f);
			pool.transform.position = position;
			pool.transform.Rotate(Vector3.up * Time.deltaTime * 100f);
			Color color = pool.renderer.material.color;
			// Alpha falls by 2 × deltaTime once per 0.1 s step rather than continuously.
			color.a = pool.renderer.material.color.a - 2f * Time.deltaTime;
			pool.renderer.material.color = color;
			yield return new WaitForSeconds(0.1f);
			p++;
		}
	}

	public virtual IEnumerator TurnOff(float tm)
	{
		yield return new WaitForSeconds(tm);
		for (int i = 0; i < particle.Length; i++)
		{
			((ParticleEmitter)particle[i]).emit = false;
		}
	}

	public virtual void Main()
	{
	}
}
