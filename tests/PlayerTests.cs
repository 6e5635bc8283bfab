/*
 * Tests the player in the survival level: walking, turning and jumping; the speeds of run, aim and
 * crouch with their footstep rates; pushing rigidbodies; stopping under timeScale 0; camera offset
 * and bobbing; damage, death and the ragdoll; regeneration and fall damage; and the crosshair.
 * Walk replays 60 frames of forward input with a button held and counts the frames in which the
 * one-frame step clip plays. Bar reads the first bracketed HUD string, the health bar.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	static GameObject Player() => GameObject.Find("Player");
	static Vector3 Position() => Player().transform.position;
	static PlayerHP Health() => Game.Get<PlayerHP>("Player");
	static string Bar() => Host.Shown.First(s => s.StartsWith("["));

	// The survival level after 60 frames of walking forward with the buttons held: how far the
	// player got, and how many frames a one-frame footstep sound played.
	static (float distance, int steps) Walk(string buttons)
	{
		Game.Load("FPXPro");
		// The step clip is 0.02 s long, one frame, so steps counts the frames in which a step
		// sounds.
		Health().FootSteps = new[] { new AudioClip("step", 0.02f) };
		int steps = 0;
		for (int i = 0; i < 60; i++)
		{
			Host.Frame("Vertical=1 " + buttons);
			if (Player().audio.isPlaying) steps++;
		}
		return (Position().z, steps);
	}

	[Fact]
	public void InputWalksTurnsAndJumpsThePlayer()
	{
		Game.Load("FPXPro");
		var model = GameObject.Find("RifleModel").transform;
		// The rifle model's rest position is set here, and after 30 frames of walking it must
		// still be within 0.03 of it.
		var rest = model.localPosition = new Vector3(0, -0.2f, 0.3f);
		Game.Run(30, "Vertical=1");
		Assert.InRange(Position().z, 2, 4);
		Assert.True(Vector3.Distance(rest, model.localPosition) < 0.03f);
		// Two frames of mouse input turn the player 30 degrees in yaw and tilt the camera 30
		// degrees in pitch.
		Game.Run(2, "Mouse_X=1 Mouse_Y=-1");
		Assert.Equal(30, Player().transform.rotation.eulerAngles.y, 1);
		Assert.Equal(30, Camera.main.transform.rotation.eulerAngles.x, 1);
		Host.Frame("Jump");
		Game.Run(10);
		Assert.True(Position().y > 2.5f);
	}

	[Fact]
	public void RunIsFasterCrouchAndAimSlowerEachWithItsFootstepRate()
	{
		var walk = Walk("");
		var run = Walk("Run");
		var aim = Walk("Sights");
		var crouch = Walk("Crouch");
		Assert.True(run.distance > walk.distance && aim.distance < walk.distance && crouch.distance < walk.distance);
		// Out of 60 frames, steps sound 3 times walking, 6 running, 2 aiming and 3 crouching. The
		// crouch walk ends with the controller 2 high and the player at y 1.
		Assert.Equal(new[] { 3, 6, 2, 3 }, new[] { walk.steps, run.steps, aim.steps, crouch.steps });
		Assert.InRange(Game.Get<CharacterController>("Player").height, 2, 2.1f);
		Assert.InRange(Position().y, 1, 1.05f);
		Host.Frame("");
		// A Crouch press after a free frame stands the player up: within 25 frames the height is
		// back to 4 and y to 2.
		Host.Frame("Crouch");
		Game.Run(25);
		Assert.Equal(4, Game.Get<CharacterController>("Player").height);
		Assert.Equal(2, Position().y, 2);
	}

	[Fact]
	public void PushingPausingCamOffsetAndCamBobber()
	{
		Game.Load("FPXPro");
		var crates = new[] { 5, 20 }.Select(mass =>
		{
			// A 5-mass crate at x -0.5 and a 20-mass crate at x 0.5. Walking pushes the light one
			// past z 4, while the heavy one stays at 3.
			var crate = Levels.Make("Crate", null, new Vector3(mass == 5 ? -0.5f : 0.5f, 0.5f, 3));
			Levels.Add<BoxCollider>(crate);
			Levels.Add<Rigidbody>(crate).mass = mass;
			return crate.transform;
		}).ToArray();
		Game.Run(40, "Vertical=1");
		Assert.True(crates[0].position.z > 4);
		Assert.Equal(3, crates[1].position.z);

		Vector3 before = Position();
		// With timeScale 0, ten frames of strafe and jump input leave the player where he was.
		Time.timeScale = 0;
		Game.Run(10, "Horizontal=1 Jump");
		Assert.Equal(before, Position());
		Time.timeScale = 1;

		// camOffset 2 keeps the camera 2 above the player. Fifty idle frames under the added
		// CamBobber drift both look rotations by small amounts.
		Game.Get<PlayerController>("Player").camOffset = 2;
		var bobber = Levels.Add<CamBobber>(Camera.main.gameObject);
		bobber.lookX = Game.Get<MouseLook>("Player");
		bobber.lookY = Game.Get<MouseLook>("Main Camera");
		Game.Run(50);
		Assert.Equal(Position().y + 2, Camera.main.transform.position.y, 1);
		Assert.InRange(bobber.lookY.rotationY, 0.22f, 0.24f);
		Assert.InRange(bobber.lookX.rotationX, 0.14f, 0.16f);
	}

	[Fact]
	public void DamageHurtsThePlayerAndAtZeroTheRagDollTakesHisPlace()
	{
		Game.Load("FPXPro");
		var splats = Game.Get<GUITexture>("Splats");
		Game.Run(1);
		Player().SendMessage("ApplyDamage", 30);
		// A hit sets the blood splats to full alpha, and they fade below 0.3 within 50 frames.
		Assert.Equal(1, splats.color.a);
		Assert.True(Player().audio.isPlaying);
		Game.Run(50);
		Assert.Equal(" Health", Host.Shown[Host.Shown.IndexOf("[70]") + 1]);
		Assert.True(splats.color.a < 0.3f);
		// Weapons is detached from the player so that finding nothing afterwards shows it was
		// destroyed on death, not carried off with him.
		GameObject.Find("Weapons").transform.parent = null;
		Player().SendMessage("ApplyDamage", 70);
		Game.Run(1);
		Assert.Contains("dead", Host.Shown);
		Game.Run(1);
		// "dead" is shown one frame before PlayerHP.dead is set. The Player tag then belongs to
		// the ragdoll clone, which RagCam follows.
		Assert.True(PlayerHP.dead);
		Assert.Null(GameObject.Find("Weapons"));
		var doll = GameObject.FindWithTag("Player").transform;
		Assert.Equal("RagDoll(Clone)", doll.name);
		Assert.Equal(doll, ((SmoothFollow)GameObject.Find("RagCam").GetComponent(typeof(SmoothFollow))).target);
	}

	[Fact]
	public void HealthBoxRegenerationHeartbeatAndFallDamage()
	{
		Game.Load("FPXPro");
		Health().Regenerate = true;
		Health().RegenTime = 1;
		Health().RegenSpeed = 0.1f;
		Game.Run(1);
		Player().SendMessage("ApplyDamage", 85);
		Game.Run(40);
		// Health sits at 15 with the heartbeat clip 40 frames after the hit. Thirty frames later
		// it has regenerated to 18.
		Assert.Equal("[15]", Bar());
		Assert.Equal("heartbeat", Player().audio.clip.name);
		Game.Run(30);
		Assert.Equal("[18]", Bar());
		Player().SendMessage("HealthBox", 100);
		Game.Run(5);
		Assert.Equal("health", Player().audio.clip.name);
		// A health box of 100 fills the bar to 100, and it stays there for ten frames.
		for (int i = 0; i < 10; i++, Host.Frame(""))
			Assert.Equal("[100]", Bar());

		// The floor box spans y 49 to 50. From 6 the player starts below it and lands unhurt; from
		// 62 he lands on it and loses 4.
		foreach (var (height, bar) in new[] { (6, "[100]"), (62, "[96]") })
		{
			Game.Load("FPXPro");
			Levels.Add<BoxCollider>(Levels.Make("Floor", null, new Vector3(0, 49.5f, 0))).size = new Vector3(10, 1, 10);
			Player().transform.position = new Vector3(0, height, 0);
			Game.Run(80);
			Assert.Equal(bar, Bar());
		}
	}

	[Fact]
	public void TheCrossHairGrowsWhileMovingOrShootingHidesWhileAimingAndReddensOnEnemies()
	{
		Game.Load("FPXPro");
		var cross = Game.Get<GUITexture>("CrossHair");
		Game.Run(40);
		// At rest the crosshair is centred, 48 wide and green. Walking widens it to 120–128, and
		// firing while walking takes it past 140.
		Assert.Equal(new Vector3(0.5f, 0.5f, 0), cross.transform.position);
		Assert.Equal(48, cross.pixelInset.width, 0);
		Assert.Equal(Color.green, cross.color);
		Game.Run(20, "Vertical=1");
		Assert.InRange(cross.pixelInset.width, 120, 128);
		Game.Run(5, "Vertical=1 Fire1");
		Assert.True(cross.pixelInset.width > 140);
		Host.Frame("Sights");
		// Aiming or running hides the crosshair.
		Assert.False(cross.enabled);
		Host.Frame("Run");
		Assert.False(cross.enabled);
		// An Enemy-tagged box 10 ahead at eye height shows the crosshair again and turns it red.
		Levels.Add<BoxCollider>(Levels.Make("Foe", null, Position() + new Vector3(0, 0.5f, 10), "Enemy"));
		Host.Frame("");
		Assert.True(cross.enabled);
		Assert.Equal(Color.red, cross.color);
	}
}
