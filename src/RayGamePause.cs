/*
 * Handles in-game pausing: Escape toggles SetPause, which sets the global time scale and tells the
 * weapon holder to pause or unpause. Update looks for the "Weapon Holder" tagged object until one
 * exists, and it ignores Escape and leaves the cursor alone until then. While paused, OnGUI draws
 * Menu, Options, Reset and Quit buttons and an optional options window.
 */
using System;
using UnityEngine;

[Serializable]

public class RayGamePause : MonoBehaviour
{
	public bool paused = false;
	private bool onOptions = false;
	private Rect optionsWindow;
	private bool full = false;
	/// <summary>
	/// Found by tag, which may take several frames; while it is null, Update does nothing else.
	/// </summary>
	private GameObject weaponHolder;
	
	// Use this for initialization
	public virtual void Awake ()
	{
		if (this.weaponHolder == null)
		{
			this.weaponHolder = GameObject.FindWithTag("Weapon Holder");
		}
		this.SetPause(false);
		Screen.lockCursor = true;
		this.optionsWindow = new Rect(Screen.width / 2 - 200, Screen.height / 2 - 100, 250, 300);
	}

	public virtual void SetPause (bool pause)
	{
		if (pause)
		{
			// SendMessage with DontRequireReceiver, so a holder without pauseWeapon or
			// unpauseWeapon is not an error.
			if (this.weaponHolder) this.weaponHolder.SendMessage("pauseWeapon", SendMessageOptions.DontRequireReceiver);
			// A time scale of 0 freezes physics and any WaitForSeconds coroutines.
			Time.timeScale = 0f;
			this.paused = true;
		}
		else
		{
			if (this.weaponHolder) this.weaponHolder.SendMessage("unpauseWeapon", SendMessageOptions.DontRequireReceiver);
			Time.timeScale = 1f;
			this.paused = false;
		}
	}

	public virtual void Update ()
	{
		if (this.weaponHolder == null)
		{
			this.weaponHolder = GameObject.FindWithTag("Weapon Holder");
		}
		else
		{
			// A dead player cannot pause or unpause.
			if (Input.GetKeyDown("escape") && !PlayerHP.dead)
			{
				if (this.paused)
				{
					this.SetPause(false);
				}
				else
				{
					this.SetPause(true);
				}
			}
			if (this.paused)
			{
				Screen.lockCursor = false;
			}
			else
			{
				Screen.lockCursor = true;
			}
		}
	}

	public virtual void OnGUI ()
	{
		GUI.skin = ViralGuiSkin.globalSkin;
		if (this.paused)
		{
		
			if(GUI.Button(new Rect(50, Screen.height - 360, 60, 20), new GUIContent("Menu")))
			{
				Application.LoadLevel("MainMenu");
			}
			if(GUI.Button(new Rect(50, Screen.height - 340, 60, 20), "Options"))
			{
				if (this.onOptions == true)
				{
					this.onOptions = false;
				}
				else
				{
					this.onOptions = true;
				}
			}
			if(GUI.Button(new Rect(50, Screen.height - 320, 60, 20), new GUIContent("Reset")))
			{
				// The time scale is global and carries over level loads, so it goes back to 1
				// before the reload; otherwise the restarted level would stay frozen.
				Time.timeScale = 1f;
				Application.LoadLevel(Application.loadedLevel);
			}
			if(GUI.Button(new Rect(50, Screen.height - 300, 60, 20), new GUIContent("Quit")))
			{
				Time.timeScale = 1f;
				Application.Quit();
			}
			if(this.onOptions)
			{
				// Storing the returned rect keeps the window position from one frame to the next;
				// id 4 keeps it apart from other windows.
				this.optionsWindow = GUI.Window(4, this.optionsWindow, Options, "Options");
			}
		}
	}

	public virtual void Options (int id)
	{
		GUILayout.BeginVertical();
		GUILayout.Space(10);
		GUILayout.EndVertical();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Quality : " + QualitySettings.currentLevel);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		if(GUILayout.Button("Increase")){
			QualitySettings.IncreaseLevel();
		}
		else if(GUILayout.Button("Decrease")){
			QualitySettings.DecreaseLevel();
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginVertical();
		GUILayout.Space(10);
		GUILayout.EndVertical();
		// Only a label; unlike the main menu, this window has no volume slider.
		GUILayout.Label("Sound");
		GUILayout.BeginVertical();
		GUILayout.Space(10);
		GUILayout.EndVertical();
		GUILayout.BeginVertical();
		GUILayout.Label("FullScreen", GUILayout.Width(105));
		if(GUILayout.Button("" + this.full)){
			if(this.full){
				this.full = false;
			}
			else{
				this.full = true;
			}
			Screen.fullScreen = this.full;
		}
		GUILayout.EndVertical();
		
	}
}
