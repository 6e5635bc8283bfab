/*
 * Sells a prefab for points: while the player stands in the trigger, the label is shown and
 * pressing Action starts Spawn. Spawn spends the points, places the object and holds the spawning
 * flag for the cooldown. Unless Sustained, each purchase increments currMax, and Update destroys
 * the pickup once currMax reaches Max.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]

public class RayPowerUp : MonoBehaviour
{
	private Transform myTransform;
	public GameObject Objects;
	public bool rotate = true;
	public bool Sustained;
	public int Max = 1;
	private int currMax;
	public int amount = 1000;
	public int coolTime = 10;
	public AudioClip sound;
	private bool spawning;
	private bool onContact;
	public virtual void Awake ()
	{
		this.myTransform = this.transform;
		this.gameObject.AddComponent(typeof(AudioSource));
	}
	public virtual void Update(){
		if(this.rotate)
		{
			// 10 × 10 gives a turn of 100 degrees per second.
			this.myTransform.Rotate (Vector3.up * (Time.deltaTime * 10 * 10));
		}
		// With Max 1, the first purchase makes currMax 1 and the pickup is removed on the next
		// frame.
		if(this.currMax == this.Max)
		{
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
	public virtual void OnTriggerStay (Collider collide)
	{
		if (collide.collider.CompareTag("Player")){
			this.onContact = true;
			// GetButtonDown inside OnTriggerStay only fires when a physics step lines up with the
			// frame of the press.
			if(Input.GetButtonDown("Action") && !this.spawning)
			{
				if(this.Sustained)
				{
					StartCoroutine(Spawn());
				}
				else{
					if(this.currMax < Max + 1)
					{
						StartCoroutine(Spawn());
					}
				}
			}
		}
		else{
			this.onContact = false;
		}
	}
	public virtual void OnTriggerExit ()
	{
		this.onContact = false;
	}
	public virtual IEnumerator Spawn ()
	{
		this.spawning = true;
		// Without enough points, nothing spawns and spawning is cleared at once, so the player can
		// try again straight away.
		if (ViralGameManager.points >= this.amount)
		{	
			this.audio.clip = this.sound;
			this.audio.Play();
			// The object appears 5 units behind the pickup's forward direction.
			UnityEngine.Object.Instantiate(this.Objects, this.myTransform.position - (this.myTransform.forward * 5), this.myTransform.rotation);
			ViralGameManager.points -= this.amount;
			if(!this.Sustained)
			{
				this.currMax ++;
			}
			// spawning stays true for coolTime seconds, which blocks further purchases.
			yield return new WaitForSeconds(this.coolTime);
		}
		this.spawning = false;
	}
	public virtual void OnGUI ()
	{
		if(this.onContact)
		{
		GUI.Label(new Rect(Screen.width / 2, Screen.height / 2, 500, 500), new GUIContent("Buy: " + this.Objects.name));
		}
	}
}
