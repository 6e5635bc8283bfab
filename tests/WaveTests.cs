/*
 * Tests the survival game manager's HUD and end screens, its GUI skin, and the wave spawner.
 * KillingEnemies sends 1000 damage to every Enemy-tagged object each frame, so enemies die as soon
 * as they spawn. Holder is a registered GUI holder whose DoGUI shows which skin is active.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WaveTests
{
	// Frames in which every enemy spawned so far is shot dead at once.
	static void KillingEnemies(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			foreach (var enemy in GameObject.FindGameObjectsWithTag("Enemy")) enemy.SendMessage("ApplyDamage", 1000);
			Host.Frame("");
		}
	}

	class Holder : MonoBehaviour
	{
		public void DoGUI() => GUI.Box(new Rect(0, 0, 50, 20), "held " + GUI.skin.name);
	}

	[Fact]
	public void HudShowsCashAndTimeAndDeathShowsYouDiedThenTheMainMenu()
	{
		Game.Load("FPXPro");
		var game = Game.Get<ViralGameManager>("GameManager");
		var pause = GameObject.Find("Pause");
		Game.Run(51);
		Assert.Contains("Cash: 1000", Host.Shown);
		Assert.Contains("Time 0:1:0", Host.Shown);
		GameObject.Find("Player").SendMessage("ApplyDamage", 1000);
		Game.Run(2);
		Assert.Equal(new[] { "Cash: 1000", "YOU DIED", "Cash : $1000", "Enemies : 2", "Time 0:0:0" }, Host.Shown.Take(5));
		// At 50 frames a second, level 2 is still loaded 5 frames before deathWait runs out, and
		// the menu at level 1 is loaded once it has.
		Game.Run(game.deathWait * 50 - 5);
		// The Pause object is destroyed on death; Unity's == null reports a destroyed object as
		// null.
		Assert.True(pause == null);
		Assert.Equal(2, Application.loadedLevel);
		Game.Run(5);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void GuiSkinIsMadeGlobalAndDrawsEachHolder()
	{
		Game.Load("FPXPro");
		var holder = Levels.Add<Holder>(Levels.Make("Holder"));
		ViralGuiSkin.GUIHolders.Add(holder);
		// GUIHolders is static, so the holder is removed even if an assertion fails; otherwise it
		// would stay registered for later tests.
		try
		{
			Host.Frame("");
			Assert.Equal("Game Skin", ViralGuiSkin.globalSkin.name);
			Assert.Contains("held Game Skin", Host.Shown);
		}
		finally { ViralGuiSkin.GUIHolders.Remove(holder); }
	}

	[Fact]
	public void WavesRiseAsEnemiesAreKilledUntilTheLastIsWon()
	{
		Game.Load("FPXPro");
		Game.Get<ViralSpawnController>("Spawner").waves = 2;
		Game.Run(2);
		var enemies = GameObject.FindGameObjectsWithTag("Enemy");
		Assert.Equal(2, enemies.Length);
		// Both first-wave enemies spawn about 40 units out on x, one on each side or both on one.
		Assert.All(enemies, e => Assert.InRange(Mathf.Abs(e.transform.position.x) - 40, -0.5f, 0.5f));
		Assert.Contains("Ai : 2", Host.Shown);
		Assert.Contains("Wave : 1", Host.Shown);

		// A point is still spawning until interval + 0.5 s after its last enemy: 2.52 s.
		KillingEnemies(119);
		Assert.DoesNotContain("Wave : 2", Host.Shown);
		KillingEnemies(10);
		// Ten frames later "Wave : 2" is shown twice, and 96 frames after that only once.
		Assert.Equal(2, Host.Shown.Count(s => s == "Wave : 2"));
		KillingEnemies(96);
		Assert.Equal(1, Host.Shown.Count(s => s == "Wave : 2"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
		Host.Frame("");
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Enemy").Length);
		Game.Run(245);
		Assert.Contains("Ai : 4", Host.Shown);
		Assert.DoesNotContain("YOU WON", Host.Shown);
		KillingEnemies(5);
		// With the last wave won after 6 kills, cash has risen from 1000 to 1600, 100 for each
		// enemy.
		Assert.Equal(new[] { "Cash: 1600", "YOU WON", "Cash : $1600", "Enemies : 6" }, Host.Shown.Take(4));
	}

	[Fact]
	public void NoWaveStartsWhileThePlayerIsDead()
	{
		Game.Load("FPXPro");
		KillingEnemies(100);
		GameObject.Find("Player").SendMessage("ApplyDamage", 1000);
		Game.Run(200);
		// Waves stop while the player is dead: the HUD reads wave 2 with no live AI.
		Assert.Contains("Ai : 0", Host.Shown);
		Assert.Contains("Wave : 2", Host.Shown);
	}
}
