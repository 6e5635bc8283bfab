/*
 * Checks how damage is dealt and taken in the FPXPro scene. The tests cover rifle shots, bullets,
 * explosions, burning, touch damage, kill scripts, bullet holes and explosion chunks. Each test
 * reloads FPXPro, builds targets with Receiver and moving bodies with Body or Bullet, and runs a
 * set number of steps. It then asserts on Life, the shared ViralGameManager.points score and the
 * spawned clones. Count only sees objects tagged Untagged, so clones and targets are counted by
 * name among those alone.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DamageTests
{
	static int Count(string name) => GameObject.FindGameObjectsWithTag("Untagged").Count(o => o.name == name);

	// A 2 x 2 x 1 target whose effects, body and drop are prefabs named Blood, Boom, Body and Gift.
	static RayDamageReciever Receiver(hurtType mode, Vector3 position, string tag = "Untagged")
	{
		var target = Levels.Make("Target", null, position, tag);
		target.transform.localScale = new Vector3(2, 2, 1);
		Levels.Add<BoxCollider>(target);
		var receiver = Levels.Add<RayDamageReciever>(target);
		receiver.Mode = mode;
		receiver.HurtFX = Levels.Effect("Blood", 1);
		receiver.ExplodeFX = Levels.Effect("Boom", 1);
		receiver.HurtSound = Levels.Clip("hit");
		receiver.myBody = Levels.Prefab("Body");
		receiver.dropThis = new[] { Levels.Prefab("Gift") };
		return receiver;
	}

	// A floating rigidbody moving at velocity.
	static GameObject Body(string name, Vector3 position, Vector3 velocity)
	{
		var body = Levels.Make(name, null, position);
		var rigidbody = Levels.Add<Rigidbody>(body);
		rigidbody.useGravity = false;
		rigidbody.velocity = velocity;
		return body;
	}

	static RayDamegeGiver Bullet(Vector3 position, Vector3 velocity, float radius = 0.2f)
	{
		var bullet = Body("Bullet", position, velocity);
		Levels.Add<SphereCollider>(bullet).radius = radius;
		return Levels.Add<RayDamegeGiver>(bullet);
	}

	[Fact]
	public void TheRifleHurtsThenKillsAFleshReceiver()
	{
		Game.Load("FPXPro");
		// With the 2 × 2 × 1 scale, the receiver's front face is at z 9.5, where the Blood clone
		// must appear. The hp text sits 1.5 above the centre: 2.2 + 1.5 = 3.7. One rifle shot
		// takes Life from 20 to 10, and a second shot kills.
		var receiver = Receiver(hurtType.Flesh, new Vector3(0.3f, 2.2f, 10));
		receiver.hpDisplay = true;
		receiver.hpShower = Levels.Add<TextMesh>(Levels.Make("Hp", receiver.transform));
		receiver.dropBody = true;
		receiver.Life = 20;
		Game.Run(30);
		Host.Frame("Fire1");
		Assert.Equal("10", receiver.hpShower.text);
		Assert.Equal(3.7f, receiver.hpShower.transform.position.y, 3);
		Assert.Equal(9.5f, GameObject.Find("Blood(Clone)").transform.position.z, 3);
		Assert.True(receiver.audio.isPlaying);
		Game.Run(10);
		Host.Frame("Fire1");
		// Points end at 1100, 100 more than the 1000 the next test starts from, so one Flesh kill
		// is worth 100.
		Assert.Equal(1100, ViralGameManager.points);
		Assert.Null(GameObject.Find("Target"));
		Assert.NotNull(GameObject.Find("Body(Clone)"));
	}

	[Fact]
	public void ItemsExplodeWithoutPointsAndReceiversDieOutOfBoundsOrSometimesDrop()
	{
		Game.Load("FPXPro");
		var item = Receiver(hurtType.Item, new Vector3(0, 2, 10));
		// The receivers at y -6 and y 101 die for being out of bounds. The 30 droppers start at
		// Life 0.
		Receiver(hurtType.Flesh, new Vector3(0, -6, 10));
		Receiver(hurtType.Flesh, new Vector3(0, 101, 10));
		for (int i = 0; i < 30; i++)
		{
			var dropper = Receiver(hurtType.Flesh, new Vector3(i, 50, 20));
			dropper.dropItem = true;
			dropper.Life = 0;
		}
		Game.Run(1);
		item.SendMessage("ApplyDamage", 50);
		Game.Run(1);
		Assert.Equal(0, Count("Target"));
		Assert.NotNull(GameObject.Find("Boom(Clone)"));
		// The score counts 32 Flesh deaths at 100 each: 2 out of bounds plus 30 droppers. The
		// exploded Item adds nothing. The drop is random, so at least one dropper but not all 30
		// may leave a Gift.
		Assert.Equal(1000 + 32 * 100, ViralGameManager.points);
		Assert.InRange(Count("Gift(Clone)"), 1, 29);
	}

	[Fact]
	public void ABulletDamagesWhatItHitsButNotThePlayer()
	{
		Game.Load("FPXPro");
		var receiver = Receiver(hurtType.Flesh, new Vector3(0, 2, 10));
		// This bullet moves 50 × 0.02 = 1 unit a step from z 6 and reaches the receiver's face at
		// z 9.5 within the 10 steps.
		Bullet(new Vector3(0, 2, 6), new Vector3(0, 0, 50));
		Bullet(new Vector3(0, 2, -4), new Vector3(0, 0, 50));
		Game.Run(10);
		Assert.Equal(30, receiver.Life);
		Assert.NotNull(GameObject.Find("Blood(Clone)"));
		Assert.Contains("[100]", Host.Shown);
	}

	[Fact]
	public void AnExplosionHurtsMoreTheCloserAndPushesAndBurningKeepsPointing()
	{
		var lives = new int[2];
		for (int i = 0; i < 2; i++)
		{
			Game.Load("FPXPro");
			var receiver = Receiver(hurtType.Flesh, new Vector3(0, 2, 10));
			receiver.Life = 100;
			Levels.Add<Rigidbody>(receiver.gameObject).useGravity = false;
			// Explosive bullets of radius 2 sit 0.75 and then 1.25 in front of the receiver's
			// centre. The closer blast must leave less Life, 63 against 68, and each blast must
			// push the receiver away along +z.
			Bullet(new Vector3(0, 2, 9.25f - i / 2f), Vector3.zero, 2).Explosion = true;
			Game.Run(1);
			lives[i] = receiver.Life;
			Assert.True(receiver.rigidbody.velocity.z > 0);
		}
		Assert.Equal(new[] { 63, 68 }, lives);

		Game.Load("FPXPro");
		var burning = Receiver(hurtType.Flesh, new Vector3(0, 2, 10));
		// The receiver is made a trigger so that the burning bullet can sit inside it. Over 3
		// steps it must fall to 30 Life and spawn 4 Blood clones.
		burning.collider.isTrigger = true;
		Bullet(burning.transform.position, Vector3.zero).Burn = true;
		Game.Run(3);
		Assert.Equal(30, burning.Life);
		Assert.Equal(4, Count("Blood(Clone)"));
	}

	[Fact]
	public void ASimpleDamageGiverHurtsOnlyEnemiesUntilKilled()
	{
		Game.Load("FPXPro");
		var enemy = Receiver(hurtType.Flesh, new Vector3(0, 2, 10), "Enemy");
		var wall = Receiver(hurtType.Flesh, new Vector3(0, 2, 11));
		enemy.Life = wall.Life = 150;
		// The crate spans z 10 to 11 and overlaps both receivers, the enemy spanning 9.5 to 10.5
		// and the wall 10.5 to 11.5. Only the Enemy-tagged one loses 100 Life in one step.
		var crate = Body("Crate", new Vector3(0, 2, 10.5f), Vector3.zero);
		Levels.Add<BoxCollider>(crate);
		var giver = Levels.Add<SimpleDamageGiver>(crate);
		giver.timer = 1;
		Game.Run(1);
		Assert.Equal(new[] { 50, 150 }, new[] { enemy.Life, wall.Life });
		// After Kill and 51 steps, the giver component must be gone while the crate object
		// remains.
		crate.SendMessage("Kill");
		Game.Run(51);
		Assert.Null(crate.GetComponent(typeof(SimpleDamageGiver)));
		Assert.NotNull(GameObject.Find("Crate"));
	}

	[Fact]
	public void TheRifleLeavesABulletHoleSmokeAndATracerOnTheLevel()
	{
		Game.Load("FPXPro");
		var wall = Levels.Make("Wall", null, new Vector3(0, 2, 10), "Level");
		wall.transform.localScale = new Vector3(4, 4, 1);
		Levels.Add<BoxCollider>(wall);
		Game.Run(30);
		Host.Frame("Fire1");
		Assert.Equal(9.5f, GameObject.Find("BulletHole(Clone)").transform.position.z, 3);
		Assert.Equal(9.5f, GameObject.Find("Smoke(Clone)").transform.position.z, 3);
		Assert.True(GameObject.Find("Tracer(Clone)").rigidbody.velocity.z > 100);
		// The smoke is gone after 51 more steps, but the bullet hole stays.
		Game.Run(51);
		Assert.Null(GameObject.Find("Smoke(Clone)"));
		Assert.NotNull(GameObject.Find("BulletHole(Clone)"));
	}

	[Fact]
	public void KillersChunksAndBulletHolesKeepTheirRules()
	{
		Game.Load("FPXPro");
		var wall = Levels.Make("Wall", null, new Vector3(0, 2, 10), "Level");
		Levels.Add<BoxCollider>(wall);
		// The trigger sphere of radius 0.5 at z 9.6 reaches into the wall box, which spans 9.5 to
		// 10.5. The bullet-hole helper must end up parented to the wall.
		var hole = Body("Hole", new Vector3(0, 2, 9.6f), Vector3.zero);
		Levels.Add<SphereCollider>(hole).isTrigger = true;
		Levels.Add<ViralBulletHoleHelper>(hole);

		var twin = Body("Twin", new Vector3(5, 2, 10), Vector3.zero);
		Levels.Add<BoxCollider>(twin);
		// This killer is also named Twin and moves 0.4 a step into the Twin at z 10. Exactly one
		// Twin must remain, and the killer keeps its ViralTopKill.
		var killer = Body("Twin", new Vector3(5, 2, 9), new Vector3(0, 0, 20));
		Levels.Add<BoxCollider>(killer);
		var topKill = Levels.Add<ViralTopKill>(killer);
		topKill.killOn = false;
		topKill.killOnMe = true;
		// The dart moves 0.4 a step from z 9 into WallB, which starts at z 10. With killOnContact
		// it must be destroyed within 10 steps.
		var dart = Body("Dart", new Vector3(-5, 2, 9), new Vector3(0, 0, 20));
		Levels.Add<BoxCollider>(dart);
		var wallB = Levels.Make("WallB", null, new Vector3(-5, 2, 10.5f), "Level");
		Levels.Add<BoxCollider>(wallB);
		var dartKill = Levels.Add<ViralTopKill>(dart);
		dartKill.killOn = false;
		dartKill.killOnContact = true;

		var chunk = Levels.Add<ViralExplosionChunk>(Levels.Make("Chunk"));
		var lasting = Levels.Add<ViralExplosionChunk>(Levels.Make("Lasting"));
		lasting.Randomize = false;
		Game.Run(10);
		Assert.Equal(wall.transform, hole.transform.parent);
		Assert.Equal(1, Count("Twin"));
		Assert.NotNull(killer.GetComponent(typeof(ViralTopKill)));
		Assert.Null(GameObject.Find("Dart"));
		// A randomized chunk must get a KillTime other than 1, within 1 to 5.
		Assert.NotEqual(1, chunk.KillTime);
		Assert.InRange(chunk.KillTime, 1, 5);
		// The unrandomized chunk must be gone after 51 steps in all, 1.02 s at 0.02 s a step.
		Game.Run(41);
		Assert.Null(GameObject.Find("Lasting"));
	}
}
