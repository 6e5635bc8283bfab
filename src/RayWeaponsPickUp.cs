/*
 * Handles a weapon pickup. Awake finds RayWeaponsSelect on the "Weapon Holder"-tagged object,
 * gives the pickup a Rigidbody of mass 10, and stops the player's collider from hitting
 * avoidedCollider. While the player stays in the trigger, a label is shown, and pressing Action
 * passes myself, count and rounds to InsertWeapon before the pickup destroys itself.
 */
using UnityEngine;
[System.Serializable]
public class RayWeaponsPickUp : MonoBehaviour
{
	public int slot;
	private RayWeaponsSelect weaponsHolder;
	public GameObject myself;
	public int count;
	public int rounds;
	public bool onTrig;
	public MeshCollider[] avoidedCollider;

	public RayWeaponsPickUp()
	{
	}

	public virtual void Awake ()
	{
		if (GameObject.FindWithTag ("Weapon Holder"))
			weaponsHolder = ((RayWeaponsSelect)GameObject.FindWithTag ("Weapon Holder").GetComponent (typeof(RayWeaponsSelect)));
		gameObject.AddComponent (typeof(Rigidbody));
		transform.rigidbody.mass = 10;
		if (GameObject.FindWithTag ("Player"))
		{
			for (int a = 0; a < avoidedCollider.Length; a++)
			{
				Physics.IgnoreCollision (GameObject.FindWithTag ("Player").collider, avoidedCollider [a]);	
			}
		}
	}

	public virtual void OnTriggerStay (Collider collide)
	{
		if (collide.CompareTag ("Player"))
		{
			onTrig = true;
			if ((Input.GetButtonDown ("Action")))
			{
				// The slot field is 1-based and is passed as a 0-based index. The coroutine runs
				// on the holder, so it is not stopped when this pickup is destroyed.
				weaponsHolder.StartCoroutine(weaponsHolder.InsertWeapon (slot - 1, myself, count, rounds));
				Kill ();
			}
		}
	}

	public virtual void OnTriggerExit ()
	{
		// Any collider leaving the trigger clears the prompt, not only the player.
		onTrig = false;
	}

	public virtual void Kill ()
	{
		Destroy (gameObject);
	}

	public virtual void OnGUI ()
	{
		if (onTrig)
			GUI.Label (new Rect (Screen.width / 2, Screen.height / 2, 500, 500), new GUIContent ("E :" + myself.name));
	}

	public virtual void Main()
	{}
}
