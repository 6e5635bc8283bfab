using System;
using UnityEngine;

[Serializable]
public class RayDamageReciever : MonoBehaviour
	{
	public hurtType Mode;	// gun or not to gun, thats is the question
	// drops
	public bool dropItem;
	public bool dropBody;					// character dies
	public GameObject[] dropThis;			// things that can be dropped
	public GameObject myBody;				// what to drop
	public int points = 100;				// points won
	GameObject droppedItem;					// random item object
	int dropIndex;							// item to drop
	int dropRoll;							// chance to drop

	// hp display
	public bool hpDisplay;
	public TextMesh hpShower;				// hit display text
		
	public int Life = 50;					// hp
	bool killing;							// killing gameobject

	// effects when killed
	public GameObject HurtFX;				// when attacket by bullets
	public GameObject ShatterFX;			// when attacked by collisions
	public GameObject ExplodeFX;			// when blown to bits...
	AudioSource DAudio;						// sound
	public AudioClip HurtSound;				// hurt sound
	

	// gets a few components on awake
	public virtual void Awake()
		{
		// awake functions
		gameObject.AddComponent("AudioSource");
		// magic floating skynet HP dome
		if(hpDisplay)
			{
			Vector3 hpPos = hpShower.transform.position;
			hpPos.y = transform.position.y + 1.5f;
			hpShower.transform.position = hpPos;
			}
		}

	public virtual void Update()
		{ 
		//killing from damage
		if(Life <= 0 && !killing)
			{
			dropRoll = UnityEngine.Random.Range(0, 30);
			Kill();
			}

		// killing because my body is falling out of world bounds
		if(transform.position.y < -5 || transform.position.y > 100)
			{
			dropRoll = UnityEngine.Random.Range(0, 30);
			Kill();
			}

		// if i do have an hp display, yay for display hp - otherwise  i dont need hp to see outside my GameObject
		if(hpDisplay) hpShower.text = Life.ToString();
		}
		
	// die
	public virtual void Kill()
		{

		killing = true;
		// flesh mode
		if (Mode == hurtType.Flesh)
			{
			// blood fx
			GameObject fx = (GameObject) UnityEngine.Object.Instantiate(HurtFX, transform.position, transform.rotation);
			fx.transform.parent = gameObject.transform;
			if(dropItem && dropRoll < 10) 
				{			
				dropIndex = UnityEngine.Random.Range(0, dropThis.Length);
				droppedItem = (GameObject) UnityEngine.Object.Instantiate(dropThis[dropIndex], transform.position, Quaternion.identity);
				}
			if(dropBody)
				{
				UnityEngine.Object.Instantiate(myBody, transform.position, transform.rotation);
				}
			ViralGameManager.points += points;
			UnityEngine.Object.Destroy(gameObject);
			killing = false;
			}
		// item mode
		if (Mode == hurtType.Item)
			{
			UnityEngine.Object.Instantiate(ExplodeFX, transform.position, transform.rotation);
			if(dropItem && dropRoll < 10) 
				{
				dropIndex = UnityEngine.Random.Range(0, dropThis.Length);
				droppedItem = (GameObject) UnityEngine.Object.Instantiate(dropThis[dropIndex], transform.position, transform.rotation);
				}
			UnityEngine.Object.Destroy(gameObject);
			killing = false;
			}
		}

	// apply damage I delivered
	public virtual void ApplyDamage (int Hit)
		{
		audio.PlayOneShot(HurtSound);
		Life -= Hit;
		}

	// show me my fx !! someone say snowy?
	public virtual void Point(Vector3 Pos)
		{
		UnityEngine.Object.Instantiate(HurtFX, Pos, transform.rotation);
		}

	public virtual void Main() {}
	}
