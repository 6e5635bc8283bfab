/*
 * Runs waves of enemies through the ViralAiSpawn points. Update finds the "Enemy"-tagged objects
 * again each frame. While not spawning and waves remain, Spawn hands each point the wave number
 * and interval, starts its coroutine, and sets doneSpawning half a second later. SpawnTransition
 * then waits for the field to empty and for every spawner to stop working. After that it advances
 * the wave after a pause of nextWaveWait, or after the last wave it marks the manager as won.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ViralSpawnController : MonoBehaviour
{
    public ViralAiSpawn[] spawnPoint;
    public int waves;
    public int startWave;
    public float nextWaveWait;
    public float spawnInterval;
    private int currentWave;
    private bool spawning;
    private bool doneSpawning;
    private bool displayGUI;
    private GameObject[] aiObjects;
    private ViralGameManager manager;
    
    public ViralSpawnController()
    {
        waves = 10;
        nextWaveWait = 2;
        spawnInterval = 2;
    }
    
    public virtual void Start()
    {
        currentWave = startWave;
        // Requires an object tagged GameManager that carries a ViralGameManager.
        manager = (ViralGameManager)GameObject.FindWithTag("GameManager").GetComponent(typeof(ViralGameManager));
    }
    
    public virtual void Update()
    {
        aiObjects = GameObject.FindGameObjectsWithTag("Enemy");
        // The spawning flag stops Spawn from restarting each frame; only SpawnTransition clears
        // it.
        if (!PlayerHP.dead && !spawning && currentWave <= waves)
        {
            this.StartCoroutine(Spawn());
        }
        if (doneSpawning)
        {
            // This starts a transition on every frame while doneSpawning is set; only one that
            // finds the field empty and the spawners idle acts.
            this.StartCoroutine(SpawnTransition());
        }
    }
    
    public virtual IEnumerator Spawn()
    {
            spawning = true;
            for (int i = 0; i<spawnPoint.Length; i++)
            {
                spawnPoint[i].currentWave = currentWave;
                spawnPoint[i].interval = spawnInterval;
                this.StartCoroutine(spawnPoint[i].Spawn());
            }
            yield return new WaitForSeconds(0.5F);
            doneSpawning = true;
    }
    
    public virtual IEnumerator SpawnTransition()
    {
            if (aiObjects.Length == 0)
            {
                bool check = CheckSpawners();
                Debug.Log("Spawning");
                if (check)
                {
                    // doneSpawning is cleared before the wait, so later frames stop starting new
                    // transitions.
                    doneSpawning = false;
                    // With waves = 10, waves below 10 advance; finishing wave 10 sets won.
                    if (currentWave < waves)
                    {
                        currentWave++;
                        displayGUI = true;
                        yield return new WaitForSeconds(nextWaveWait);
                        displayGUI = false;
                        spawning = false;
                    }
                    else
                    {
                        if (currentWave == waves && manager)
                        {
                            manager.won = true;
                        }
                    }
                }
            }
    }
    
    public virtual bool CheckSpawners()
    {
        // Any spawner still working blocks the transition.
        for(int x=0; x<spawnPoint.Length; x++)
        {
            if (spawnPoint[x].working)
            {
                return false;
            }
        }
        return true;
    }
    
    public virtual void OnGUI()
    {
        GUI.skin = ViralGuiSkin.globalSkin;
        // aiObjects is filled by Update, so this count lags by up to one frame.
        GUI.Box(new Rect(Screen.width - 250, 40, 50, 20), "Ai : " + aiObjects.Length);
        GUI.Box(new Rect(Screen.width - 190, 40, 80, 20), "Wave : " + currentWave);
        if (displayGUI)
        {
            GUI.Box(new Rect(Screen.width/2-50, Screen.height/2-50, 100, 25), "Wave : " + currentWave);
        }
    }
    
    public virtual void Main()
    {
    }
}
