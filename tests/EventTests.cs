/*
 * Checks the scripted event system. An Event_controller passes one activation to its sound, shake,
 * spawn, set-active and unlock parts and to the player's stress, blur and dialog, then later fires
 * its delayed parts. The enter, stay and wait triggers decide when a controller on the same object
 * fires, and each part script is also tested alone. Every test starts with the player at the
 * origin, builds hidden objects or parts, then calls Activate or moves the player. It then steps
 * the engine and checks what became active, what played, and what was destroyed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EventTests : SceneTest
{
	Rig rig;
	public EventTests() { Floor(); rig = Player(new Vector3(0, 1, 0)); }

	/// <summary>
	/// Objects start inactive so that an event activating them can be observed.
	/// </summary>
	static GameObject Hidden(string name) { var obj = Obj(name, Vector3.zero); obj.SetActive(false); return obj; }

	static Event_controller Controller(bool oneTimeOnly)
	{
		var controller = Obj("Event", Vector3.zero).AddComponent<Event_controller>();
		controller.oneTimeOnly = oneTimeOnly;
		return controller;
	}

	Sound_event_script Sound(bool loop, float duration, bool oneTimeOnly, PlayAtEnum playAt)
	{
		// The sound object sits at (9, 0, 9) while playCoords is (3, 0, 3), so where it ends up
		// reveals the playAt mode.
		var sound = Obj("Sound", new Vector3(9, 0, 9)).AddComponent<Sound_event_script>();
		sound.gameObject.AddComponent<AudioSource>();
		sound.audioSound = new AudioClip("creak", 1);
		sound.loop = loop;
		sound.duration = duration;
		sound.oneTimeOnly = oneTimeOnly;
		sound.playAt = playAt;
		sound.playCoords = new Vector3(3, 0, 3);
		return sound;
	}

	Spawn_event_script Spawner(DurationType type, int duration)
	{
		var spawner = Obj("Spawner", new Vector3(5, 0, 5)).AddComponent<Spawn_event_script>();
		// Two different prefabs show the order in which spawns cycle through the list.
		spawner.enemies = new[] { "A", "B" }.Select(name => Engine.MakePrefab(Obj(name, Vector3.zero, "Spawned"))).ToArray();
		spawner.spawnedAllwaysVisible = false;
		spawner.spawnColdown = 0.35f;
		spawner.durationType = type;
		spawner.duration = duration;
		return spawner;
	}

	[Fact]
	public void AnEventFiresItsPartsAtOnceAndItsDelayedPartsAfterItsDelay()
	{
		var controller = Controller(true);
		var sound = Sound(false, 0, true, PlayAtEnum.Spot);
		var shake = Obj("Shake", Vector3.zero).AddComponent<Shake_event_script>();
		shake.duration = 3;
		var spawner = Spawner(DurationType.LimitTime, 3);
		var lights = Hidden("Lights");
		var later = Hidden("Later");
		var (door, laterDoor) = (WorldTests.Lock(1), WorldTests.Lock(2));
		controller.audioEvents = new[] { sound };
		controller.shakeEvents = new[] { shake };
		controller.spawnEvents = new[] { spawner };
		controller.setActiveEvents = new[] { lights };
		// door must unlock at once, while laterDoor stays locked until the delayed parts run.
		controller.doorsToUnlock = new[] { door };
		controller.stressTime = controller.stressCameraTime = 1;
		controller.dialogDescription = "The lights!";
		// With a delay of 1, the delayed parts have not run after 95 steps but have after 105, and
		// by then the one-time controller has been destroyed.
		controller.dellay = 1;
		controller.setActiveEventsDellayed = new[] { later };
		controller.doorsToUnlockDellayed = new[] { laterDoor };
		controller.dialogDescriptionDellayed = "Too late.";
		Engine.Step();
		controller.Activate();
		Assert.True(sound.audio.isPlaying && shake.enabled && spawner.enabled && lights.activeSelf);
		Assert.False(door.isLocked);
		Assert.Equal(mindState.Stressed, rig.input.currentState);
		Assert.True(rig.look.isBlurActive);
		Assert.Equal("The lights!", rig.dialog.currentMessage);
		Assert.True(laterDoor.isLocked);
		Engine.Step(95);
		Assert.True(controller && !later.activeSelf);
		Engine.Step(10);
		Assert.True(later.activeSelf);
		Assert.False(laterDoor.isLocked);
		Assert.Equal("Too late.", rig.dialog.currentMessage);
		Assert.False(controller);
	}

	[Fact]
	public void AOneTimeEventFiresOnceAndGoesWhileARepeatingOneStays()
	{
		foreach (var once in new[] { true, false })
		{
			var controller = Controller(once);
			var lights = Hidden("Lights");
			controller.setActiveEvents = new[] { lights };
			Engine.Step();
			controller.Activate();
			// Hiding the lights between two activations shows whether the second call acts: a
			// one-time controller ignores it and is gone after the next step, while a repeating
			// one relights them and stays.
			lights.SetActive(false);
			controller.Activate();
			Engine.Step();
			Assert.Equal(!once, lights.activeSelf);
			Assert.Equal(!once, (bool)controller);
		}
	}

	[Fact]
	public void ThePlayerEnteringAnOnEnterTriggerActivatesIt()
	{
		var trigger = Box("Trigger", new Vector3(0, 1, 5), new Vector3(4, 2, 1), "Untagged", 0, true);
		trigger.AddComponent<Event_controller>().dialogDescription = "Footsteps.";
		trigger.AddComponent<OnEnter_event_trigger_script>().startUpEvent = true;
		// A trigger without startUpEvent is deactivated at start; the enabled one fires only after
		// the player moves inside it.
		var dormant = Box("Dormant", new Vector3(0, 1, 5), Vector3.one, "Untagged", 0, true).AddComponent<OnEnter_event_trigger_script>();
		Engine.Step();
		Assert.False(dormant.gameObject.activeSelf);
		Assert.Equal("", rig.dialog.currentMessage);
		rig.player.transform.position = new Vector3(0, 1, 5);
		Engine.Step();
		Assert.Equal("Footsteps.", rig.dialog.currentMessage);
	}

	OnStay_event_trigger_script Stay(resetOnLeaveType reset, Vector3 position)
	{
		var trigger = Box("Stay", position, new Vector3(2, 2, 2), "Untagged", 0, true);
		trigger.AddComponent<Event_controller>().setActiveEvents = new[] { Hidden("Lights") };
		var stay = trigger.AddComponent<OnStay_event_trigger_script>();
		// needUseToStart requires holding the Use key inside the trigger before the one-second
		// timer runs.
		stay.startUpEvent = stay.needUseToStart = true;
		stay.timeToActivate = 1;
		stay.resetOnLeave = reset;
		return stay;
	}

	[Fact]
	public void StayingInAnOnStayTriggerAfterUseActivatesItInTime()
	{
		var stay = Stay(resetOnLeaveType.FullReset, new Vector3(0, 1, 0));
		var lights = stay.GetComponent<Event_controller>().setActiveEvents[0];
		Engine.Step(60);
		// After 60 steps the use prompt shows but nothing has fired; holding Use fires the event
		// between 45 and 55 steps later.
		Assert.True(rig.hud.isNearUse);
		Assert.False(lights.activeSelf);
		Input.SetButton("Use Key", true);
		Engine.Step(45);
		Assert.False(lights.activeSelf);
		Engine.Step(10);
		Assert.True(lights.activeSelf);
	}

	[Fact]
	public void LeavingAnOnStayTriggerResetsAsItsResetOnLeaveSays()
	{
		var kinds = new[] { resetOnLeaveType.FullReset, resetOnLeaveType.UseToStartReset, resetOnLeaveType.None };
		var stays = kinds.Select(kind => Stay(kind, new Vector3(0, 1, 0))).ToList();
		Input.SetButton("Use Key", true);
		Engine.Step(20);
		Input.SetButton("Use Key", false);
		rig.player.transform.position = new Vector3(20, 1, 20);
		Engine.Step(2);
		// After leaving, FullReset clears both started and the timer, UseToStartReset clears only
		// started, and None keeps both.
		Assert.Equal(new[] { false, false, true }, stays.Select(s => s.started));
		Assert.Equal(new[] { false, true, true }, stays.Select(s => s.waitToActivate > 0));
		Assert.False(rig.hud.isNearUse);
	}

	[Fact]
	public void AnOnWaitTriggerStartedByThePlayerActivatesAfterItsTime()
	{
		var trigger = Box("Wait", new Vector3(0, 1, 0), new Vector3(2, 2, 2), "Untagged", 0, true);
		var lights = Hidden("Lights");
		trigger.AddComponent<Event_controller>().setActiveEvents = new[] { lights };
		var wait = trigger.AddComponent<OnWait_event_trigger_script>();
		wait.startUpEvent = true;
		wait.timeToActivate = 1;
		Engine.Step(3);
		// Once started, the wait trigger keeps counting after the player leaves and fires about
		// one second after it started.
		rig.player.transform.position = new Vector3(20, 1, 20);
		Engine.Step(45);
		Assert.True(wait.started && !lights.activeSelf);
		Engine.Step(10);
		Assert.True(lights.activeSelf);
	}

	[Fact]
	public void ASoundEventPlaysAtThePlayerUntilItsClipEndsThenGoes()
	{
		var sound = Sound(false, 0, true, PlayAtEnum.AttachedPlayer);
		Engine.Step();
		sound.Activate();
		// AttachedPlayer parents the sound to the player at the player's position; the one-second
		// clip is still playing after 45 steps, and the one-time sound is destroyed by 55.
		Assert.Same(rig.player.transform, sound.transform.parent);
		Assert.Equal(rig.player.transform.position, sound.transform.position);
		Engine.Step(45);
		Assert.True(sound.audio.isPlaying);
		Engine.Step(10);
		Assert.False(sound);
	}

	[Fact]
	public void ALoopingSoundWithADurationStopsAfterItAndARefreshingOneStays()
	{
		// A looping, repeating sound with duration 2 plays at (3, 0, 3), then stops and disables
		// itself but survives, with waitToDisable back at 0 for its next activation.
		var sound = Sound(true, 2, false, PlayAtEnum.Vector3Pos);
		Engine.Step();
		sound.Activate();
		Assert.Equal(new Vector3(3, 0, 3), sound.transform.position);
		Engine.Step(95);
		Assert.True(sound.audio.isPlaying);
		Engine.Step(10);
		Assert.False(sound.audio.isPlaying || sound.enabled);
		Assert.True(sound);
		Assert.Equal(0, sound.waitToDisable);
	}

	[Fact]
	public void AShakeEventShakesTheCameraForItsDuration()
	{
		var shake = Obj("Shake", Vector3.zero).AddComponent<Shake_event_script>();
		shake.duration = 1;
		Engine.Step();
		// Shaking moves the camera's local x, and the one-second shake destroys itself within 55
		// steps.
		float still = rig.look.transform.localPosition.x;
		shake.Activate();
		Engine.Step(10);
		Assert.NotEqual(still, rig.look.transform.localPosition.x);
		Engine.Step(45);
		Assert.False(shake);
	}

	[Fact]
	public void ASpawnEventSpawnsItsEnemiesInTurnUntilItsTimeIsOut()
	{
		var spawner = Spawner(DurationType.LimitTime, 1);
		Engine.Step();
		spawner.Activate();
		Engine.Step(60);
		var spawned = GameObject.FindGameObjectsWithTag("Spawned");
		// A one-second limit with a 0.35 cooldown is expected to yield three spawns, A, B, A, all
		// at the spawner's position, after which the spawner is destroyed.
		Assert.Equal(new[] { "A(Clone)", "B(Clone)", "A(Clone)" }, spawned.Select(g => g.name));
		Assert.All(spawned, g => Assert.Equal(new Vector3(5, 0, 5), g.transform.position));
		Assert.False(spawner);
	}

	[Fact]
	public void LimitSpawnsStopsAfterItsNumberOfSpawns()
	{
		var spawner = Spawner(DurationType.LimitSpawns, 2);
		// A repeating spawner with a limit of two spawns stops by disabling itself rather than
		// being destroyed.
		spawner.oneTimeOnly = false;
		Engine.Step();
		spawner.Activate();
		Engine.Step(60);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Spawned").Length);
		Assert.True(spawner && !spawner.enabled);
	}

	[Fact]
	public void SetActiveEventsActivateAtOnceAndAfterATime()
	{
		var setActive = Obj("Set active", Vector3.zero).AddComponent<SetActive_event_script>();
		setActive.instantActivateObjs = new[] { Hidden("Now") };
		setActive.afterTimeActivateObjs = new[] { Hidden("Later") };
		setActive.timeToActivate = 0.5f;
		Engine.Step();
		setActive.Activate();
		Assert.True(setActive.instantActivateObjs[0].activeSelf);
		// With timeToActivate 0.5 the delayed object is still hidden after 20 steps and active
		// after 30, and the one-time script is gone by then.
		Engine.Step(20);
		Assert.False(setActive.afterTimeActivateObjs[0].activeSelf);
		Engine.Step(10);
		Assert.True(setActive.afterTimeActivateObjs[0].activeSelf);
		Assert.False(setActive);
	}

	[Fact]
	public void AnUnlockEventUnlocksItsDoors()
	{
		var unlock = Obj("Unlock", Vector3.zero).AddComponent<Unlock_event_script>();
		unlock.doorsToUnlock = new[] { WorldTests.Lock(4), WorldTests.Lock(5) };
		Engine.Step();
		unlock.Activate();
		Assert.All(unlock.doorsToUnlock, door => Assert.False(door.isLocked));
	}
}
