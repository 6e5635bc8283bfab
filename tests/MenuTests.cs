/*
 * Drives the title, main menu and pause menu through Host input strings. hover: and click: name
 * the item under the mouse, mouse0 holds the button and escape toggles the pause. Assertions read
 * item colours, Host.Quit, the loaded level index, Host.Shown and static settings such as
 * Time.timeScale and QualitySettings. Paused packs the three pause signals into one Vector3 so a
 * single comparison checks them.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	static Color ItemColor(string name) => GameObject.Find(name).renderer.material.color;

	[Fact]
	public void TitleItemTurnsRedUnderTheMouseAndQuitQuitsOnRelease()
	{
		Game.Load("Title");
		Host.Frame("hover:Quit");
		Assert.Equal(Color.red, ItemColor("Quit"));
		Host.Frame("");
		Assert.Equal(Color.white, ItemColor("Quit"));
		// Quit acts on release: the frame with mouse0 held leaves Host.Quit false, and the next
		// frame without it sets it. The loaded level stays 0.
		Host.Frame("hover:Quit mouse0");
		Assert.False(Host.Quit);
		Host.Frame("hover:Quit");
		Assert.True(Host.Quit);
		Assert.Equal(0, Application.loadedLevel);

		Game.Load("Title");
		Game.Run(3);
		// On the title, escape alone also quits.
		Host.Frame("escape");
		Assert.True(Host.Quit);
	}

	[Fact]
	public void MainMenuPlaysMusicAndItsOptionsAndAboutWindowsWork()
	{
		Game.Load("MainMenu");
		// Starting at Good lets Increase show Beautiful and Decrease bring back Good.
		QualitySettings.currentLevel = QualityLevel.Good;
		Host.Frame("");
		var menu = Game.Get<RayGameMenu>("Menu");
		Assert.True(menu.audio.isPlaying);
		Assert.Equal("menu music", menu.audio.clip.name);
		Assert.Equal(Camera.main.transform.position, menu.transform.position);

		Host.Frame("click:Options");
		Assert.Contains("Quality : Good", Host.Shown);
		Host.Frame("click:Increase");
		Host.Frame("");
		Assert.Contains("Quality : Beautiful", Host.Shown);
		Host.Frame("click:Decrease");
		Assert.Equal(QualityLevel.Good, QualitySettings.currentLevel);
		// The fullscreen button's label shows the state it switches away from; clicking
		// Full:_False makes the screen fullscreen.
		Host.Frame("click:Full:_False");
		Assert.True(Screen.fullScreen);
		Host.Frame("click:800*600");
		Assert.Equal(600, Screen.height);
		Host.Frame("click:1024*768");
		Assert.Equal(768, Screen.height);
		Host.Frame("click:Options");
		// A second click on Options closes the options, so Increase is no longer shown.
		Assert.DoesNotContain("Increase", Host.Shown);

		Host.Frame("click:About");
		Assert.Contains(Host.Shown, s => s.StartsWith("MOVE: Wasd"));
		Host.Frame("click:About");
		Assert.DoesNotContain(Host.Shown, s => s.StartsWith("MOVE: Wasd"));

		Host.Frame("click:PlayLite");
		// PlayLite loads level 3.
		Assert.Equal(3, Application.loadedLevel);
	}

	// Only when the chosen level can't be loaded does the menu stay to show its Loading window.
	[Fact]
	public void LoadingWindowLoadsNSurviveOnceItCanBeLoaded()
	{
		Host.Reset();
		Host.AddLevel("Menu", () =>
		{
			Levels.MainCamera(null, Vector3.zero);
			Levels.Add<RayGameMenu>(Levels.Make("Menu"));
		});
		Application.LoadLevel("Menu");
		Host.Frame("click:PlayPro");
		Host.Frame("");
		// Only the Menu level is registered, so PlayPro's level is missing and the menu shows a
		// Loading window with a [0] bar. After NSurvive is registered, the next frame loads it as
		// level 1.
		Assert.Equal(new[] { "Loading", "[0]" }, Host.Shown);
		Host.AddLevel("NSurvive", Levels.Survival);
		Host.Frame("");
		Assert.Equal(1, Application.loadedLevel);
	}

	static Vector3 Paused(string input)
	{
		Host.Frame(input);
		// x is Time.timeScale, y is 1 when the cursor is locked, and z is 1 when the rifle is
		// active: (0,0,0) means paused and (1,1,1) means running.
		return new Vector3(Time.timeScale, Screen.lockCursor ? 1 : 0, Game.Get<RayGunShoot>("Rifle").gunActive ? 1 : 0);
	}

	[Fact]
	public void EscapePausesTheGameAndTheWeaponAndEscapeAgainResumes()
	{
		Game.Load("FPXPro");
		Game.Run(30);
		Assert.Equal(new Vector3(0, 0, 0), Paused("escape"));
		Assert.Contains("Menu", Host.Shown);
		Host.Frame("click:Options");
		Host.Frame("click:False");
		Assert.True(Screen.fullScreen);
		Assert.Contains("Quality : " + QualitySettings.currentLevel, Host.Shown);
		Assert.Equal(new Vector3(1, 1, 1), Paused("escape"));
		Assert.DoesNotContain("Menu", Host.Shown);
	}

	[Fact]
	public void PauseButtonsResetQuitAndGoToTheMenuAndNoPauseWhenDead()
	{
		Game.Load("FPXPro");
		Game.Run(5);
		var manager = GameObject.Find("GameManager");
		Host.Frame("escape");
		Host.Frame("click:Reset");
		Assert.Equal(1, Time.timeScale);
		// Reset restores timeScale 1 and reloads level 2, which gives a new GameManager object.
		Assert.Equal(2, Application.loadedLevel);
		Assert.NotEqual(manager, GameObject.Find("GameManager"));

		Host.Frame("escape");
		Host.Frame("click:Quit");
		Assert.True(Host.Quit);
		// Quit also restores timeScale 1; Menu then loads level 1.
		Assert.Equal(1, Time.timeScale);
		Host.Frame("click:Menu");
		Assert.Equal(1, Application.loadedLevel);

		Game.Load("FPXPro");
		Game.Run(5);
		PlayerHP.dead = true;
		// With PlayerHP.dead set, escape leaves timeScale at 1, so no pause happens.
		Assert.Equal(1, Paused("escape").x);

		Host.Reset();
		// A level holding only a RayGamePause must run two frames without logging an error.
		Host.AddLevel("NoHolder", () => Levels.Add<RayGamePause>(Levels.Make("Pause")));
		Application.LoadLevel("NoHolder");
		Game.Run(2);
		Assert.DoesNotContain(Host.Log, line => line.StartsWith("Error"));
	}
}
