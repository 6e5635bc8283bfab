/*
 * Removes its object Timer seconds after Start and, if explode is set, spawns Explosion there just
 * before.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class RayDestroy : MonoBehaviour
{
	public bool        explode;
	public GameObject  Explosion;
	public float       Timer = 1f;

	public virtual IEnumerator Start()
	{
		Destroy(this.gameObject, this.Timer);
		if (this.explode)
		{
			// With Timer 1, the explosion appears at 0.9 seconds, while the object still exists.
			yield return new WaitForSeconds(this.Timer - 0.1f);
			UnityEngine.Object.Instantiate(this.Explosion, this.transform.position, this.transform.rotation);
		}
	}
}
