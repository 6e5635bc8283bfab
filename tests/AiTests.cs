/*
 * Drives the AI scripts through whole simulated frames. Each test loads the Title game, switches
 * to a flat Arena level, places hunted targets from Dummy and an AI from Ai or Soldier, then calls
 * Game.Run for a number of steps. It then asserts on facing, distance, health, tags, lights and
 * animation states. Tests with two scenes call Arena again before building the second one. The
 * frame counts assume 0.02 s a step, as the reload check divides reloadTime by 0.02f.
 */
using UnityEngine;
using Xunit;

public class AiTests
{
	// A flat arena with nothing else in it.
	static void Arena()
	{
		Game.Load("Title");
		Host.AddLevel("Arena", () => Levels.Ground());
		Application.LoadLevel("Arena");
	}

	// Something tagged to be hunted, whose Life shows the damage it takes.
	static RayDamageReciever Dummy(string tag, Vector3 position, float size = 1)
	{
		var go = Levels.Make(tag, null, position, tag);
		go.transform.localScale = new Vector3(size, size, size);
		Levels.Add<BoxCollider>(go);
		var dummy = Levels.Add<RayDamageReciever>(go);
		dummy.Mode = hurtType.Item;
		dummy.Life = 100;
		dummy.HurtFX = dummy.ExplodeFX = Levels.Effect("Puff", 1);
		return dummy;
	}

	/// <summary>
	/// Builds a bare AI facing the given direction and fills its light and muzzle fields by
	/// reflection. RayAiZero names its light field Light, while the other AI types name it
	/// lightSource. The shot position is the AI's own transform.
	/// </summary>
	static T Ai<T>(Vector3 position, Vector3 facing) where T : Component
	{
		var go = Levels.Make("Ai", null, position);
		go.transform.rotation = Quaternion.LookRotation(facing, Vector3.up);
		var ai = Levels.Add<T>(go);
		typeof(T).GetField(typeof(T) == typeof(RayAiZero) ? "Light" : "lightSource").SetValue(ai, Levels.Add<Light>(go));
		typeof(T).GetField("shotPos").SetValue(ai, go.transform);
		return ai;
	}

	static ViralAiController Soldier(Vector3 position)
	{
		var soldier = (GameObject)Object.Instantiate(Levels.Soldier(), position, Quaternion.identity);
		return (ViralAiController)soldier.GetComponent(typeof(ViralAiController));
	}

	[Fact]
	public void SoldierTurnsToThePlayerShootsItAndReloadsAnEmptyClip()
	{
		Arena();
		var player = Dummy("Player", new Vector3(0, 1, 0), 2);
		var ai = Soldier(new Vector3(12, 1, 0));
		var top = (Animation)ai.GetComponentsInChildren(typeof(Animation))[0];
		Game.Run(60);
		Assert.Equal("Enemy", ai.tag);
		Assert.Equal(player.transform, ai.target);
		Assert.True(Vector3.Dot(ai.transform.forward, (player.transform.position - ai.transform.position).normalized) > 0.9f);
		Assert.True(player.Life < 100);
		Assert.True(ai.gun.clipCount < 30);
		Assert.Equal(5, top["shoot"].layer);
		Assert.Equal(AnimationBlendMode.Additive, top["reload"].blendMode);
		Assert.Contains(top.transform, top["shoot"].mixingTransforms);

		// A clip of 3 with an empty clip count must start a reload within 10 steps. During the
		// reload the additive reload animation plays and shooting stops.
		ai.gun.clip = 3;
		ai.gun.clipCount = 0;
		Game.Run(10);
		Assert.True(ai.reloading);
		Assert.True(top["reload"].enabled);
		Assert.False(top["shoot"].enabled);
		// Turns reloadTime into a step count at 0.02 s a step, so the reload has just finished
		// when the next asserts run.
		Game.Run((int)(ai.gun.reloadTime / 0.02f));
		Assert.False(ai.reloading);
		Assert.True(ai.gun.clipCount > 0);
		// Once the clip refills, 25 more steps of firing at the player use it up again, and the
		// soldier goes back to reloading with a count of 0.
		Game.Run(25);
		Assert.True(ai.reloading);
		Assert.Equal(0, ai.gun.clipCount);
	}

	[Fact]
	public void KilledSoldierIsUntaggedStillAndItsAnimationsStop()
	{
		Arena();
		Dummy("Player", new Vector3(0, 1, 0));
		var ai = Soldier(new Vector3(30, 1, 0));
		var top = (Animation)ai.GetComponentsInChildren(typeof(Animation))[0];
		Game.Run(5);
		Assert.Equal(0.5f, top["idle"].weight);
		((RayDamageReciever)ai.GetComponent(typeof(RayDamageReciever))).Life = 1000;
		ai.SendMessage("ApplyDamage", 100);
		Game.Run(1);
		Vector3 where = ai.transform.position;
		Game.Run(20);
		Assert.Equal("Untagged", ai.tag);
		// The position taken one step after the damage must not change over the next 20 steps.
		Assert.Equal(where, ai.transform.position);
		foreach (AnimationState state in top) Assert.Equal(0f, state.speed);
		ai.gameObject.BroadcastMessage("SwitchRagdoll", 0);
		// After SwitchRagdoll every state of the top animation reads weight 1.
		foreach (AnimationState state in top) Assert.Equal(1f, state.weight);
	}

	[Fact]
	public void BloodMovesToTheHitEmitsBrieflyAndLeavesAFadingPool()
	{
		Arena();
		var body = Levels.Make("Body", null, new Vector3(0, 1, 0));
		var particles = Levels.Prefab("BloodParticles");
		Levels.Add<ParticleEmitter>(Levels.Make("Spray", particles.transform));
		var pool = Levels.Prefab("BloodPool");
		Levels.Add<Renderer>(pool);
		var blood = Levels.Add<ViralTopBlood>(body);
		blood.bloodParticle = particles;
		blood.bloodPool = pool;
		blood.leftFoot = body.transform;
		Game.Run(1);
		var spray = (ParticleEmitter)blood.bloodHolder.GetComponentsInChildren(typeof(ParticleEmitter))[0];
		Assert.False(spray.emit);

		// Blood is started as a coroutine. Its first part runs at once, so the holder is already
		// at the hit point and emitting before any step runs; 10 steps later emission has stopped.
		blood.StartCoroutine(blood.Blood(new Vector3(0, 2, 0.5f), Quaternion.identity));
		Assert.Equal(new Vector3(0, 2, 0.5f), blood.bloodHolder.transform.position);
		Assert.True(spray.emit);
		Game.Run(10);
		Assert.False(spray.emit);
		var spread = GameObject.Find("BloodPool(Clone)");
		Game.Run(30);
		Assert.True(spread.renderer.material.color.a < 1);
		Assert.True(spread.transform.localScale.x > 1);
	}

	[Fact]
	public void DroneHoldsBeyondHalfItsRangeAndHitsFromThereOrOnContact()
	{
		Arena();
		var player = Dummy("Player", new Vector3(0, 1, 0));
		// The drone starts 35 units from the player, facing it. After 30 steps it must still be at
		// least 34 away, so it barely closes in.
		var drone = Ai<RayAiZero>(new Vector3(0, 1, 35), -Vector3.forward);
		drone.shotSound = Levels.Clip("zap");
		Game.Run(30);
		// Intensity 8 here marks an engaged drone. A patrolling drone reads 5 in the next test.
		Assert.Equal(8, drone.Light.intensity);
		Assert.True(player.Life < 100);
		Assert.True(Vector3.Distance(drone.transform.position, player.transform.position) >= 34);

		Arena();
		var small = Dummy("Player", new Vector3(0, 1, 0), 0.2f);
		// The 0.2-size dummy spans ±0.1 around the origin, and the biter sits 0.4 away. With Shoot
		// off and Speed 0, the only damage left is contact damage, which must total one Damage per
		// step over the 3 steps.
		var biter = Ai<RayAiZero>(new Vector3(0, 1, 0.4f), -Vector3.forward);
		biter.Shoot = false;
		biter.Speed = 0;
		Game.Run(3);
		Assert.Equal(100 - 3 * biter.Damage, small.Life);
	}

	[Fact]
	public void DroneBeyondRangePatrolsInItsOwnColour()
	{
		Arena();
		var player = Dummy("Player", new Vector3(0, 1, 0));
		var drone = Ai<RayAiZero>(new Vector3(0, 1, 60), -Vector3.forward);
		drone.origColor = Color.green;
		Game.Run(10);
		Assert.Equal(5, drone.Light.intensity);
		Assert.Equal(Color.green, drone.Light.color);
		Assert.NotEqual(new Vector3(0, 1, 60), drone.transform.position);
		Assert.Equal(100, player.Life);
	}

	[Fact]
	public void AllyShootsAnEnemyItSeesButNeverThroughThePlayer()
	{
		Arena();
		Dummy("Player", new Vector3(5, 1, 0));
		var enemy = Dummy("Enemy", new Vector3(0, 1, 25.3f));
		var ally = Ai<RayAiAlly>(new Vector3(0, 1, 0), Vector3.forward);
		Game.Run(20);
		Assert.Equal(enemy.transform, ally.Target);
		Assert.True(enemy.Life < 100);

		Arena();
		// The player now stands at z 10, on the line from the ally at the origin to the enemy.
		// Neither may lose Life, so the ally holds fire when the player is in the way.
		var player = Dummy("Player", new Vector3(0, 1, 10));
		enemy = Dummy("Enemy", new Vector3(0, 1, 25.3f));
		Ai<RayAiAlly>(new Vector3(0, 1, 0), Vector3.forward);
		Game.Run(20);
		Assert.Equal(100, enemy.Life);
		Assert.Equal(100, player.Life);
	}

	[Fact]
	public void AllyLooksForAnEnemyAndFollowsThePlayerWhileItSeesNone()
	{
		Arena();
		var player = Dummy("Player", new Vector3(10, 1, 0));
		var ally = Ai<RayAiAlly>(new Vector3(0, 1, 0), Vector3.forward);
		Game.Run(5);
		Assert.Null(ally.Target);
		// The enemy appears 100 units behind the ally after 5 steps without a target. The ally
		// must then find it and still keep within 8 units of the player at (10, 1, 0).
		var enemy = Dummy("Enemy", new Vector3(0, 1, -100));
		Game.Run(60);
		Assert.Equal(enemy.transform, ally.Target);
		Assert.True(Vector3.Distance(ally.transform.position, player.transform.position) < 8);
	}

	[Fact]
	public void RagdollsDropTheirWeaponPushTheirBodiesAndFade()
	{
		Arena();
		var doll = (GameObject)Object.Instantiate(Levels.RagDoll(), new Vector3(0, 2, 0), Quaternion.identity);
		var rag = (ViralRagdoll)doll.GetComponent(typeof(ViralRagdoll));
		var other = Levels.Make("Other", null, new Vector3(5, 2, 0));
		var gun = Levels.Make("OtherGun", other.transform);
		Levels.Add<Renderer>(other);
		Levels.Add<ViralToRagdoll>(other).weapon = gun.transform;
		// After 2 steps both the prefab ragdoll's weapon and the hand-built one must be detached
		// and given a Rigidbody and a BoxCollider. Both renderers must have started fading to an
		// alpha between 0.9 and 0.99.
		Game.Run(2);
		foreach (var weapon in new[] { rag.weapon, gun.transform })
		{
			Assert.Null(weapon.parent);
			Assert.NotNull(weapon.GetComponent(typeof(Rigidbody)));
			Assert.NotNull(weapon.GetComponent(typeof(BoxCollider)));
		}
		Assert.NotEqual(Vector3.zero, doll.rigidbody.angularVelocity);
		Assert.InRange(doll.renderer.material.color.a, 0.9f, 0.99f);
		Assert.InRange(other.renderer.material.color.a, 0.9f, 0.99f);
		Assert.Null(rag.ragCam.transform.parent);
		Assert.Equal(doll.transform, ((SmoothFollow)rag.ragCam.GetComponent(typeof(SmoothFollow))).target);
		Assert.True(Vector3.Dot(rag.ragCam.transform.forward, (doll.transform.position - rag.ragCam.transform.position).normalized) > 0.99f);
	}
}
