/*
 * Sends damage to the struck collider when its root is tagged Enemy; Kill later removes this
 * component, not its object.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class SimpleDamageGiver : MonoBehaviour
{
	public float damage;
	public float timer;

	public SimpleDamageGiver()
	{
		this.damage = 100f;
		this.timer = 50f;
	}

	public virtual void OnCollisionEnter(Collision col)
	{
		if (col.collider.transform.root.tag == "Enemy")
		{
			// A target without ApplyDamage is silently ignored.
			col.collider.SendMessage("ApplyDamage", (int)this.damage, SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual IEnumerator Kill()
	{
		yield return new WaitForSeconds(this.timer);
		Destroy(this);
	}
}
