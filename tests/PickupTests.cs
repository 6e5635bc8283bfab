/*
 * Tests pickup boxes and a points shop in the survival level. Box places an ammo or health box
 * with the player at 10 life and a one-second cool time. Touch carries the box onto the player for
 * a frame and back, and Shop walks the player into a turret shop. Assertions read the rifle's
 * spare rounds, the health bar in Host.Shown, the sounds played and ViralGameManager.points.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PickupTests
{
	static GameObject Player() => GameObject.Find("Player");

	// The survival level with the player hurt to 10 points and a box of the given kind in front.
	static PickupBox Box(boxType type, bool sustained)
	{
		Game.Load("FPXPro");
		Game.Run(1);
		// Ninety damage leaves the player 10 life, so a health pickup has room to show.
		Player().SendMessage("ApplyDamage", 90);
		var box = Levels.Box("Box", type, new Vector3(0, 2, 3));
		box.gun = Game.Get<RayGunShoot>("Rifle");
		box.sustained = sustained;
		box.coolTime = 1;
		return box;
	}

	// The box comes over the player for a frame, then goes back.
	static void Touch(PickupBox box)
	{
		box.transform.position = Player().transform.position;
		Game.Run(1);
		box.transform.position = new Vector3(0, 2, 3);
		Game.Run(1);
	}

	[Fact]
	public void WalkingIntoTheAmmoBoxAndTheHealthBoxTakesThem()
	{
		Game.Load("FPXPro");
		Game.Run(1);
		Player().SendMessage("ApplyDamage", 50);
		// Walking right collects the ammo box, which raises spare rounds to 120. Walking back
		// collects the health box, which lifts health from 50 to 80 and plays the health clip.
		Game.Run(45, "Horizontal=1");
		Assert.Equal(120, Game.Get<RayGunShoot>("Rifle").roundz);
		Game.Run(40);
		Assert.Null(GameObject.Find("AmmoBox"));
		Game.Run(90, "Horizontal=-1");
		Assert.Null(GameObject.Find("HealthBox"));
		Assert.Contains("[80]", Host.Shown);
		Assert.Equal("health", Player().audio.clip.name);
	}

	[Fact]
	public void ASustainedBoxWorksAgainOnlyAfterCoolTime()
	{
		var ammo = Box(boxType.ammo, true);
		Touch(ammo);
		Assert.True(ammo.audio.isPlaying);
		// A second touch inside the cool time adds nothing: still 120. After 50 frames, one
		// second, a third touch adds more.
		Touch(ammo);
		Assert.Equal(120, ammo.gun.roundz);
		Game.Run(50);
		Touch(ammo);
		Assert.True(ammo.gun.roundz > 120);

		var health = Box(boxType.health, true);
		Touch(health);
		Touch(health);
		// Two touches in quick succession raise health from 10 to 40 only once. The sustained box
		// stays in the level after use.
		Assert.Contains("[40]", Host.Shown);
		Game.Run(50);
		Touch(health);
		Assert.True(int.Parse(Host.Shown.First(s => s.StartsWith("[")).Trim('[', ']')) > 40);
		Assert.NotNull(GameObject.Find("Box"));
	}

	[Fact]
	public void ABoxTurnsEasesBackToItsHeightAndGoesAfterCoolTime()
	{
		var box = Box(boxType.ammo, false);
		// With Randomize on and RandomMax 12, the box's count after its first frame is 10 or 11.
		box.Randomize = true;
		box.RandomMax = 12;
		var rock = Levels.Make("Rock", null, new Vector3(0, 4, 3));
		Levels.Add<BoxCollider>(rock);
		Levels.Add<Rigidbody>(rock).isKinematic = true;
		Game.Run(1);
		Assert.InRange(box.count, 10, 11);
		// Placed into the rock at y 4, the box is between 2.5 and 3.5 ten frames later, on its way
		// back down to 2. By then it has turned 33 degrees about y.
		box.transform.position = rock.transform.position;
		Game.Run(10);
		Assert.InRange(box.transform.position.y, 2.5f, 3.5f);
		Assert.Equal(33, box.transform.rotation.eulerAngles.y, 1);
		Game.Run(40);
		// The box is not sustained, so it is removed after being picked up once the cool time has
		// passed.
		Assert.Null(GameObject.Find("Box"));
	}

	// The survival level with a shop of turrets at 400 points in front of the player, who walks
	// into it; it sits above the knife, whose touch would turn its contact off.
	static RayPowerUp Shop()
	{
		Game.Load("FPXPro");
		var shop = Levels.Add<RayPowerUp>(Levels.Make("Shop", null, new Vector3(0, 3.5f, 3)));
		Levels.Add<BoxCollider>(shop.gameObject).isTrigger = true;
		shop.Objects = Levels.Prefab("Turret");
		shop.sound = Levels.Clip("buy");
		shop.amount = 400;
		shop.Max = 3;
		shop.coolTime = 1;
		Game.Run(25, "Vertical=1");
		return shop;
	}

	[Fact]
	public void ActionInTheShopBuysForPoints()
	{
		var shop = Shop();
		Assert.Contains("Buy: Turret", Host.Shown);
		Assert.NotEqual(0, shop.transform.rotation.eulerAngles.y);
		Host.Frame("Action");
		// A purchase takes the 400 amount from the 1000 points, leaving 600, and the turret spawns
		// 5 units from the shop.
		Assert.Equal(600, ViralGameManager.points);
		Assert.True(shop.audio.isPlaying);
		Assert.Equal(5, Vector3.Distance(GameObject.Find("Turret(Clone)").transform.position, shop.transform.position), 3);
	}

	[Fact]
	public void TheShopWaitsCoolTimeNeedsPointsAndClosesAfterMaxPurchases()
	{
		Shop();
		// The second Action, two frames after the first and inside the cool time, buys nothing.
		foreach (var input in new[] { "Action", "", "Action" })
			Host.Frame(input);
		Assert.Equal(600, ViralGameManager.points);
		Game.Run(50);
		Host.Frame("Action");
		Game.Run(50);
		Host.Frame("Action");
		// After 50 frames a second turret costs 400, dropping points from 600 to 200; the next
		// Action then lacks the points, so only two turrets exist.
		Assert.Equal(200, ViralGameManager.points);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Untagged").Count(o => o.name == "Turret(Clone)"));
		// Topped up to 1000, the third purchase reaches Max 3, and the shop is gone a frame later.
		ViralGameManager.points = 1000;
		Game.Run(1);
		Host.Frame("Action");
		Game.Run(1);
		Assert.Null(GameObject.Find("Shop"));
	}
}
