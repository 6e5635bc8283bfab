/*
 * Enumerates things that can be entered: Vehicle is 0 and Mounted is 1.
 */
using System;

[Serializable]
public enum enter
{
	Vehicle,
	Mounted
}
