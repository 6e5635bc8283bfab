// The game's levels, built in code as the engine would load them from its scenes, with the fields
// that the scripts expect a level to set.
using System;
using UnityEngine;

/// <summary>
/// Builds each level entirely in code: Make, Prefab and Add assemble GameObjects with their
/// components, and every level method wires the scripts' public fields the way a scene would.
/// </summary>
public static class Levels
{
	// In the order of their indices; the survival level stands under each name the menu loads.
	public static readonly (string name, Action build)[] All =
	{
		("Title", Title), ("MainMenu", MainMenu), ("FPXPro", Survival), ("FPXLite", Survival), ("NSurvive", Survival)
	};

	/// <summary>
	/// Hands Host the entries of All in array order. Program relies on that order when it prints
	/// All[Application.loadedLevel].name for the level it has loaded.
	/// </summary>
	public static void Register()
	{
		foreach (var (name, build) in All) Host.AddLevel(name, build);
	}

	/// <summary>
	/// The parent is set before localPosition, so position counts from the parent. With a null
	/// parent it is a world position. The defaults give the origin and the "Untagged" tag.
	/// </summary>
	public static GameObject Make(string name, Transform parent = null, Vector3 position = default(Vector3), string tag = "Untagged")
	{
		var go = new GameObject(name) { tag = tag };
		go.transform.parent = parent;
		go.transform.localPosition = position;
		return go;
	}

	/// <summary>
	/// A prefab is a deactivated object. Spawners, effects and pickups refer to it as a template,
	/// and while inactive its own components do not run in the scene.
	/// </summary>
	public static GameObject Prefab(string name)
	{
		var go = Make(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Typed wrapper over AddComponent(Type): the returned Component is cast to T, so a caller can
	/// set fields on the same line.
	/// </summary>
	public static T Add<T>(GameObject go) where T : Component => (T)go.AddComponent(typeof(T));

	/// <summary>
	/// Every sound is half a second long. The AudioSource stub uses that length to decide how long
	/// isPlaying stays true after Play or PlayOneShot.
	/// </summary>
	public static AudioClip Clip(string name) => new AudioClip(name, 0.5f);

	public static GameObject MainCamera(Transform parent, Vector3 position)
	{
		// The "MainCamera" tag is what Camera.main searches for: it returns the first enabled
		// Camera on an object with that tag.
		var cam = Make("Main Camera", parent, position, "MainCamera");
		Add<Camera>(cam);
		Add<AudioListener>(cam);
		return cam;
	}

	static void Title()
	{
		MainCamera(null, new Vector3(0, 1, -10));
		// Two menu items, Play at y = 1 and Quit at y = -1. Each has a collider, a renderer and a
		// Title script whose isQuit tells them apart.
		foreach (var (name, quit, y) in new[] { ("Play", false, 1f), ("Quit", true, -1f) })
		{
			var item = Make(name, null, new Vector3(0, y, 0));
			Add<BoxCollider>(item);
			Add<Renderer>(item);
			Add<Title>(item).isQuit = quit;
		}
	}

	static void MainMenu()
	{
		MainCamera(null, new Vector3(0, 1, -10));
		var menu = Add<RayGameMenu>(Make("Menu"));
		menu.MenuMusic = Clip("menu music");
		menu.GuiSkin = new GUISkin { name = "Menu Skin" };
	}

	/// <summary>
	/// The ground is centred at y = -0.5 with a thickness of 1, so a unit box has its top face at y
	/// = 0, where the player and boxes stand. It is scaled to 400 by 400. Its "Level" tag is the
	/// tag that RayGunShoot passes to ViralFx.SpawnFx when a shot lands on it.
	/// </summary>
	public static GameObject Ground()
	{
		var ground = Make("Ground", null, new Vector3(0, -0.5f, 0), "Level");
		ground.transform.localScale = new Vector3(400, 1, 400);
		Add<BoxCollider>(ground);
		return ground;
	}

	// A short-lived effect that removes itself after life seconds.
	public static GameObject Effect(string name, float life)
	{
		// Each call builds a separate inactive template carrying a ViralTopKill with the given
		// lifetime in seconds.
		var fx = Prefab(name);
		Add<ViralTopKill>(fx).life = life;
		return fx;
	}

	/// <summary>
	/// Order matters here. ViralFx must exist before Player, because each rifle stores fx. The
	/// player must exist before the ammo box, which looks up the player's gun.
	/// </summary>
	public static void Survival()
	{
		Ground();
		var manager = Make("GameManager", null, Vector3.zero, "GameManager");
		var fx = Add<ViralFx>(manager);
		fx.bulletHole = Effect("BulletHole", 5);
		Add<ViralBulletHoleHelper>(fx.bulletHole);
		// A kinematic rigidbody is not moved by forces, so the trigger sphere can report overlaps
		// while the hole stays where it was placed.
		Add<SphereCollider>(fx.bulletHole).isTrigger = true;
		Add<Rigidbody>(fx.bulletHole).isKinematic = true;
		fx.smoke = Effect("Smoke", 1);
		var tracer = Effect("Tracer", 0.5f);
		fx.tracer = Add<Rigidbody>(tracer);
		// With gravity off, any velocity given to the tracer keeps it on a straight line.
		fx.tracer.useGravity = false;
		var player = Player(fx);
		Add<ViralGuiSkin>(manager).Globalskin = new GUISkin { name = "Game Skin" };
		var game = Add<ViralGameManager>(manager);
		game.pauseScript = Add<RayGamePause>(Make("Pause", manager.transform));

		var spawner = Add<ViralSpawnController>(Make("Spawner"));
		spawner.startWave = 1;
		spawner.waves = 3;
		// The two spawn points sit at (40, 2, 40) and (-40, 2, 40), 80 units apart. The spawner
		// runs 3 waves starting from wave 1.
		spawner.spawnPoint = new[] { SpawnPoint(new Vector3(40, 2, 40)), SpawnPoint(new Vector3(-40, 2, 40)) };

		var ammo = Box("AmmoBox", boxType.ammo, new Vector3(5, 1, 0));
		// Index 0 is the live rifle under the weapon holder. The pickup's own rifle is built with
		// a null parent and so sits outside the player, and the knife carries RayGunMelee rather
		// than RayGunShoot.
		ammo.gun = (RayGunShoot)player.GetComponentsInChildren(typeof(RayGunShoot))[0];
		Box("HealthBox", boxType.health, new Vector3(-5, 1, 0));
	}

	public static ViralAiSpawn SpawnPoint(Vector3 position)
	{
		// Each spawn point calls Soldier itself, so the two points hold separate soldier
		// templates.
		var point = Add<ViralAiSpawn>(Make("SpawnPoint", null, position));
		point.startWave = 1;
		point.perWave = 1;
		point.spawnedObj = Soldier();
		return point;
	}

	// The enemy soldier: it walks about the player and shoots, its top half animated, and killing
	// it pays points.
	public static GameObject Soldier()
	{
		var soldier = Prefab("Soldier");
		var controller = Add<CharacterController>(soldier);
		controller.height = 2;
		var ai = Add<ViralAiController>(soldier);
		// The muzzle is 0.6 units ahead of the soldier and 0.5 up. It is a child, so it turns with
		// the body.
		ai.gun.shootPos = Make("Muzzle", soldier.transform, new Vector3(0, 0.5f, 0.6f)).transform;
		ai.gun.shotSound = Clip("rifle shot");
		ai.gun.shotRange = 20;
		ai.damage = 5;
		ai.painSound = Clip("grunt");
		var top = Make("Top", soldier.transform);
		// The clips live on the "Top" child, so the animator and its hitTransform act on the upper
		// body rather than the root.
		var animation = Add<Animation>(top);
		foreach (var clip in new[] { "shoot", "reload", "idle", "TopLocomotion" })
			animation.AddClip(new AnimationClip { name = clip, length = 1 }, clip);
		var animator = Add<ViraTopAiAnimator>(top);
		animator.shootAnimation = animation.GetClip("shoot");
		animator.reloadAnimation = animation.GetClip("reload");
		animator.idleAnimation = animation.GetClip("idle");
		animator.hitTransform = top.transform;
		// The receiver sits on the soldier's root and is set to Flesh mode, with a one-second
		// blood effect.
		var receiver = Add<RayDamageReciever>(soldier);
		receiver.Mode = hurtType.Flesh;
		receiver.HurtFX = Effect("Blood", 1);
		receiver.HurtSound = Clip("hit");
		return soldier;
	}

	public static PickupBox Box(string name, boxType type, Vector3 position)
	{
		var go = Make(name, null, position);
		// A trigger collider lets the player walk into the box instead of being blocked by it.
		Add<BoxCollider>(go).isTrigger = true;
		var box = Add<PickupBox>(go);
		box.Box = type;
		box.Randomize = false;
		box.count = 30;
		box.Sound = Clip("pickup");
		return box;
	}

	public static GameObject Player(ViralFx fx)
	{
		var player = Make("Player", null, new Vector3(0, 2, 0), "Player");
		// The player is 4 units tall and stands at y = 2, so with the ground's top at 0 its base
		// rests on the ground.
		Add<CharacterController>(player).height = 4;
		Add<AudioSource>(player);
		// The body turns only left and right (MouseX), and the camera, its child, tilts only up
		// and down (MouseY). The view therefore yaws with the body and pitches on its own.
		Add<MouseLook>(player).axes = MouseLook.RotationAxes.MouseX;
		var cam = MainCamera(player.transform, new Vector3(0, 0.5f, 0));
		Add<MouseLook>(cam).axes = MouseLook.RotationAxes.MouseY;
		var cross = Add<RayCrossHair>(cam);
		cross.crosshair = new Texture2D(64, 64) { name = "crosshair" };
		cross.guiCrosshair = Add<GUITexture>(Make("CrossHair"));
		Add<GUITexture>(Make("Splats"));

		var controller = Add<PlayerController>(player);
		controller.mainCam = cam.transform;
		var hp = Add<PlayerHP>(player);
		hp.PainSound = new[] { Clip("pain") };
		hp.HealthSounds = new[] { Clip("heartbeat"), Clip("health") };
		hp.FootSteps = new[] { Clip("step") };
		hp.RagDoll = RagDoll();

		// Weapons are children of the camera, so they follow both yaw and pitch.
		var holder = Make("Weapons", cam.transform, Vector3.zero, "Weapon Holder");
		// The pickup is built first because both rifles point to it. The second Rifle call, with a
		// null parent, makes an inactive copy that the pickup keeps as myself.
		var pickup = RiflePickup();
		var rifle = Rifle(holder.transform, fx, cross, pickup);
		((RayWeaponsPickUp)pickup.GetComponent(typeof(RayWeaponsPickUp))).myself = Rifle(null, fx, cross, pickup);
		var knife = Knife(holder.transform);
		hp.Weapons = holder;
		var select = Add<RayWeaponsSelect>(holder);
		// The order of Weapons matches GunKey: Alpha1 selects the rifle and Alpha2 the knife.
		select.Weapons = new[] { rifle, knife };
		select.GunKey = new[] { KeyCode.Alpha1, KeyCode.Alpha2 };
		select.permaSlots = new[] { 1 };
		select.sSounds = Clip("switch");
		return player;
	}

	// The rifle, live under the weapon holder, or as a prefab when parent is null; dropped, it
	// leaves the pickup.
	public static GameObject Rifle(Transform parent, ViralFx fx, RayCrossHair cross, GameObject pickup)
	{
		// With a null parent the rifle is an inactive prefab; otherwise it is a live child of the
		// holder.
		var rifle = parent == null ? Prefab("Rifle") : Make("Rifle", parent);
		var model = Make("RifleModel", rifle.transform);
		Add<Renderer>(model);
		var anim = Add<Animation>(model);
		foreach (var clip in new[] { "shoot", "reload", "unholster" })
			anim.AddClip(new AnimationClip { name = clip, length = 0.6f }, clip);
		// RayGunShoot requires GunPoser and GunDropper, so adding it brings both. That is why the
		// GetComponent casts below find them.
		var gun = Add<RayGunShoot>(rifle);
		gun.Name = "Rifle";
		gun.shootPos = Make("ShootPos", rifle.transform, new Vector3(0, 0, 0.5f)).transform;
		gun.shotSound = Clip("rifle shot");
		gun.Fx = fx;
		gun.crossHair = cross;
		// The animator goes on the model, which is where the shoot, reload and unholster clips
		// are.
		gun.animator = Add<RayGunAnimator>(model);
		Add<GunBobber>(model);
		var poser = (GunPoser)rifle.GetComponent(typeof(GunPoser));
		poser.HipPos = new Vector3(0.3f, -0.3f, 0.5f);
		poser.AimPos = new Vector3(0, -0.2f, 0.4f);
		poser.SprintPos = new Vector3(0.4f, -0.4f, 0.3f);
		poser.Zoom = 2;
		((GunDropper)rifle.GetComponent(typeof(GunDropper))).GunModel = pickup;
		return rifle;
	}

	public static GameObject RiflePickup()
	{
		var pickup = Prefab("RiflePickup");
		// The pickup is scaled by 0.5, so the reach sphere's radius of 3 covers 1.5 world units.
		// The solid mesh collider is listed in avoidedCollider so the pickup can tell it apart
		// from the reach trigger.
		pickup.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		var solid = Add<MeshCollider>(pickup);
		var reach = Add<SphereCollider>(pickup);
		reach.isTrigger = true;
		reach.radius = 3;
		var weapon = Add<RayWeaponsPickUp>(pickup);
		weapon.slot = 1;
		weapon.avoidedCollider = new[] { solid };
		return pickup;
	}

	public static GameObject Knife(Transform parent)
	{
		var knife = Make("Knife", parent);
		Add<Renderer>(knife);
		// Unity reports trigger contacts only when one side has a rigidbody. Making it kinematic
		// keeps the blade fixed to the holder. The trigger box is 2 units deep along z.
		Add<Rigidbody>(knife).isKinematic = true;
		var blade = Add<BoxCollider>(knife);
		blade.isTrigger = true;
		blade.size = new Vector3(0.5f, 0.5f, 2);
		Add<Animation>(knife).AddClip(new AnimationClip { name = "stab", length = 0.3f }, "stab");
		var melee = Add<RayGunMelee>(knife);
		melee.Name = "Knife";
		melee.animator = Add<RayGunAnimator>(knife);
		melee.Blood = Effect("KnifeBlood", 1);
		melee.Spark = Effect("Spark", 1);
		return knife;
	}

	// What takes the player's place at death: a body that falls, a dropped weapon and a camera
	// that follows the body.
	public static GameObject RagDoll()
	{
		// The camera sits 3 units up and 6 behind the body. The gun marker is offset 1 unit to the
		// side.
		var doll = Prefab("RagDoll");
		Add<BoxCollider>(doll);
		Add<Rigidbody>(doll);
		Add<Renderer>(doll);
		var gun = Make("RagGun", doll.transform, new Vector3(1, 0, 0));
		var cam = Make("RagCam", doll.transform, new Vector3(0, 3, -6));
		Add<Camera>(cam);
		var rag = Add<ViralRagdoll>(doll);
		rag.weapon = gun.transform;
		rag.ragCam = cam;
		rag.thirdPersonCam = true;
		return doll;
	}
}
