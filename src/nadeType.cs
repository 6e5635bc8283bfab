/*
 * Enumerates five grenade and mine kinds, numbered 0 to 4 in order.
 */
using System;

[Serializable]
public enum nadeType
{
	frag,
	smoke,
	proxMine,
	remoteMine,
	Impact
}
