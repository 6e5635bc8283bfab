/*
 * Serializable gun settings and runtime state for an AI shooter; the defaults give a 30-round
 * clip, 0.1 s between shots, 1.5 s reloads and 50-unit range.
 */
using System;
using UnityEngine;

[Serializable]
public class Shooting
{
	public Transform shootPos;

	public Rigidbody tracer;

	public Renderer Muzzle;

	public int clip;

	public int clipCount;

	public float fireRate;

	public float reloadTime;

	public bool onShot;

	public AudioClip shotSound;

	public float shotRange;

	public float accuracy;

	public bool gunAvailable;

	public Shooting()
	{
		clip = 30;
		clipCount = 30;
		fireRate = 0.1f;
		reloadTime = 1.5f;
		shotRange = 50f;
		accuracy = 0.005f;
		gunAvailable = true;
	}
}
