/*
 * Draws the main menu with immediate-mode GUI: two play buttons, and Options and About toggles
 * that open one shared 400×400 window. The about and chooseQuality flags exclude each other
 * through AboutOn and QualityOn. Once a play button sets Solo, the buttons go away and a Loading
 * window runs Progress every GUI pass. Awake also starts the looping menu music and publishes the
 * inspector skin through the static GlobalSkin.
 */
using System;
using UnityEngine;

[Serializable]

public class RayGameMenu : MonoBehaviour
{
	public AudioClip MenuMusic;
	public Color buttonColor = Color.red;
	public Color BackgroundColor = Color.green;
	private bool about = false;
	private bool chooseQuality = false;
	private bool full = false;
	public AudioListener Sound;
	public GUISkin GuiSkin;
	[NonSerialized]
	public static GUISkin GlobalSkin;
	private bool Solo = false;
	public virtual void Awake ()
	{
		AudioListener.volume = 0.2f;
		Time.timeScale = 1f;
		this.transform.position = Camera.main.transform.position;
		this.gameObject.AddComponent(typeof(AudioSource));
		this.audio.volume = 0.1f;
		this.audio.clip = MenuMusic;
		this.audio.Play();
		this.audio.loop = true;
		GlobalSkin = GuiSkin;
	}
	public virtual void Update(){
		// Runs every frame, so the cursor stays free in the menu even if something else locks it.
		Screen.lockCursor = false;
	}
	public virtual void OnGUI ()
	{
		
		GUI.contentColor = buttonColor;
		GUI.backgroundColor = BackgroundColor;
		GUI.skin = GlobalSkin;
		if(!Solo){
			if(GUI.Button(new Rect(85, 200, 80, 20), "PlayPro"))
			{	
				Solo = true;
				Application.LoadLevel("FPXPro");
			}
			if(GUI.Button(new Rect(85, 240, 80, 20), "PlayLite"))
			{	
				Solo = true;
				Application.LoadLevel("FPXLite");
			}
			else if(GUI.Button(new Rect(85, 275, 80, 20), "Options"))
			{
				if(chooseQuality)
				{
					chooseQuality = false;
				}
				else
				{
					QualityOn();
				}
			}
			else if(GUI.Button(new Rect(85, 300, 80, 20), "About"))
			{
				if(about)
				{
					about = false;
				}
				else
				{
					AboutOn();
				}
				
			}
			
			// Both windows use id 0, and About takes priority, so only one of them is ever drawn.
			if(about){
				GUI.Window(0, new Rect(350, 120, 400, 400), AboutFunction, "");
			}
			else{
				if(chooseQuality)
				{
					about = false;
					GUI.Window(0, new Rect(350, 120, 400, 400), OptionsFunction, "");
				}
			}
		}
		else{
			// The lambda drops the window id because Progress takes no arguments.
			GUI.Window(0, new Rect(Screen.width / 2 - 100, 300, 200, 50), id => Progress(), "Loading");
		}
	}
	public virtual void Progress ()
	{
		if (Application.CanStreamedLevelBeLoaded("NSurvive"))
		{
			Application.LoadLevel("NSurvive");
			
		}
		else
		{
			// The bar is sized in pixels from the stream fraction: 0.42 gives floor(42.0) = 42 px
			// wide.
			float percentage = Mathf.Floor(Application.GetStreamProgressForLevel("NSurvive") * 100);
			GUILayout.Box("", GUILayout.Width(percentage));
		}
	}
	public virtual void OptionsFunction (int id)
	{
		GUILayout.BeginVertical();
		GUILayout.BeginHorizontal();
		GUILayout.Space(50);
		// The label shows the current quality level, not its name.
		GUILayout.Label("Quality : " + QualitySettings.currentLevel, GUILayout.Width(120));
		if(GUILayout.Button("Increase")){
			QualitySettings.IncreaseLevel();
		}
		else if(GUILayout.Button("Decrease")){
			QualitySettings.DecreaseLevel();
		}
		GUILayout.EndHorizontal();
		GUILayout.Space(20);
		GUILayout.BeginHorizontal();
		GUILayout.Space(50);
		GUILayout.Label("Sound :" , GUILayout.Width(50));
		// The slider writes straight to the global listener volume on every GUI pass, which
		// overrides the 0.2 set in Awake once the user moves it.
		AudioListener.volume = GUILayout.HorizontalSlider(AudioListener.volume, 0f, 1f, GUILayout.Width(200));
		GUILayout.EndHorizontal();
		GUILayout.Space(20);
		GUILayout.BeginHorizontal();
		GUILayout.Space(50);
		GUILayout.Label("Resolution : " , GUILayout.Width(105));
		// The full flag starts false and only flips through this button, so it can disagree with
		// the real screen mode at startup.
		if(GUILayout.Button("Full: " + full, GUILayout.Width(150))){
			if(full){
				full = false;
			}
			else{
				full = true;
			}
			Screen.fullScreen = full;
			
		}
		GUILayout.EndHorizontal();
		GUILayout.Space(20);
		GUILayout.BeginHorizontal();
		GUILayout.Space(50);
		if(GUILayout.Button("800*600"))
		{	
			// The resolution buttons reuse the current full flag as the fullscreen argument.
			Screen.SetResolution(800, 600, full);
		}
		GUILayout.Space(5);
		if(GUILayout.Button("1024*768"))
		{
			Screen.SetResolution(1024, 768, full);
		}
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		
	}
	
	 
	public virtual void AboutFunction (int id)
	{
		GUILayout.BeginVertical();
		GUILayout.Space(20);
		GUILayout.EndVertical();
		GUILayout.BeginHorizontal();
		GUILayout.Space(5);
		// A fixed list of controls, one per line.
		GUILayout.Label(("MOVE: Wasd \n" + "RUN: Shift \n" + "JUMP: Space \n" + "CROUCH: Ctrl \n" + "LOOK: Mouse1 \n" + "AIM: Mouse2 \n" + "GUNS: Wheel + # \n" + "SWITCH: X \n" + "USE: E \n" + "LIGHT: F \n"));
		GUILayout.EndHorizontal();
	}

	 
	public virtual void AboutOn ()
	{
		about = true;
		chooseQuality = false;
	}

	 
	public virtual void QualityOn ()
	{
		chooseQuality = true;
		about = false;
	}
}
