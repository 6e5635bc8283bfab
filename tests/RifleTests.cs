/*
 * Tests the rifle's single shot and its reload: Target builds a 2×2 box with a RayDamageReciever
 * in Item mode. A Fire1 shot should take one round from the clip of 30 and take the rifle's Damage
 * from the target's 50 life.
 */
using UnityEngine;
using Xunit;

public class RifleTests
{
	static RayGunShoot Rifle() => Game.Get<RayGunShoot>("Rifle");

	static RayDamageReciever Target(Vector3 position)
	{
		var target = Levels.Make("Target", null, position);
		target.transform.localScale = new Vector3(2, 2, 1);
		Levels.Add<BoxCollider>(target);
		var receiver = Levels.Add<RayDamageReciever>(target);
		receiver.Mode = hurtType.Item;
		receiver.HurtFX = Levels.Effect("Blood", 1);
		return receiver;
	}

	[Fact]
	public void Fire1ShootsOneRoundIntoWhatItHits()
	{
		Game.Load("FPXPro");
		var target = Target(new Vector3(0.3f, 2.2f, 10));
		Game.Run(30);
		Host.Frame("Fire1");
		Assert.Equal(29, Rifle().clipcount);
		Assert.Equal(50 - Rifle().Damage, target.Life);
	}

	[Fact]
	public void AnEmptyClipReloadsFromTheSpareRounds()
	{
		Game.Load("FPXPro");
		Game.Run(30);
		Rifle().clipcount = 1;
		Rifle().roundz = 5;
		Host.Frame("Fire1");
		Game.Run(10);
		Assert.True(Rifle().Poser.reloading);
		// Dividing reloadTime by 0.02 s a frame gives the frames a reload takes. After it, the 5
		// spare rounds have all moved into the clip.
		Game.Run((int)(Rifle().reloadTime / 0.02f));
		Assert.Equal(5, Rifle().clipcount);
		Assert.Equal(0, Rifle().roundz);
		Assert.False(Rifle().Poser.reloading);
	}
}
