/*
 * Spawns one wave of enemies around this object when Spawn runs as a coroutine, and registers each
 * one with the ViralGameManager found in Start. Waves below startWave spawn nothing but still wait
 * 0.5 s. working is true from the first spawn until 0.5 s after the last one.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]

public class ViralAiSpawn : MonoBehaviour
{
	public GameObject spawnedObj;
	public float spawnRange = 0.5f;
	public int startWave;
	public int perWave = 2;
	[HideInInspector]
	public int currentWave;
	[HideInInspector]
	public float interval = 0.05f;
	[HideInInspector]
	public bool working = false;
	private ViralGameManager manager;
	public virtual void Start ()
	{
		this.manager = (ViralGameManager)GameObject.FindWithTag("GameManager").GetComponent(typeof(ViralGameManager));
	}
	public virtual IEnumerator Spawn ()
	{
		if (this.currentWave >= this.startWave)
		{
			Debug.Log("Spawning" + Time.time);
			// The count grows with the wave: perWave 2 at wave 3 gives 6 enemies, 0.05 s apart.
			for (int i = 0; i < this.perWave * this.currentWave; i++)
			{
				this.working = true;
				// The offset is on the x/z plane only, within ±spawnRange.
				var randomRange = new Vector3(UnityEngine.Random.Range(-this.spawnRange, this.spawnRange), 0f, UnityEngine.Random.Range(-this.spawnRange, this.spawnRange));
				UnityEngine.Object.Instantiate(this.spawnedObj, transform.position + randomRange, transform.rotation);
				if (this.manager)
				{
					this.manager.AddEnemy();
				}
				yield return new WaitForSeconds(this.interval);
			}
		}
		yield return new WaitForSeconds(0.5f);
		this.working = false;
	}
}
