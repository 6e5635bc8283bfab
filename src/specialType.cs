/*
 * Enumerates special weapon kinds: Gravity is 0 and Laser is 1.
 */
using System;

[Serializable]
public enum specialType
{
	Gravity,
	Laser
}
