/*
 * Starts at the Title: Play, pressed and released under the mouse, reaches the menu at level 1.
 * PlayPro then loads level 2, which shows the survival HUD and logs no errors.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TitlePlayReachesTheMenuAndPlayProTheSurvivalHud()
	{
		Game.Load("Title");
		Host.Frame("hover:Play");
		Host.Frame("hover:Play mouse0");
		Host.Frame("hover:Play");
		Host.Frame("");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Contains("PlayPro", Host.Shown);

		Host.Frame("click:PlayPro");
		Host.Frame("");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Contains("Cash: 1000", Host.Shown);
		Assert.Contains("Wave : 1", Host.Shown);
		Assert.Contains("Ammo: 30~90", Host.Shown);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error"));
	}
}
