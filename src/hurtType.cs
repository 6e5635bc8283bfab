/*
 * Enumerates kinds of hit surface: Flesh is 0 and Item is 1.
 */
using System;

[Serializable]
public enum hurtType
{
	Flesh,
	Item
}
