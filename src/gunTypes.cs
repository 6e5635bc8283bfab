/*
 * Enumerates fire modes: single, auto and burst, numbered 0 to 2.
 */
using System;

[Serializable]
public enum gunTypes
{
	single,
	auto,
	burst
}
