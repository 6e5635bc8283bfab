/*
 * xUnit tests that load the survival level, drive it with held inputs through Game and Host, and
 * check weapon state, holder position and HUD text. Quiet, Target and Slot build the scene. Each
 * test calls Quiet first and then adds targets or an extra weapon. The gravity gun tests build
 * their gun with GravityGun, which goes through Slot, and then call ScrollToThird to select it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests
{
	static RayGunShoot Rifle() => Game.Get<RayGunShoot>("Rifle");
	static RayGunMelee Knife() => Game.Get<RayGunMelee>("Knife");
	static RayWeaponsSelect Holder() => Game.Get<RayWeaponsSelect>("Weapons");
	/// <summary>
	/// Positions reached by movement are floats, so two vectors count as equal when they are less
	/// than 0.001 apart.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.001f);

	// The survival level with its spawner off, so that no soldier comes to shoot the player.
	internal static void Quiet()
	{
		Game.Load("FPXPro");
		GameObject.Find("Spawner").SetActive(false);
	}

	// A weapon built by a test in the holder's third slot, which has no key.
	internal static T Slot<T>(string name) where T : Component
	{
		var weapon = Levels.Make(name, Holder().transform);
		// Weapons and GunKey each get one entry, so the new weapon and its key share an index.
		// KeyCode.None means no number key selects it and only the wheel reaches it.
		Holder().Weapons = Holder().Weapons.Append(weapon).ToArray();
		Holder().GunKey = Holder().GunKey.Append(KeyCode.None).ToArray();
		// The GunPoser is added here so that GravityGun can fetch it later with GetComponent.
		Levels.Add<GunPoser>(weapon);
		return Levels.Add<T>(weapon);
	}

	// The level started, then the wheel turned from the rifle past the knife to the third slot,
	// each selection let finish.
	internal static void ScrollToThird()
	{
		// Two wheel turns go rifle to knife, then knife to third. The 30 frames before each turn
		// let the previous selection finish.
		for (int turn = 0; turn < 2; turn++)
		{
			Game.Run(30);
			Host.Frame("Mouse_ScrollWheel=0.1");
		}
		Game.Run(30);
	}

	// A box with 500 life that shows Hurt where it is struck; mass > 0 gives it a floating
	// rigidbody, mass < 0 a kinematic one.
	internal static RayDamageReciever Target(string tag, Vector3 position, float mass = 0)
	{
		var box = Levels.Make(tag, null, position, tag);
		Levels.Add<BoxCollider>(box);
		// Mass 0 leaves the box with only a collider. Mass -1 gives a kinematic body of mass 1,
		// and 600 gives a free body of mass 600 with gravity off.
		if (mass != 0)
		{
			var body = Levels.Add<Rigidbody>(box);
			body.mass = Math.Abs(mass);
			body.useGravity = false;
			body.isKinematic = mass < 0;
		}
		var receiver = Levels.Add<RayDamageReciever>(box);
		// The tests measure damage against this starting value, for example 500 falling to 398.
		receiver.Life = 500;
		receiver.HurtFX = Levels.Effect("Hurt", 1);
		return receiver;
	}

	[Fact]
	public void NumberKeysAndTheWheelSelectAWeaponShownOnTheHud()
	{
		Quiet();
		Game.Run(30);
		Assert.Contains("Arm:  Rifle", Host.Shown);
		Assert.Contains("Mode:  single", Host.Shown);
		Game.Run(2, "Alpha2");
		// While the switch is running, the holder sits at y -1 and neither weapon is active. After
		// 25 more frames it is back at y 0 with the knife active.
		Assert.Equal(-1, Holder().transform.localPosition.y, 3);
		Assert.False(Rifle().gunActive);
		Game.Run(25);
		Assert.True(Knife().gunActive);
		Assert.Equal(0, Holder().transform.localPosition.y, 3);
		Assert.Contains("Arm:  Knife", Host.Shown);
		Assert.Contains("Mode:  Melee", Host.Shown);
		// A negative wheel value steps back from the knife to the rifle.
		Host.Frame("Mouse_ScrollWheel=-0.1");
		Game.Run(25);
		Assert.True(Rifle().gunActive);
		Assert.False(Knife().gunActive);
	}

	[Fact]
	public void PauseSightsAndANearWallReachTheHolder()
	{
		Quiet();
		// The wall stands 2.5 units ahead of the player, which is close enough that the holder is
		// pulled back to z = -moveIn.
		Levels.Add<BoxCollider>(Levels.Make("Wall", null, new Vector3(0, 2, 2.5f), "Level"));
		Game.Run(30);
		Host.Frame("escape");
		Assert.False(Rifle().gunActive);
		// Sights is pressed while the game is paused. After unpausing, the rifle is active again
		// and aiming still takes effect.
		Host.Frame("Sights");
		Host.Frame("escape");
		Assert.True(Rifle().gunActive);
		Game.Run(20, "Sights");
		Assert.True(RayWeaponsSelect.aiming);
		Assert.Equal(-Holder().moveIn, Holder().transform.localPosition.z, 3);
	}

	[Fact]
	public void ADroppedRifleIsPickedUpWithItsRoundsAndSelectionGoesOn()
	{
		Quiet();
		Game.Run(30);
		Host.Frame("Alpha2");
		Game.Run(25);
		Host.Frame("DropGun");
		// A Unity object converts to false once it is destroyed, so this shows that DropGun leaves
		// the knife in place.
		Assert.True(Knife());
		Host.Frame("Alpha1");
		Game.Run(25);
		// One shot takes the clip from 30 to 29. The pickup then carries 29 in the clip and 90
		// spare rounds.
		Host.Frame("Fire1");
		Host.Frame("DropGun");
		Assert.DoesNotContain(Host.Shown, s => s.StartsWith("Ammo"));
		var pickup = Game.Get<RayWeaponsPickUp>("RiflePickup(Clone)");
		Assert.Equal(new[] { 29, 90 }, new[] { pickup.count, pickup.rounds });
		Assert.Null(GameObject.Find("Rifle"));
		// Walking forward for 10 frames brings the player close enough to the pickup for the E
		// prompt to appear.
		Game.Run(10, "Vertical=1");
		Assert.Contains("E :Rifle", Host.Shown);
		Host.Frame("Action");
		Game.Run(25);
		Assert.Null(GameObject.Find("RiflePickup(Clone)"));
		Assert.Contains("Ammo: 29~90", Host.Shown);
		Assert.True(Game.Get<RayGunShoot>("Rifle(Clone)").gunActive);
		Host.Frame("Alpha2");
		Game.Run(25);
		Assert.True(Knife().gunActive);
		Assert.Contains("Arm:  Knife", Host.Shown);

		// A pickup for the knife's permanent slot takes the knife's place.
		Host.Frame("Alpha1");
		Game.Run(25);
		Host.Frame("DropGun");
		// A pickup with slot 2 replaces the knife rather than filling an empty slot, and the knife
		// object is then gone.
		Game.Get<RayWeaponsPickUp>("RiflePickup(Clone)").slot = 2;
		Game.Run(10, "Vertical=1");
		Host.Frame("Action");
		Game.Run(25);
		Assert.Null(GameObject.Find("Knife"));
		Assert.Contains("Arm:  Rifle", Host.Shown);
	}

	[Fact]
	public void XSwitchesTheRifleToAutoAndBurst()
	{
		Quiet();
		Game.Run(30);
		// In auto, holding Fire1 for 13 frames fires 3 rounds (30 to 27). In burst, a single press
		// fires another 3 (27 to 24).
		Host.Frame("x");
		Game.Run(13, "Fire1");
		Assert.Equal(27, Rifle().clipcount);
		Game.Run(5, "x");
		Host.Frame("Fire1");
		Game.Run(20);
		Assert.Equal(24, Rifle().clipcount);
		Assert.Contains("Mode:  burst", Host.Shown);
	}

	[Fact]
	public void AHitPushesAndBleedsAndAReloadRestsTheBobber()
	{
		Quiet();
		var body = Target("Untagged", new Vector3(0.3f, 2.2f, 5), 1);
		var blood = Levels.Add<ViralTopBlood>(body.gameObject);
		blood.bloodParticle = Levels.Prefab("BloodSpray");
		Levels.Add<ParticleEmitter>(blood.bloodParticle);
		Game.Run(30);
		Host.Frame("Fire1");
		// The target has mass 1, so the expected push along z is the rifle's force times 0.02.
		Assert.Equal(Rifle().force * 0.02f, body.rigidbody.velocity.z, 3);
		Assert.True(((ParticleEmitter)blood.bloodHolder.GetComponent(typeof(ParticleEmitter))).emit);
		Game.Run(10);
		// With one round left, the next shot empties the clip and a reload starts. The bobber is
		// off 29 frames later and on again 8 frames after that.
		Rifle().clipcount = 1;
		Host.Frame("Fire1");
		Game.Run(29);
		var bobber = Game.Get<GunBobber>("RifleModel");
		Assert.False(bobber.enabled);
		Game.Run(8);
		Assert.True(bobber.enabled);
	}

	[Fact]
	public void AKnifeStabHurtsAnEnemyWhereItIsStruckAndSparksOnALevelWall()
	{
		Quiet();
		// The kinematic enemy and the wall sit 1 unit apart at z 1.2, so a single stab reaches
		// both.
		var enemy = Target("Enemy", new Vector3(-0.4f, 2.5f, 1.2f), -1);
		Levels.Add<BoxCollider>(Levels.Make("Wall", null, new Vector3(0.6f, 2.5f, 1.2f), "Level"));
		Game.Run(30);
		Host.Frame("Alpha2");
		Game.Run(30);
		Host.Frame("escape");
		// A stab while paused produces no blood. Only the stab after unpausing hurts the enemy.
		Host.Frame("Fire1");
		Host.Frame("escape");
		Assert.Null(GameObject.Find("KnifeBlood(Clone)"));
		Host.Frame("Fire1");
		Assert.Equal(2, Knife().animation["stab"].speed);
		Game.Run(5);
		Assert.True(enemy.Life < 500);
		Assert.NotNull(GameObject.Find("KnifeBlood(Clone)"));
		Assert.NotNull(GameObject.Find("Spark(Clone)"));
		// The Hurt effect appears on the enemy's bounds at the point nearest the knife.
		Assert.Equal(enemy.collider.ClosestPointOnBounds(Knife().transform.position), GameObject.Find("Hurt(Clone)").transform.position);
	}

	internal static RaySpecialGun GravityGun()
	{
		var gun = Slot<RaySpecialGun>("GravityGun");
		gun.Poser = (GunPoser)gun.GetComponent(typeof(GunPoser));
		gun.Laser = Levels.Add<ParticleEmitter>(Levels.Make("Laser", gun.transform));
		gun.SpecialEffect = Levels.Add<ParticleEmitter>(gun.gameObject);
		gun.CaptureSound = Levels.Clip("capture");
		gun.ReleaseSound = Levels.Clip("release");
		return gun;
	}

	[Fact]
	public void TheGravityGunPushesCatchesAndLaunchesADamagingBody()
	{
		Quiet();
		var gun = GravityGun();
		// A crate of mass 2 sits at z 5. The enemy at z 14 is scaled to 4 by 8, giving the
		// launched crate a large target.
		var crate = Target("Untagged", new Vector3(0, 2.5f, 5), 2);
		var enemy = Target("Enemy", new Vector3(0, 2.5f, 14));
		enemy.transform.localScale = new Vector3(4, 8, 1);
		ScrollToThird();
		Assert.Contains("Power: 100", Host.Shown);
		Game.Run(5, "Fire1");
		Assert.True(gun.Laser.emit);
		// After 5 frames of pushing, the crate moves at 10 along z and its life has halved from
		// 500 to 250.
		Assert.Equal(10, crate.rigidbody.velocity.z, 1);
		Assert.Equal(250, crate.Life);
		Host.Frame("Fire2");
		Assert.False(gun.Laser.emit);
		Host.Frame("");
		var giver = (SimpleDamageGiver)crate.GetComponent(typeof(SimpleDamageGiver));
		giver.timer = 1;
		Assert.Equal(RigidbodyConstraints.FreezeRotation, crate.rigidbody.constraints);
		// Fire2 catches the crate, freezes its rotation and holds it at z 8.
		Assert.Equal(8, crate.transform.position.z, 1);
		Game.Run(3, "Fire1");
		Assert.Contains("[13]", Host.Shown);
		Host.Frame("");
		Assert.Equal(16, crate.rigidbody.velocity.z, 0);
		// The launch sends the crate at 16 along z with a damage of 102.75. The enemy's life drops
		// from 500 to 398, and the giver is destroyed about 51 frames after launch.
		Assert.Equal(102.75f, giver.damage, 2);
		Game.Run(49);
		Assert.Equal(398, enemy.Life);
		Assert.True(giver);
		Game.Run(2);
		Assert.False(giver);
	}

	[Fact]
	public void TooHeavyIsNotCaughtAnEnemyIsPushedBackAndAnEmptiedPowerRecharges()
	{
		Quiet();
		var gun = GravityGun();
		var heavy = Target("Untagged", new Vector3(0, 2.5f, 5), 600);
		var enemy = Target("Enemy", new Vector3(0, 2.5f, 10));
		enemy.transform.rotation = Quaternion.Euler(0, 180, 0);
		ScrollToThird();
		Host.Frame("Fire2");
		Host.Frame("");
		// At mass 600 the crate is not caught, so no SimpleDamageGiver is added to it.
		Assert.Null(heavy.GetComponent(typeof(SimpleDamageGiver)));
		// Power is set to 0.05 so that the push drains it. The heavy box is destroyed so the push
		// reaches the enemy, which is turned away and pushed from z 10 to 10.18.
		gun.Power = 0.05f;
		Host.Frame("Fire1");
		UnityEngine.Object.Destroy(heavy.gameObject);
		Game.Run(10, "Fire1");
		Assert.Equal(10.18f, enemy.transform.position.z, 3);
		Game.Run(238);
		// Power sits at 0 for 238 frames and is back at 1 three frames later.
		Assert.Equal(0, gun.Power);
		Game.Run(3);
		Assert.Equal(1, gun.Power);
	}

	[Fact]
	public void TheRifleAimsWithZoomSprintsAndRestsAtTheHipAndItsScopeHidesIt()
	{
		Quiet();
		var poser = (GunPoser)Rifle().GetComponent(typeof(GunPoser));
		poser.Scoped = true;
		// The texture is named so that its name can be found among the HUD output once the scope
		// shows.
		poser.scope.ScopeTxt = new Texture2D(8, 8) { name = "scope" };
		var model = Game.Get<Renderer>("RifleModel");
		Game.Run(30);
		Game.Run(60, "Sights");
		Near(poser.AimPos, Rifle().transform.localPosition);
		Assert.Equal(30, Camera.main.fieldOfView, 1);
		// Sights with mouse1 shows the scope and hides the rifle model. Sights alone shows the
		// model again.
		Host.Frame("Sights mouse1");
		Assert.False(model.enabled);
		Assert.Contains("scope", Host.Shown);
		Host.Frame("Sights");
		Assert.True(model.enabled);
		Game.Run(60, "Run Vertical=1");
		Near(poser.SprintPos, Rifle().transform.localPosition);
		Assert.True(Math.Abs(model.transform.localPosition.x) > 0.01f);
		// After sprint input stops, the rifle returns to HipPos, the field of view goes back to 60
		// and the model's offset from sprinting settles near zero.
		Game.Run(60);
		Near(poser.HipPos, Rifle().transform.localPosition);
		Assert.Equal(60, Camera.main.fieldOfView, 1);
		Assert.True(model.transform.localPosition.magnitude < 0.005f);
	}
}
