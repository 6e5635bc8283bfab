/*
 * Parents this object to the first collider it touches so that it moves with that collider, and it
 * never re-parents once a parent exists.
 */
using System;
using UnityEngine;

[Serializable]

public class ViralBulletHoleHelper : MonoBehaviour
{
	public virtual void OnTriggerEnter (Collider obj)
	{
		if (!this.transform.parent)
		{
			this.transform.parent = obj.transform;
		}
	}
	/// <summary>
	/// Checked again each physics step, so an object still without a parent picks up the one it is
	/// overlapping.
	/// </summary>
	public virtual void OnTriggerStay (Collider obj)
	{
		if (!this.transform.parent)
		{
			this.transform.parent = obj.transform;
		}
	}
}
