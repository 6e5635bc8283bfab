/*
 * Destroys its object life seconds after Start when killOn is set. On collision it either destroys
 * a same-named object (killOnMe), or with killOnContact stops itself and self-destructs on hitting
 * anything tagged differently.
 */
using System;
using UnityEngine;

[Serializable]
public class ViralTopKill : MonoBehaviour
{
	public bool killOn;

	public bool killOnMe;

	public bool killOnContact;

	public float life;

	public ViralTopKill()
	{
		killOn = true;
		life = 1f;
	}

	public virtual void Start()
	{
		if (killOn)
		{
			Kill();
		}
	}

	public virtual void Kill()
	{
		UnityEngine.Object.Destroy(this.gameObject, life);
	}

	public virtual void OnCollisionEnter(Collision obj)
	{
		if (killOnMe)
		{
			if (obj.transform.name == transform.name)
			{
				UnityEngine.Object.Destroy(obj.gameObject);
			}
		}
		else if (killOnContact && obj.transform.tag != transform.tag)
		{
			if (rigidbody)
			{
				rigidbody.velocity = Vector3.zero;
			}
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
