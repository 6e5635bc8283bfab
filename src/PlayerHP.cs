using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class PlayerHP : MonoBehaviour
	{
	// stats
	public int Hitpoints = 100;
	int CHitpoints;						// current hp
	int RegenPoints;					// counts when regen
	public static bool dead = false;	// is player dead

	// fall damage
	float Y;
	float YY;
	bool falling;

	// deaths
	public bool Die = true;				// become ragdoll

	// regen
	public bool Regenerate = false;		// regenerate
	public float RegenTime = 3;			// time to start regen
	public float RegenSpeed = 0.5f;		// speed this does it
	bool Regenerating;					// is regenerating

	// weapons
	public GameObject Weapons;			// guns are killed when die

	// sounds
	public AudioClip[] PainSound;
	public AudioClip[] HealthSounds;	// 0 :hp low, 1 :picked up box 
	float damageTaken;					// total damage taken

	// walking
	public AudioClip[] FootSteps;
	public float StepTime = 0.5f;		// footstep sound rate
	bool stepping;						// footstep boolean

	// controller
	CharacterController controller;		// character controller

	// screen effects
	public bool useScreenSplats = true;
	object bloodSplats;					// screen blood texture

	// ragdoll
	public GameObject RagDoll;			// replaces player when they die

	public virtual void Awake()
		{
		dead = false;
		CHitpoints = Hitpoints;
		controller = (CharacterController) transform.GetComponent(typeof(CharacterController));
		if(useScreenSplats)
			bloodSplats = GameObject.Find("Splats").GetComponentsInChildren(typeof(GUITexture));
		}

	public virtual void KillPlayer()
		{
		dead = true;
		UnityEngine.Object.Destroy(Weapons);
		GameObject RD = (GameObject) UnityEngine.Object.Instantiate(RagDoll, transform.position, transform.rotation);
		RD.tag = "Player";
		UnityEngine.Object.Destroy(gameObject);
		}

	public virtual void Update()
		{
		// count
		RegenPoints = CHitpoints;	// rises to Max HP depending on boolean

		// if my current hitpoints isnt hitpoints
		if(CHitpoints != Hitpoints)
			{
			// if my current HP is lower than 0 then im dead
			if(CHitpoints <= 0)
				{
				CHitpoints = 0;
				if(!dead) KillPlayer();
				}

			// if my HP is higher than maximum, put me at maximum HP
			if(CHitpoints > Hitpoints) CHitpoints = Hitpoints;

			// if im lower than my hippoints and start regen
			if(CHitpoints < Hitpoints && Regenerate && !Regenerating) StartCoroutine(Regen());
			}

		// low health hearbeats
		if(CHitpoints < 20 && !audio.isPlaying)
			{
			audio.clip = HealthSounds[0];
			audio.Play();
			}

		// footstep sounds
		float speed = 0f;	// walking speed
		if(controller.isGrounded)
			{
			if((Input.GetAxis("Horizontal") != 0) || (Input.GetAxis("Vertical") != 0))
				// step sounds when walking
				if(!stepping && controller.isGrounded)
					{
					if(!Input.GetButton("Run") && !Input.GetButton("Sights")) speed = StepTime;
					if(Input.GetButton("Run")) speed = 0.2f;
					if(Input.GetButton("Sights")) speed = 0.8f;
					StartCoroutine(WalkSound(speed));
					}

			// fall damage
			if(falling)
				{
				YY = transform.position.y;
				falling = false;
				if(Y - YY > 5)
					{
					ApplyDamage((int) Mathf.Abs((Y - YY) * 0.5f));
					Y = 0;
					}
				}
			}

		// get y position for fall damage
		if(!controller.isGrounded && !falling)
			{
			falling = true;
			Y = controller.transform.position.y;
			}

		// get rid of screen effects
		if(useScreenSplats) 
			Splats(-1, 0.5f);
		}

	public virtual void OnGUI()
		{
		GUI.skin = ViralGuiSkin.globalSkin;
		if(!dead)
			{
			// my hp
			GUI.color = Color.red;
			GUI.contentColor = Color.red;
			GUI.Box(new Rect(50, Screen.height - 60, CHitpoints, 20), new GUIContent(string.Empty));
			GUI.Label(new Rect(50, Screen.height - 60, 100, 20), new GUIContent(" Health"));
			}
		if(dead)
			{
			GUI.color = Color.red;
			GUI.Label(new Rect(50, Screen.height - 60, 100, 20), new GUIContent("dead"));
			}
		}

	public virtual void Splats(float a, float b)
		{
		foreach(GUITexture i in (IEnumerable) bloodSplats)
			{
			Rect inset = i.pixelInset;
			inset.width = inset.height = Screen.width;
			inset.x = - (Screen.width/2);
			inset.y = - (Screen.height/2);
			i.pixelInset = inset;
			Color splatColor = i.color;
			splatColor.a = Mathf.Lerp(splatColor.a, a, Time.deltaTime * b);
			i.color = splatColor;
			}
		}

	public virtual void HealthBox(int amount)
		{
		if(CHitpoints < Hitpoints)
			{
			ApplyHealth(amount);

			// health sounds
			audio.clip = HealthSounds[1];
			audio.Play();
			}
		}

	// apply damage
	public virtual void ApplyDamage(int Damage)
		{
		CHitpoints -= Damage;
		damageTaken += Damage;
		audio.Stop();
		audio.PlayOneShot(PainSound[UnityEngine.Random.Range(0, PainSound.Length)]);
		if(useScreenSplats) Splats(1, Damage * 10);
		}

	// apply health
	public virtual void ApplyHealth(int Health)
		{
		if(CHitpoints < Hitpoints) CHitpoints += Health;
		}

	// regen my life
	public virtual IEnumerator Regen()
		{
		Regenerating = true;
		yield return new WaitForSeconds(RegenTime);
		while (CHitpoints < Hitpoints)
			{
			yield return new WaitForSeconds(RegenSpeed);
			CHitpoints ++;
			}
		Regenerating = false;
		}

	// footsteps
	public virtual IEnumerator WalkSound(float S)
		{
		stepping = true;
		audio.PlayOneShot(FootSteps[UnityEngine.Random.Range(0, FootSteps.Length)]);
		yield return new WaitForSeconds(S);
		stepping = false;
		}

	public virtual void Main() {}
	}
