/*
 * Enumerates pickup box kinds: health is 0 and ammo is 1.
 */
using System;

[Serializable]
public enum boxType
{
	health,
	ammo
}
