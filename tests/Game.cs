// Shared by the tests: a fresh host with the game's levels loaded as the program starts them, and
// frames of input.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	// A fresh start: the host and the game's statics as a new run of the program has them.
	public static void Load(string level)
	{
		Host.Reset();
		PlayerHP.dead = false;
		RayWeaponsSelect.aiming = false;
		Levels.Register();
		Application.LoadLevel(level);
	}

	public static void Run(int frames, string input = "")
	{
		for (int i = 0; i < frames; i++) Host.Frame(input);
	}

	public static T Get<T>(string name) where T : Component => (T)GameObject.Find(name).GetComponent(typeof(T));
}
