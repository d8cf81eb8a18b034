/*
 * Builds small scenes for doors, switches, automatic doors, destroyable objects, timed
 * destruction, a flickering light and model spots, then steps the engine and asserts on positions,
 * flags, played clips and object lifetime. Lock is the shared fixture: a central lock with two
 * sliding leaves, which the switch and automatic-door tests drive indirectly. Use simulates one
 * press of the use button, and the step counts pace each test against timers and cooldowns.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : SceneTest
{
	/// <summary>
	/// Places two leaves under one root at local x -1 and 1, each closed at its start position and
	/// open at three times its side, so open leaves sit at -3 and 3.
	/// </summary>
	public static door_central_lock_script Lock(int code, bool locked = true)
	{
		var root = Obj("Lock", new Vector3(0, 0, 10));
		var lockScript = root.AddComponent<door_central_lock_script>();
		lockScript.doors = new[] { -1, 1 }.Select(side =>
		{
			var leaf = Box("Leaf", new Vector3(side, 1.5f, 0), new Vector3(2, 3, 0.2f), "Door", 9, false, root.transform);
			leaf.AddComponent<AudioSource>().clip = new AudioClip("slide", 1);
			var door = leaf.AddComponent<door_script>();
			door.referencePoint = door.closePoint = Obj("Closed", new Vector3(side, 1.5f, 0), "Untagged", root.transform).transform;
			door.openPoint = Obj("Open", new Vector3(side * 3, 1.5f, 0), "Untagged", root.transform).transform;
			return leaf;
		}).ToArray();
		lockScript.code = code;
		lockScript.isLocked = locked;
		return lockScript;
	}

	/// <summary>
	/// Rounds to three decimals so a leaf that has nearly reached its target compares equal to the
	/// exact expected value.
	/// </summary>
	static float[] LeavesX(door_central_lock_script lockScript) { return lockScript.doors.Select(d => (float)System.Math.Round(d.transform.localPosition.x, 3)).ToArray(); }

	[Fact]
	public void UnlockedDoorsOpenAndCloseAllTheirLeavesWithSound()
	{
		var doors = Lock(7);
		// The first step runs before any call on the lock.
		Engine.Step();
		doors.unlock();
		doors.use();
		Engine.Step(60);
		Assert.Equal(new[] { -3f, 3f }, LeavesX(doors));
		Assert.Equal("slide", doors.doors[0].audio.played.Single().name);
		doors.use();
		Engine.Step(60);
		Assert.False(doors.isOpen);
		Assert.Equal(new[] { -1f, 1f }, LeavesX(doors));
	}

	[Fact]
	public void ALockedDoorStaysShutAndCodeMinus1NeverUnlocks()
	{
		// Lock code -1 is expected to refuse unlock, so both open calls leave the leaves at their
		// closed x values.
		var doors = Lock(-1);
		Engine.Step();
		doors.open();
		doors.unlock();
		doors.open();
		Engine.Step(60);
		Assert.True(doors.isLocked);
		Assert.False(doors.isOpen);
		Assert.Equal(new[] { -1f, 1f }, LeavesX(doors));
	}

	door_switch_script Switch(door_central_lock_script doors)
	{
		// Placed at the player's spawn point, so the player is within range without moving.
		var button = Box("Switch", new Vector3(0, 1, 8), new Vector3(2, 2, 2), "Untagged", 0, true).AddComponent<door_switch_script>();
		button.gameObject.AddComponent<AudioSource>();
		button.central_locker = doors;
		button.access_denied_sound = new AudioClip("denied", 1);
		button.access_granted_sound = new AudioClip("granted", 1);
		return button;
	}

	/// <summary>
	/// Holds the button for exactly one step and releases it, so each call counts as one separate
	/// press.
	/// </summary>
	static void Use() { Input.SetButton("Use Key", true); Engine.Step(); Input.SetButton("Use Key", false); }

	[Fact]
	public void UseAtASwitchOpensAndClosesAnUnlockedDoor()
	{
		Floor();
		var rig = Player(new Vector3(0, 1, 8));
		var doors = Lock(7, false);
		Switch(doors);
		Engine.Step(3);
		Assert.True(rig.hud.Use.enabled);
		Use();
		Assert.True(doors.isOpen);
		Engine.Step(60);
		Use();
		Assert.False(doors.isOpen);
	}

	[Fact]
	public void ALockedSwitchWantsTheRightKeyAndWaitsItsCooldown()
	{
		Floor();
		var rig = Player(new Vector3(0, 1, 8));
		var doors = Lock(7);
		var button = Switch(doors);
		// Assigning inventory slot 2 to the key object is what puts the key in the player's hands.
		var key = Pickup("Key", 3, Vector3.zero).gameObject.AddComponent<key_script>();
		Engine.Step();
		// No key held: the first denied clip.
		Use();
		Engine.Step(60);
		rig.data.inventory[2] = key.gameObject;
		key.code = 3;
		// Wrong code 3: the second denied clip.
		Use();
		key.code = 7;
		// The right code, but pressed inside the cooldown of the previous attempt, so it plays
		// nothing, which is why only two clips are expected.
		Use();
		Assert.Equal(new[] { "denied", "denied" }, button.audio.played.Select(c => c.name));
		Engine.Step(60);
		// After 60 more steps the cooldown has passed, and the same key unlocks and opens in one
		// press.
		Use();
		Assert.Equal("granted", button.audio.played.Last().name);
		Assert.False(doors.isLocked);
		Assert.True(doors.isOpen);
	}

	[Fact]
	public void AnAutomaticDoorOpensForThePlayerAndClosesWhenItLeaves()
	{
		var rig = Player(new Vector3(0, 1, 0));
		var doors = Lock(7, false);
		// The trigger box is centred at z 10, so a player at z 0 or z 20 is outside it and a
		// player at z 9 is inside.
		Box("Auto", new Vector3(0, 1, 10), new Vector3(4, 2, 6), "Untagged", 0, true).AddComponent<door_auto_script>().central_locker = doors;
		Engine.Step(2);
		Assert.False(doors.isOpen);
		rig.player.transform.position = new Vector3(0, 1, 9);
		Engine.Step();
		Assert.True(doors.isOpen);
		rig.player.transform.position = new Vector3(0, 1, 20);
		Engine.Step();
		Assert.False(doors.isOpen);
	}

	[Fact]
	public void ADestroyableFadesAndGoesAfterItsDelayOnceItsHpIsGone()
	{
		var crate = Obj("Crate", Vector3.zero);
		crate.AddComponent<Renderer>();
		var lid = Obj("Lid", Vector3.zero, "Untagged", crate.transform).AddComponent<Renderer>();
		var target = crate.AddComponent<destroyable_object_script>();
		target.hp = 2;
		target.dellay = 0.5f;
		target.fadeTime = 0.2f;
		Engine.Step();
		target.getHit(1);
		// With 1 of 2 hp left, the crate survives, but the script is expected to have disabled
		// itself.
		Engine.Step(30);
		Assert.True(crate && !target.enabled);
		target.getHit(1);
		Engine.Step(30);
		Assert.True(crate);
		// Mid-fade, the alpha lies strictly between opaque and clear, and the child renderer fades
		// in step with the root.
		Assert.InRange(crate.renderer.material.color.a, 0.2f, 0.8f);
		Assert.Equal(crate.renderer.material.color.a, lid.material.color.a);
		Engine.Step(10);
		Assert.False(crate);
	}

	[Fact]
	public void ADestroyableWithoutADelayGoesAtOnceOrOnceItHasFaded()
	{
		var target = Obj("Crate", Vector3.zero).AddComponent<destroyable_object_script>();
		var fading = Obj("Vase", Vector3.zero).AddComponent<destroyable_object_script>();
		fading.fadeTime = 0.5f;
		Engine.Step();
		target.getHit(1);
		fading.getHit(1);
		Engine.Step();
		Assert.False(target);
		// Without a delay, a 0.5 fadeTime is expected to finish within these 25 further steps.
		Engine.Step(25);
		Assert.False(fading);
	}

	[Fact]
	public void DestroyAfterTimeDestroysItsObjectAfterItsRandomisedTime()
	{
		var timed = Obj("Shell", Vector3.zero).AddComponent<DestroyAfterTimeScript>();
		timed.destroyAfterTime = 1;
		timed.destroyAfterTimeRandomization = 0.5f;
		Engine.Step();
		// The randomisation adds up to 0.5 to the base time of 1 during the first step.
		Assert.InRange(timed.destroyAfterTime, 1, 1.5f);
		// Converts seconds to steps at 50 per second and stops two steps short, so the object must
		// still exist.
		Engine.Step((int)(timed.destroyAfterTime * 50) - 2);
		Assert.True(timed);
		Engine.Step(2);
		Assert.False(timed);
	}

	[Fact]
	public void TheTvEffectFlickersItsLightsRangeAndSpotAngle()
	{
		var lamp = Obj("TV", Vector3.zero).AddComponent<Light>();
		lamp.range = 30;
		lamp.spotAngle = 140;
		lamp.gameObject.AddComponent<testTVeffect>();
		Engine.Step();
		// One step raises both values by 1, and ten more steps are expected to bring them to 25
		// and 131.
		Assert.Equal(new[] { 31f, 141f }, new[] { lamp.range, lamp.spotAngle });
		Engine.Step(10);
		Assert.Equal(new[] { 25f, 131f }, new[] { lamp.range, lamp.spotAngle });
		Engine.Step(50);
		Assert.True(lamp.range > 25 && lamp.spotAngle > 131);
	}

	[Fact]
	public void AModelSpotMovesItsObjectUnderItsParent()
	{
		var spot = Obj("Spot", new Vector3(5, 0, 0));
		var model = Obj("Model", new Vector3(1, 0, 0)).AddComponent<model_spot_script>();
		model.modelSpotParent = spot.transform;
		Engine.Step();
		Assert.Same(spot.transform, model.transform.parent);
		// Reparenting keeps the model's world position of (1, 0, 0) rather than moving it to the
		// spot.
		Assert.Equal(new Vector3(1, 0, 0), model.transform.position);
	}
}
