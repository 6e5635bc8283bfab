/*
 * Manages a player's weapon slots. Each frame it reads the scroll wheel, the number keys and the
 * DropGun button to pick, drop or swap the weapon in Weapons, lowers the weapon holder while
 * switching, and eases it back when a Level surface is close in front. Select is the switching
 * path: it messages every slot to select or deselect, records the chosen weapon's component kind
 * through FindType, and blocks input for half a second through the selecting flag. OnGUI draws an
 * ammo and mode readout for the kind FindType found. Callers set currentWeapon before starting
 * Select, because FindType reads currentWeapon rather than Select's index.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RayWeaponsSelect : MonoBehaviour
{
	private Transform myTransform;
	public GameObject[] Weapons;
	/// <summary>
	/// Slot indexes listed here are never dropped as pickups; SlotConflict checks them.
	/// </summary>
	public int[] permaSlots;
	private GameObject weaponModels;
	/// <summary>
	/// Indexed in step with Weapons: KeyCheck reads one key per slot, so it needs at least as many
	/// entries as Weapons.
	/// </summary>
	public KeyCode[] GunKey;
	public int StartGun;
	public float Transition;
	public AudioClip sSounds;
	public float moveIn = 0.1f;
	public float moveOut = 0.2f;
	/// <summary>
	/// While selecting, adding or removing is set, Update skips its input branch.
	/// </summary>
	private bool selecting;
	private int numWeapons;
	private int currentWeapon;
	private bool onwall;
	private bool adding;
	private bool removing;
	private bool paused;
	[System.NonSerialized]
	public static bool aiming;
	private PlayerController controller;
	private Vector3 fwd;
	/// <summary>
	/// Set to -1 after a drop, or to 0 to 3 by FindType for shoot, melee, special and launcher
	/// weapons; OnGUI draws nothing for any other value.
	/// </summary>
	private int selectionType;
	private RayGunShoot wep;
	private RayGunMelee melee;
	private RaySpecialGun special;
	private RayExplosiveLauncher launcher;
	
	public virtual void Awake()
	{
		myTransform = transform;
		controller = (PlayerController)myTransform.root.GetComponent(typeof(PlayerController));
		numWeapons = Weapons.Length;
		// The AudioSource must exist before Select starts, because the coroutine runs up to its
		// first yield immediately and plays sSounds there.
		gameObject.AddComponent("AudioSource");
		currentWeapon = StartGun;
		StartCoroutine(Select(currentWeapon));
	}

	/// <summary>
	/// Moves one slot per wheel step without wrapping around: with four weapons and currentWeapon
	/// at 3, scrolling up does nothing.
	/// </summary>
	public virtual void ScrollCheck()
	{
		if (Input.GetAxisRaw("Mouse ScrollWheel") > 0)
		{
			if (currentWeapon < numWeapons - 1)
			{
				currentWeapon++;
				StartCoroutine(Select(currentWeapon));
			}
		}
		else
		{
			if (Input.GetAxisRaw("Mouse ScrollWheel") < 0)
			{
				if (currentWeapon > 0)
				{
					currentWeapon--;
					StartCoroutine(Select(currentWeapon));
				}
			}
		}
	}

	public virtual void KeyCheck()
	{
	    // If several bound keys go down in the same frame, each one starts its own Select, and the
	    // highest index ends up current.
	    for (var i = 0; i < numWeapons; i++)
	    {
		    if (!Input.GetKeyDown(GunKey[i])) continue;
		    if (currentWeapon == i) continue;
		    currentWeapon = i;
		    StartCoroutine(Select(currentWeapon));
	    }
	}

    public virtual void Update()
    {
        // Input, dropping and aiming are ignored while a switch, insert or removal is in progress.
        if (!selecting && !adding && !removing)
        {
            if (!paused)
            {
                ScrollCheck();
                KeyCheck();
                CheckSelected(currentWeapon);
            }
            var position = myTransform.localPosition;
            // Mathf.Lerp clamps its factor to 1, so at 60 fps (deltaTime about 0.017, times 100
            // gives 1.7) y snaps to 0 in a single frame.
            position.y = Mathf.Lerp(transform.localPosition.y, 0, Time.deltaTime * 100);
            myTransform.localPosition = position;
            if (Input.GetButtonDown("DropGun")) RemoveWeapon(currentWeapon);
            aiming = Input.GetButton("Sights");
        }
        else
        {
            if (selecting)
            {
                var position = myTransform.localPosition;
                // The same snap, but down to -1, which keeps the holder lowered for as long as
                // Select runs.
                position.y = Mathf.Lerp(transform.localPosition.y, -1, Time.deltaTime * 100);
                myTransform.localPosition = position;
            }
        }
        // Runs every frame, including during a switch.
        WallCheck();
    }

	public virtual void WallCheck()
	{
		RaycastHit hit;
		fwd = myTransform.root.TransformDirection(Vector3.forward);
		// Casts 3 units from the main camera along the root's forward direction.
		if (Physics.Raycast(Camera.main.transform.position, fwd, out hit, 3))
		{
			if (hit.collider.transform.CompareTag("Level") && !selecting)
			{
				var position = myTransform.localPosition;
				// At 60 fps the factor is about 0.17, so the holder eases toward -moveIn over
				// several frames instead of jumping.
				position.z = Mathf.Lerp(myTransform.localPosition.z, -moveIn, Time.deltaTime * 10);
				myTransform.localPosition = position;
			}
		}
		else
		{
			// Nothing is within range, so ease back to z 0; a hit on anything not tagged Level
			// leaves z where it is.
			var position = myTransform.localPosition;
			position.z = Mathf.Lerp(myTransform.localPosition.z, 0, Time.deltaTime * 10);
			myTransform.localPosition = position;
		}
	}

	public virtual void RemoveWeapon(int pos)
	{
		removing = true;
		// Weapons in permanent slots and empty slots are not dropped.
		if (!SlotConflict(pos) && Weapons[pos] != null)
		{
			// Spawns the GunDropper's pickup model just below the holder and one unit off it along
			// the world z axis.
			var gundrop = (Instantiate(((GunDropper)Weapons[pos].GetComponent(typeof(GunDropper))).GunModel, 
				myTransform.position + new Vector3(0, -0.05f, 1), myTransform.rotation)) as GameObject;
			// Copies the shooter's clipcount and roundz into the pickup's count and rounds, so the
			// ammo carries over to the dropped weapon.
			if (Weapons[pos].GetComponent(typeof(RayGunShoot)) != null) 
			{
				((RayWeaponsPickUp)gundrop.GetComponent(typeof(RayWeaponsPickUp))).count = ((RayGunShoot)Weapons[pos].GetComponent(typeof(RayGunShoot))).clipcount;
				((RayWeaponsPickUp)gundrop.GetComponent(typeof(RayWeaponsPickUp))).rounds = ((RayGunShoot)Weapons[pos].GetComponent(typeof(RayGunShoot))).roundz;
			}
			Destroy(Weapons[pos]);
			// Clears the HUD readout until FindType runs again.
			selectionType = -1;
		}
		removing = false;
	}

	public virtual bool SlotConflict(int pos)
	{
	    // Returns true when pos appears anywhere in permaSlots.
	    for (var i = 0; i < permaSlots.Length; i++)
	    {
		    if (permaSlots[i] == pos)
		    {
			    return true;
		    }
	    }
		return false;
	}

    /// <summary>
    /// Puts gun into slot pos with the given ammo and makes it current. An occupied non-permanent
    /// slot is dropped as a pickup first; a permanent slot's weapon is destroyed without one.
    /// </summary>
    public virtual IEnumerator InsertWeapon(int pos, GameObject gun, int count, int rounds)
    {
        Debug.Log(Weapons[pos]);
        if (Weapons[pos] != null) RemoveWeapon(pos);
        if (Weapons[pos] != null && SlotConflict(pos)) Destroy(Weapons[pos]);
        // Setting adding keeps Update from reading input until the 0.1 s wait below ends.
        adding = true;

        Weapons[pos] = (GameObject)Instantiate(gun, myTransform.localPosition - new Vector3(0,0,1), myTransform.localRotation);
        Weapons[pos].transform.parent = transform;
        // Parented to the holder and zeroed, so the weapon sits at the holder's origin whatever
        // its spawn position was.
        Weapons[pos].transform.localPosition = Vector3.zero;
        if (Weapons[pos].GetComponent(typeof(RayGunShoot)) != null) 
        {
            ((RayGunShoot)Weapons[pos].GetComponent(typeof(RayGunShoot))).clipcount = count;
            ((RayGunShoot)Weapons[pos].GetComponent(typeof(RayGunShoot))).roundz = rounds;
        }

        // currentWeapon is set before Select so that FindType inspects the new weapon.
        currentWeapon = pos;
        StartCoroutine(Select(pos));
        // Puts the holder and every child, including the new weapon, on layer 8.
        var children = GetComponentsInChildren(typeof(Transform));
        for (int i = 0; i < children.Length; i++)
        {
            ((Transform)children[i]).gameObject.layer = 8;
        }
        yield return new WaitForSeconds(0.1f);
        adding = false;
    }

    public virtual void CheckSelected(int index)
    {
        // Called from Update on each frame it takes input: every non-current slot whose gunActive
        // property reads true is told to deselect, leaving only index active.
        for (var i = 0; i < numWeapons; i++)
        {
            if (i == index)
            {
                continue;
            }
            if (Weapons[i] != null && UnityScript.Lang.UnityRuntimeServices.GetProperty(Weapons[i], "gunActive") is true) Weapons[i].SendMessage("deselectWeapon");
        }
    }

    public virtual IEnumerator Select(int index)
    {
        // Aiming on the controller and input in Update stay blocked for the 0.5 s wait below,
        // while the holder is lowered.
        controller.canAim = false;
        selecting = true;
        for (var i = 0; i < numWeapons; i++)
        {
            // Activate receives 0 for the chosen slot and 1 for every other slot.
            if (Weapons[i] != null) Weapons[i].SendMessage("Activate", i == index ? 0 : 1);
            if (i == index)
            {
                if (Weapons[i] != null)
                {
                    FindType();
                    Weapons[i].SendMessage("selectWeapon");
                }
            }
            else
            {
                if (Weapons[i] != null) Weapons[i].SendMessage("deselectWeapon");
            }
        }
        audio.PlayOneShot(sSounds);
        // Resets the field of view to 60 on every switch.
        Camera.main.fieldOfView = 60;
        yield return new WaitForSeconds(0.5f);
        controller.canAim = true;
        selecting = false;
    }
    
    /// <summary>
    /// Deselects every slot but leaves currentWeapon unchanged, which activateLast relies on.
    /// </summary>
    public virtual void deactivateWeapons()
    {
        for (var i = 0; i < numWeapons; i++)
        {
            if (Weapons[i] != null) Weapons[i].SendMessage("deselectWeapon");
        }
    }
    
    /// <summary>
    /// Reselects currentWeapon at once, without the lowering, sound or input block that Select
    /// applies.
    /// </summary>
    public virtual void activateLast()
    {
        FindType();
        Weapons[currentWeapon].SendMessage("selectWeapon");
    }

    public virtual void pauseWeapon()
    {
        paused = true;
        // An empty or destroyed slot converts to false, so no message is sent; DontRequireReceiver
        // avoids an error when the weapon has no Paused handler.
        if (Weapons[currentWeapon]) Weapons[currentWeapon].SendMessage("Paused", SendMessageOptions.DontRequireReceiver);
    }

    public virtual void unpauseWeapon()
    {
        paused = false;
        if (Weapons[currentWeapon]) Weapons[currentWeapon].SendMessage("UnPause", SendMessageOptions.DontRequireReceiver);
    }
    
    /// <summary>
    /// Checks for shoot, melee, special and launcher components in that order and stops at the
    /// first one found; a weapon with none of them leaves selectionType and the cached components
    /// unchanged.
    /// </summary>
    public virtual void FindType()
    {
        if (Weapons[currentWeapon].GetComponent("RayGunShoot"))
        {
            selectionType = 0;
            wep = (RayGunShoot)Weapons[currentWeapon].GetComponent(typeof(RayGunShoot));
        }
        else if (Weapons[currentWeapon].GetComponent("RayGunMelee"))
        {
            selectionType = 1;
            melee = (RayGunMelee)Weapons[currentWeapon].GetComponent(typeof(RayGunMelee));
        }
        else if (Weapons[currentWeapon].GetComponent("RaySpecialGun"))
        {
            selectionType = 2;
            special = (RaySpecialGun)Weapons[currentWeapon].GetComponent(typeof(RaySpecialGun));
        }
        else if (Weapons[currentWeapon].GetComponent("RayExplosiveLauncher"))
        {
            selectionType = 3;
            launcher = (RayExplosiveLauncher)Weapons[currentWeapon].GetComponent(typeof(RayExplosiveLauncher));
        }
    }

    public virtual void OnGUI()
    {
        GUI.skin = ViralGuiSkin.globalSkin;
        {
            if (selectionType == 0)
            {
                GUI.Box(new Rect(Screen.width - 190, Screen.height - 66, 100, 20), new GUIContent("Ammo: " + wep.clipcount + "~" + wep.roundz));
                GUI.Box(new Rect(50, Screen.height - 30, 100, 20), new GUIContent("Arm:  " + wep.Name));
                GUI.Box(new Rect(Screen.width - 190, Screen.height - 45, 100, 20), new GUIContent("Mode:  " + wep.modeIn));
            }
            else if (selectionType == 1)
            {
                GUI.Box(new Rect(Screen.width - 190, Screen.height - 66, 100, 20), new GUIContent("Ammo: " + "0" + "~" + "0"));
                GUI.Box(new Rect(50, Screen.height - 30, 100, 20), new GUIContent("Arm:  " + Weapons[currentWeapon].name));
                GUI.Box(new Rect(Screen.width - 190, Screen.height - 45, 100, 20), new GUIContent("Mode:  " + "Melee"));
            }
            else if (selectionType == 2)
            {
                GUI.Box(new Rect(50, Screen.height - 30, 100, 20), new GUIContent("Power: " + Mathf.CeilToInt(special.Power)));
                // Below 100 the force is drawn as a bar 10 plus nowForce pixels wide, so 40 gives
                // 50; from 100 on it becomes a fixed box showing the rounded value.
                if (special.Gravity.nowForce < 100) GUI.Box(new Rect(Screen.width - 190, Screen.height - 60, 10 + special.Gravity.nowForce, 20), new GUIContent(string.Empty));
                if (special.Gravity.nowForce >= 100) GUI.Box(new Rect(Screen.width - 190, Screen.height - 60, 100, 20), new GUIContent("Force: " + Mathf.CeilToInt(special.Gravity.nowForce)));
            }
            else if (selectionType == 3)
            {
                GUI.Box(new Rect(Screen.width - 190, Screen.height - 66, 100, 20), new GUIContent("Ammo: " + "0" + "~" + "0"));
                GUI.Box(new Rect(Screen.width - 190, Screen.height - 45, 100, 20), new GUIContent("Mode:  " + "Explosive"));
            }
        }
    }

    public virtual void Main()
    {}
}
