/*
 * Tests a mounted weapon that the player enters and leaves with Action through an EnterObject. Gun
 * builds the rig in the survival level and links it through EnterObject: the gun as Control, the
 * barrel's MouseLook as Look and the gun camera as VehicleCam. Struck stands in for whatever is
 * hit: it sums the ApplyDamage messages and keeps the last Point. The tests check which cameras,
 * listeners and scripts are enabled inside and outside the gun, what the shots do, and the HUD.
 */
using UnityEngine;
using Xunit;

public class MountedWeaponTests
{
	/// <summary>
	/// Receives the messages a shot sends: damage adds up across hits, and point keeps only the
	/// latest hit position.
	/// </summary>
	class Struck : MonoBehaviour
	{
		public int damage;
		public Vector3 point;
		public void ApplyDamage(int hit) => damage += hit;
		public void Point(Vector3 at) => point = at;
	}

	// A gun mounted beside the player: its barrel turns with a MouseLook and holds the camera
	// (pitched 30 degrees, with its own MouseLook and a CamBobber), the shoot position and the muzzle flash.
	static RayMountedWeapon Gun(enter mode)
	{
		Game.Load("FPXPro");
		var gun = Levels.Make("Gun", null, new Vector3(0, 2, 1.5f));
		gun.transform.localScale = new Vector3(3, 3, 3);
		Levels.Add<BoxCollider>(gun).isTrigger = true;
		var barrel = Levels.Make("Barrel", gun.transform);
		var cam = Levels.Make("GunCam", barrel.transform, new Vector3(0, 0.5f, -1));
		// The gun camera's listener starts off; entering switches it on and leaving switches it
		// off again.
		Levels.Add<AudioListener>(cam).enabled = false;
		var bobber = Levels.Add<CamBobber>(cam);
		bobber.lookX = Levels.Add<MouseLook>(barrel);
		bobber.lookX.axes = MouseLook.RotationAxes.MouseX;
		bobber.lookY = Levels.Add<MouseLook>(cam);
		bobber.lookY.axes = MouseLook.RotationAxes.MouseY;
		bobber.lookY.rotationY = 30;
		var weapon = Levels.Add<RayMountedWeapon>(gun);
		weapon.weapon = barrel.transform;
		weapon.shootPos = Levels.Make("GunEnd", barrel.transform, new Vector3(0, 0, 1)).transform;
		weapon.Mycam = Levels.Add<Camera>(cam);
		weapon.Muzzle = Levels.Add<Renderer>(Levels.Make("Flash", weapon.shootPos));
		Levels.Add<Light>(weapon.Muzzle.gameObject);
		weapon.Sound = Levels.Clip("gun shot");
		weapon.BulletHole = Levels.Effect("BulletHole", 5);
		weapon.Smoke = Levels.Effect("Smoke", 1);
		weapon.bullet = Levels.Add<Rigidbody>(Levels.Effect("Bullet", 3));
		var entry = Levels.Add<EnterObject>(gun);
		entry.Mode = mode;
		entry.Control = weapon;
		entry.Look = bobber.lookX;
		entry.VehicleCam = weapon.Mycam;
		return weapon;
	}

	static Struck Target(Vector3 position)
	{
		var target = Levels.Make("Target", null, position);
		// The collider is on a child while Struck is on the parent; the first test expects hits on
		// the child to reach Struck.
		Levels.Add<BoxCollider>(Levels.Make("TargetBody", target.transform));
		return Levels.Add<Struck>(target);
	}

	/// <summary>
	/// Reads the enabled flag of the T component on the same object as the given component.
	/// </summary>
	static bool On<T>(Component on) where T : Behaviour => ((T)on.GetComponent(typeof(T))).enabled;

	[Fact]
	public void ActionEntersTheGunFire1ShootsAndActionLeaves()
	{
		var gun = Gun(enter.Mounted);
		var struck = Target(new Vector3(0, 2, 12));
		Game.Run(30);
		var mainCam = Camera.main;
		var player = GameObject.Find("Player").transform;
		var rifle = Game.Get<RayGunShoot>("Rifle");
		// Before Action, the gun camera, its CamBobber and the barrel's MouseLook are all off.
		Assert.False(On<CamBobber>(gun.Mycam) || gun.Mycam.enabled || On<MouseLook>(gun.weapon));

		Host.Frame("Action");
		Host.Frame("Fire1");
		Assert.True(gun.Mycam.enabled && On<AudioListener>(gun.Mycam) && On<CamBobber>(gun.Mycam) && On<MouseLook>(gun.weapon));
		Assert.False(On<AudioListener>(mainCam) || rifle.gunActive || On<RayWeaponsSelect>(rifle.transform.parent));
		Assert.Equal(gun.transform.position, player.position);
		// -0.2588 is the x part of a quaternion for a 30-degree turn about x (sin 15° = 0.2588),
		// with the negative sign.
		Assert.Equal(-0.2588f, mainCam.transform.localRotation.x, 3);
		Assert.Equal(5, struck.damage);
		// The target's unit box is centred at z 12, so its front face and the hit point are at z
		// 11.5.
		Assert.Equal(11.5f, struck.point.z, 3);
		Assert.True(gun.Muzzle.enabled && gun.Muzzle.light.enabled);
		// A shot kicks the barrel back to a negative local z, and the barrel is back at 0 five
		// frames later.
		Assert.True(gun.weapon.localPosition.z < 0);
		Assert.Contains("Ammo: 100", Host.Shown);
		Game.Run(5);
		Assert.NotEqual(30, ((CamBobber)gun.Mycam.GetComponent(typeof(CamBobber))).lookY.rotationY);
		Assert.False(gun.Muzzle.enabled || gun.Muzzle.light.enabled);
		Assert.Equal(0, gun.weapon.localPosition.z);

		Host.Frame("Action");
		Assert.True(On<AudioListener>(mainCam) && On<RayWeaponsSelect>(rifle.transform.parent));
		Assert.False(gun.Mycam.enabled || On<AudioListener>(gun.Mycam) || On<CamBobber>(gun.Mycam));
		// Leaving the Mounted gun puts the player one unit to the right of it, and the rifle is
		// active again 11 frames later.
		Assert.Equal(gun.transform.position + Vector3.right, player.position);
		Assert.DoesNotContain("Ammo: 100", Host.Shown);
		Game.Run(11);
		Assert.True(rifle.gunActive);
	}

	[Fact]
	public void ShotsPushWhatTheyHitMarkTheLevelAndStopWhenAmmoRunsOut()
	{
		var gun = Gun(enter.Mounted);
		gun.neverEmpty = false;
		gun.ammo = 3;
		var struck = Target(new Vector3(0, 2, 12));
		Levels.Add<Rigidbody>(struck.gameObject).useGravity = false;
		var wall = Levels.Make("Wall", null, new Vector3(0, 2, 20), "Level");
		wall.transform.localScale = new Vector3(10, 10, 1);
		Levels.Add<BoxCollider>(wall);
		Game.Run(30);
		Host.Frame("Action");
		// Four held frames fire one round, 3 to 2, and push the target along +z. After the target
		// is destroyed, the last two rounds mark the wall, giving 2 ViralTopKill children, while
		// the damage stays at 5.
		Game.Run(4, "Fire1");
		Assert.Equal(2, gun.ammo);
		Assert.True(struck.rigidbody.velocity.z > 0);
		// The struck target gets no ViralTopKill mark.
		Assert.Empty(struck.GetComponentsInChildren(typeof(ViralTopKill)));
		Object.Destroy(struck.gameObject);
		Game.Run(30, "Fire1");
		Assert.Equal(0, gun.ammo);
		Assert.Equal(5, struck.damage);
		Assert.Equal(2, wall.GetComponentsInChildren(typeof(ViralTopKill)).Length);
		Assert.NotNull(GameObject.Find("Smoke(Clone)"));

		// Holding Fire2 narrows the field of view to 30. Ten frames after release it is easing
		// back, between 40 and 59.
		Game.Run(100, "Fire2");
		Assert.Equal(30, gun.Mycam.fieldOfView, 0);
		Game.Run(10);
		Assert.InRange(gun.Mycam.fieldOfView, 40, 59);
	}

	[Fact]
	public void ProjectileKindLaunchesBulletsAndAVehicleSlowsWhileEmptyAndKeepsThePlayer()
	{
		var gun = Gun(enter.Vehicle);
		gun.Projectile = true;
		var body = Levels.Add<Rigidbody>(gun.gameObject);
		body.useGravity = false;
		// While the vehicle is empty, its drift of 0.1 along z slows to 0.05–0.06 over 30 frames.
		// Firing from inside leaves the body's speed unchanged, and the projectile leaves at 2
		// along z.
		body.velocity = new Vector3(0, 0, 0.1f);
		gun.neverEmpty = false;
		gun.ammo = 1;
		Game.Run(30);
		Assert.InRange(body.velocity.z, 0.05f, 0.06f);
		Host.Frame("Action");
		float inside = body.velocity.z;
		Host.Frame("Fire1");
		Assert.Equal(inside, body.velocity.z);
		Assert.Equal(2, GameObject.Find("Bullet(Clone)").rigidbody.velocity.z, 3);
		Game.Run(10, "Fire1");
		Assert.Equal(0, gun.ammo);
		Host.Frame("Action");
		// Leaving the Vehicle-mode gun leaves the player at x 0, whereas the Mounted exit shifts
		// the player a unit right.
		Assert.Equal(0, GameObject.Find("Player").transform.position.x);
	}
}
