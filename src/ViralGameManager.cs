/*
 * Tracks how a round ends, shows the cash and the elapsed time, and returns to the main menu.
 * Update latches died from PlayerHP.dead, and once won or died is set, it starts LoadMainMenu a
 * single time. That coroutine frees the cursor, destroys the pause object after a second, and
 * loads MainMenu after deathWait seconds. points is static, so other scripts share it; Awake
 * resets it from startingPoints.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ViralGameManager : MonoBehaviour
{
    /// <summary>
    /// Static and shared by every script, reset each time a manager's Awake runs.
    /// </summary>
    public static int points;
    public int startingPoints;
    public int deathWait;
    public bool died;
    public bool won;
    private int totalEnemies;
    public RayGamePause pauseScript;
    private float startTime;
    private bool leaving;
    
    public ViralGameManager()
    {
        startingPoints = 1000;
        deathWait = 5;
    }

    public virtual void Awake()
    {
        startTime = Time.time;
        points = startingPoints;
    }
    
    public virtual void Update()
    {
        if (PlayerHP.dead && !died)
        {
            died = true;
        }
        if ((won || died) && !leaving)
        {
            // leaving makes sure the coroutine starts once rather than on every frame after the
            // round ends.
            leaving = true;
            this.StartCoroutine(LoadMainMenu());
        }
    }
    
    public virtual IEnumerator LoadMainMenu()
    {
        if (pauseScript)
        {
            UnityEngine.Object.Destroy(pauseScript.gameObject, 1);
        }
        Screen.lockCursor = false;
        Screen.showCursor = true;
        yield return new WaitForSeconds(deathWait);
        Application.LoadLevel("MainMenu");
    }
    
    public virtual void AddEnemy()
    {
        totalEnemies++;
    }
    
    public virtual void OnGUI()
    {
        GUI.skin = ViralGuiSkin.globalSkin;
        GUI.Box(new Rect(Screen.width - 250, 10, 140, 20), "Cash: " + points);
        if (died)
        {
            // If both flags are set, the death window takes precedence over the win window.
            GUI.Window(0, new Rect(Screen.width / 2 - 100, Screen.height / 2 - 100, 250, 250), LostFunction, string.Empty);
        }        else if (won)
        {
            GUI.Window(1, new Rect(Screen.width / 2 - 100, Screen.height / 2 - 100, 250, 250), WinFunction, string.Empty);
        }
        int mins = 0;
        int secs = 0;
        int mSecs = 0;
        // Once the round ends, the timer shows 0:0:0.
        if (!died && !won)
        {
            //Finding Time
            float t = Time.time - startTime;
            // For t = 125.37, mins is 2, secs is 5 and mSecs is 3 (tenths), shown as "2:5:3" with
            // no zero padding.
            mins = (int)(t / 60);
            secs = (int)(t % 60);
            mSecs = (int)(t * 10 % 10);
        }
        GUILayout.Box("Time " + mins + ":" + secs + ":" + mSecs);
    }
    
    public virtual void LostFunction(int id)
    {
        GUILayout.BeginVertical();
        GUILayout.Space(10);
        GUILayout.Label("YOU DIED");
        GUILayout.Space(10);
        GUILayout.Label("Cash : $" + points);
        GUILayout.Space(10);
        GUILayout.Label("Enemies : " + totalEnemies);
        GUILayout.EndVertical();
    }
    
    public virtual void WinFunction(int id)
    {
        GUILayout.BeginVertical();
        GUILayout.Space(10);
        GUILayout.Label("YOU WON");
        GUILayout.Space(10);
        GUILayout.Label("Cash : $" + points);
        GUILayout.Space(10);
        GUILayout.Label("Enemies : " + totalEnemies);
        GUILayout.EndVertical();
    }
    
    public virtual void Main()
    {
    }
}
