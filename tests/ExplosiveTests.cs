/*
 * Exercises explosives three ways: a launcher that charges and throws from per-type counts,
 * explosives placed in each mode, and a destroyable barrel that spawns an explosion. Explosion
 * builds the explosion prefab. Nade wraps it in a throwable, and Place drops a copy of one at a
 * point. Launcher puts a launcher holding a frag type and a smoke type into the survival level and
 * selects it. The tests then step frames with Game.Run and Host.Frame. They read the HUD text from
 * Host.Shown and count spawned objects by tag.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ExplosiveTests
{
	/// <summary>
	/// Counts live objects with the tag; Explosion and Nade set the Explosion, Chunk and Smoke tags
	/// so the tests can count what was spawned and what is gone.
	/// </summary>
	static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;

	// An explosion as a level has it: its light, fire, smoke and sound, and chunks that last a second.
	static GameObject Explosion()
	{
		var explosion = Levels.Prefab("Explosion");
		explosion.tag = "Explosion";
		Levels.Add<Light>(explosion);
		var system = Levels.Add<RayExplosionSystem>(explosion);
		system.Fire = Levels.Add<ParticleEmitter>(Levels.Make("Fire", explosion.transform));
		system.Smoke = Levels.Add<ParticleEmitter>(Levels.Make("Fumes", explosion.transform));
		system.explosionSound = Levels.Clip("boom");
		var chunk = Levels.Prefab("Chunk");
		chunk.tag = "Chunk";
		Levels.Add<ViralExplosionChunk>(chunk).Randomize = false;
		// The explosion system's chunk field holds a Rigidbody, so the chunk prefab is stored
		// through the Rigidbody added to it.
		system.chunk = Levels.Add<Rigidbody>(chunk);
		return explosion;
	}

	// A throwable explosive with a one-second fuse; smoke ones give Smoke-tagged puffs.
	static Rigidbody Nade(string name, nadeType mode)
	{
		var nade = Levels.Prefab(name);
		Levels.Add<SphereCollider>(nade).radius = 0.2f;
		var explosive = Levels.Add<RayExplosive>(nade);
		explosive.Mode = mode;
		// A timer of 1 is the one-second fuse; tests whose explosive must outlast the run raise it
		// to 10.
		explosive.timer = 1;
		explosive.hitSound = Levels.Clip("clink");
		explosive.Explosion = Explosion();
		explosive.Smoke = Levels.Effect("Puff", 1);
		explosive.Smoke.tag = "Smoke";
		return Levels.Add<Rigidbody>(nade);
	}

	static RayExplosive Place(nadeType mode, float x, float y = 0.2f)
	{
		// Instantiating the Rigidbody gives back the clone's Rigidbody, and the RayExplosive is
		// fetched from that clone. The default y of 0.2 equals the collider radius set in Nade.
		var nade = (Rigidbody)Object.Instantiate(Nade("Nade", mode), new Vector3(x, y, 0), Quaternion.identity);
		return (RayExplosive)nade.GetComponent(typeof(RayExplosive));
	}

	// The survival level with an explosives launcher in slot 3, selected.
	static RayExplosiveLauncher Launcher(bool neverEmpty, params int[] counts)
	{
		WeaponTests.Quiet();
		var launcher = WeaponTests.Slot<RayExplosiveLauncher>("Launcher");
		// ThrowPos sits one unit ahead of the launcher; the first test expects the thrown clone
		// 0.01 further along z one frame after release.
		launcher.ThrowPos = Levels.Make("ThrowPos", launcher.transform, new Vector3(0, 0, 1)).transform;
		launcher.Speed = 30;
		launcher.neverEmpty = neverEmpty;
		// The explosive array and counts match by index: counts[0] is for Frag and counts[1] for
		// Smoker.
		launcher.explosive = new[] { Nade("Frag", nadeType.frag), Nade("Smoker", nadeType.smoke) };
		launcher.counts = counts;
		WeaponTests.ScrollToThird();
		return launcher;
	}

	[Fact]
	public void HeldFire1ChargesAThrowThatTakesItsOwnRoundAndTheFragExplodesAfterItsFuse()
	{
		// Two frags and two smokers with neverEmpty off, so a throw has to lower its type's count.
		var launcher = Launcher(false, 2, 2);
		Assert.Contains("Frag", Host.Shown);
		Assert.Contains("Count:   2", Host.Shown);
		// The bracketed value shown starts at 10 and reads 60 after Fire1 is held for 60 frames.
		Assert.Contains("[10]", Host.Shown);
		Game.Run(60, "Fire1");
		Assert.Contains("[60]", Host.Shown);
		// The first frame without Fire1 throws: the clone appears just ahead of ThrowPos, moving
		// along z at the launcher's Speed of 30.
		Host.Frame("");
		var frag = GameObject.Find("Frag(Clone)");
		Assert.Equal(launcher.ThrowPos.position + new Vector3(0, 0, 0.01f), frag.transform.position);
		Assert.Equal(30, frag.rigidbody.velocity.z, 3);
		Host.Frame("x");
		// The count is still {2,2} 23 frames after the throw and is {1,2} two frames later, so the
		// round is taken some frames after release, not at it.
		Game.Run(23);
		Assert.Equal(new[] { 2, 2 }, launcher.counts);
		Game.Run(2);
		Assert.Equal(new[] { 1, 2 }, launcher.counts);
		// After 1 + 1 + 23 + 2 + 25 = 52 frames since the throw, the frag is gone and exactly one
		// explosion exists, just past its one-second fuse at 0.02 s a frame.
		Game.Run(25);
		Assert.False(frag);
		Assert.Equal(1, Count("Explosion"));
	}

	[Fact]
	public void XCyclesTheTypeNeverEmptyKeepsTheCountAndAnEmptyTypeThrowsNothing()
	{
		// With neverEmpty on, throwing the single frag leaves its count at 1. The smoke type, with
		// a count of 0, throws nothing.
		Launcher(true, 1, 0);
		Host.Frame("Fire1");
		Game.Run(30);
		Assert.Contains("Count:   1", Host.Shown);
		Host.Frame("x");
		Assert.Contains("2", Host.Shown);
		Assert.Contains("Smoker", Host.Shown);
		Host.Frame("Fire1");
		Host.Frame("");
		Assert.Null(GameObject.Find("Smoker(Clone)"));
		// A second x wraps from the last type back to the first.
		Host.Frame("x");
		Assert.Contains("Frag", Host.Shown);
	}

	[Fact]
	public void EachModeGoesOffByItsOwnRuleAndAnExplosionSetsOffItsNeighbours()
	{
		WeaponTests.Quiet();
		Place(nadeType.smoke, 10);
		var impact = Place(nadeType.Impact, 20, 3);
		var chained = Place(nadeType.frag, 22);
		// With a 10 s fuse, the frag at x 22 can only be gone within this run if the impact
		// explosive two units away sets it off.
		chained.timer = 10;
		var capped = Place(nadeType.Impact, 30, 3);
		// Without gravity the capped explosive never lands. It is still there after 106 frames and
		// gone after 156, around the 150 frames that timeCap 3 takes.
		capped.Gravity = false;
		capped.timeCap = 3;
		var remote = Place(nadeType.remoteMine, -20);
		var mine = Place(nadeType.proxMine, -10);
		// A trigger collider is added to the proximity mine. The walker starts 8 units ahead of it
		// and moves toward it at 5 units a second.
		Levels.Add<SphereCollider>(mine.gameObject).isTrigger = true;
		var walker = WeaponTests.Target("Enemy", new Vector3(-10, 0.5f, 8), 1);
		walker.rigidbody.velocity = new Vector3(0, 0, -5);
		var crate = Levels.Make("Crate", null, new Vector3(-30, 0.5f, 0));
		Levels.Add<BoxCollider>(crate);
		var sticky = Place(nadeType.frag, -30, 3);
		// The sticky frag is dropped onto the crate; its 10 s fuse keeps it alive long enough to
		// check that the crate became its parent.
		sticky.sticky = true;
		sticky.timer = 10;
		Game.Run(30);
		Assert.True(remote && impact && mine);
		Host.Frame("Fire3");
		Assert.False(remote);
		Game.Run(15);
		Assert.False(impact);
		Assert.False(chained);
		// The smoke explosive has shown no puffs after 46 frames and ten after 56.
		Assert.Equal(0, Count("Smoke"));
		Game.Run(10);
		Assert.Equal(10, Count("Smoke"));
		Assert.Equal(crate.transform, sticky.transform.parent);
		Game.Run(50);
		Assert.False(mine);
		Assert.True(capped);
		Game.Run(50);
		Assert.False(capped);
		Assert.DoesNotContain(Host.Log, line => line.StartsWith("Error"));
	}

	[Fact]
	public void RayDestroySpawnsAnExplosionThatDimsSoundsThrowsChunksAndHurtsByDistance()
	{
		WeaponTests.Quiet();
		// Targets 1.5, 3.5 and 7 units from the barrel on x. The first two lose 8 and 3 life and
		// are pushed 1.12 and 0.24 along x, while the third is untouched: the harm falls with
		// distance.
		var near = WeaponTests.Target("Enemy", new Vector3(1.5f, 1, 30), 1);
		var far = WeaponTests.Target("Enemy", new Vector3(3.5f, 1, 30), 1);
		var outside = WeaponTests.Target("Enemy", new Vector3(7, 1, 30), 1);
		var barrel = Levels.Add<RayDestroy>(Levels.Make("Barrel", null, new Vector3(0, 1, 30)));
		barrel.explode = true;
		barrel.Explosion = Explosion();
		// No explosion exists through 45 frames; one appears on the next frame with light
		// intensity 5. Six frames later the light is down to 4 and the barrel is destroyed.
		Game.Run(45);
		Assert.Equal(0, Count("Explosion"));
		Host.Frame("");
		var explosion = GameObject.FindWithTag("Explosion");
		Assert.Equal(5, explosion.light.intensity);
		Assert.True(barrel);
		Game.Run(6);
		Assert.False(barrel);
		Assert.Equal(4, explosion.light.intensity);
		Assert.True(explosion.audio.isPlaying);
		Assert.Equal(25, Count("Chunk"));
		Assert.Equal(new[] { 492, 497, 500 }, new[] { near.Life, far.Life, outside.Life });
		Assert.Equal(new[] { 1.12f, 0.24f, 0 }, new[] { near, far, outside }.Select(target => (float)System.Math.Round(target.rigidbody.velocity.x, 3)));
		// The 25 chunks are gone 50 frames later, and the explosion itself after another 100.
		Game.Run(50);
		Assert.Equal(0, Count("Chunk"));
		Game.Run(100);
		Assert.Equal(0, Count("Explosion"));
	}
}
