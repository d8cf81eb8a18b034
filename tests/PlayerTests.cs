/*
 * Exercises the player rig on a floor whose top is at y 0: walking, crouching, looking, stress and
 * blur, weapons, pickups, flashlights, body animation, death, and carrying kit between levels.
 * Tests hold inputs through Input and Press, advance the engine, and assert on transforms, the
 * arms Animator, char_data_script and the weapon scripts. Held gives the player a weapon made at
 * eye height. NextLevel stands in for loading a level: it resets the engine and carries the
 * inventory strings over through PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest
{
	Rig rig;
	public PlayerTests() { Floor(); rig = Player(new Vector3(0, 1, 0)); }

	/// <summary>
	/// The button is released only after the given number of steps. The release is seen on the next
	/// step that runs.
	/// </summary>
	void Press(string button, int frames = 1) { Input.SetButton(button, true); Engine.Step(frames); Input.SetButton(button, false); }

	[Fact]
	public void WalkRunAndJumpAlongTheCameraYaw()
	{
		Engine.Step();
		// Setting both the target and current yaw to 90 turns the view at once, so forward input
		// carries the player along +x with z near 0.
		rig.look.yRotation = rig.look.currentYRotation = 90;
		Input.SetAxis("Vertical", 1);
		Engine.Step(50);
		float walked = rig.player.transform.position.x;
		Assert.InRange(walked, 5, 7);
		Assert.InRange(rig.player.transform.position.z, -0.1f, 0.1f);
		// Walking drives speedFloat on the arms Animator to 5.5.
		Assert.Equal(5.5f, rig.arms.GetFloat(rig.hash.speedFloat), 1);
		Input.SetButton("Sprint", true);
		Engine.Step(50);
		// Sprinting covers more than 9 units in 50 steps, against 5 to 7 when walking.
		Assert.True(rig.player.transform.position.x - walked > 9);
		Press("Jump", 10);
		Assert.False(rig.motor.grounded);
		Assert.True(rig.player.transform.position.y > 1.3f);
	}

	[Fact]
	public void CrouchButtonOrSomethingOverTheHeadKeepsThePlayerCrouched()
	{
		// Holding Crouch for 50 steps brings scale y and height down to 0.3. 50 steps after
		// release the player stands at 1 again.
		Press("Crouch", 50);
		Assert.Equal(0.3f, rig.player.transform.localScale.y, 2);
		Assert.Equal(0.3f, rig.player.transform.position.y, 2);
		Engine.Step(50);
		Assert.False(rig.motor.isCrouched);
		Assert.Equal(1, rig.player.transform.localScale.y, 2);
		Assert.Equal(1, rig.player.transform.position.y, 2);
		// The pipe spans z 5 to 45 and its underside is at y 1.6. The crouched player walks in to
		// z 8–9.5. After Crouch is released, the sphere touches the pipe and the player stays
		// crouched.
		Box("Pipe", new Vector3(0, 1.8f, 25), new Vector3(2, 0.4f, 40), "LevelParts", 9);
		Input.SetAxis("Vertical", 1);
		Press("Crouch", 150);
		Assert.InRange(rig.player.transform.position.z, 8, 9.5f);
		Engine.Step(50);
		Assert.True(rig.sphere.collisionDetected);
		Assert.True(rig.motor.isCrouched);
		Assert.Equal(0.3f, rig.player.transform.localScale.y, 1);
	}

	[Fact]
	public void MouseAndRightHalfDragsTurnTheViewWithPitchClampedAndAimNarrowsTheView()
	{
		// A yaw given to the player body before the first step is kept.
		rig.player.transform.rotation = Quaternion.Euler(0, 90, 0);
		Engine.Step();
		Assert.Equal(90, rig.player.transform.eulerAngles.y, 1);
		// Mouse X 2 for 10 steps turns the yaw from 90 to 190, 10 degrees a step. Mouse Y 10
		// drives pitch to its clamp at -90.
		Input.SetAxis("Mouse X", 2);
		Input.SetAxis("Mouse Y", 10);
		Engine.Step(10);
		Assert.Equal(190, rig.look.yRotation, 3);
		Assert.Equal(-90, rig.look.xRotation);
		Input.SetAxis("Mouse X", 0);
		// With aim ratio 0.4 and a target angle of 30, the field of view settles at 30 within 100
		// steps.
		rig.look.currentAimRacio = 0.4f;
		rig.look.currentTargetCameraAngle = 30;
		Engine.Step(100);
		Assert.Equal(190, rig.player.transform.eulerAngles.y, 1);
		Assert.Equal(30, rig.look.camera.fieldOfView, 1);
		// x 900 is in the right half of the screen, and a delta of 4 adds 8 degrees of yaw, from
		// 190 to 198.
		Input.SetTouches(new Touch { position = new Vector2(900, 300), deltaPosition = new Vector2(4, 0), phase = TouchPhase.Moved });
		Engine.Step();
		Assert.Equal(198, rig.look.yRotation, 3);
		Input.SetTouches();
		// With aim back at 1 and forward input, head bob moves the camera off x 0.
		rig.look.currentAimRacio = 1;
		Input.SetAxis("Vertical", 1);
		Engine.Step(10);
		Assert.NotEqual(0, rig.look.transform.localPosition.x);
	}

	[Fact]
	public void DamageTintsTheOverlayAndStressScaresAndSlowsLookAndTime()
	{
		rig.input.scareSound = new AudioClip("scare", 1);
		Engine.Step();
		var overlay = rig.look.fakeBlurEffect;
		// Damage tints the overlay red at alpha 0.6. Within 60 steps it fades to transparent white
		// and the overlay is deactivated.
		rig.look.DamageEffect(1);
		Assert.Equal(new Color(1, 0, 0, 0.6f), overlay.renderer.material.color);
		Engine.Step(60);
		Assert.False(overlay.activeSelf);
		Assert.Equal(new Color(1, 1, 1, 0), overlay.renderer.material.color);
		// Stress(2, 1) plays the scare clip, shows the overlay, cuts lookSensitivity to 0.3 and
		// halves timeScale. 90 steps later the blur is still on, and 20 steps after that
		// sensitivity is 5 and time is 1 again.
		rig.input.Stress(2, 1);
		Assert.Equal("scare", rig.player.audio.clip.name);
		Assert.True(overlay.activeSelf);
		Assert.Equal(0.3f, rig.look.lookSensitivity);
		Assert.Equal(0.5f, Time.timeScale);
		Engine.Step(90);
		Assert.True(rig.look.isBlurActive);
		Engine.Step(20);
		Assert.Equal(5, rig.look.lookSensitivity);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void ABlurDuringABlurOnlyLengthensItAndRestoresTheOriginalLook()
	{
		Engine.Step();
		// A shorter blur during a blur leaves blurDuration at 1, and a longer one raises it to 3.
		// When the blur ends, the values from before it come back: sensitivity 5 and smooth damp
		// 0.1.
		rig.look.BlurEffect(1, true);
		rig.look.BlurEffect(0.5f, true);
		Assert.Equal(1, rig.look.blurDuration);
		rig.look.BlurEffect(3, true);
		Assert.Equal(3, rig.look.blurDuration);
		Engine.Step(310);
		Assert.False(rig.look.isBlurActive);
		Assert.Equal(5, rig.look.lookSensitivity);
		Assert.Equal(0.1f, rig.look.lookSmoothDamp);
	}

	[Fact]
	public void RunningStressesTheMindSoundThenItCalmsThroughTransitory()
	{
		rig.input.calmStateSound = new AudioClip("calm", 1);
		rig.input.stressedStateSound = new AudioClip("stressed", 1);
		rig.input.transitoryStateSound = new AudioClip("transitory", 1);
		rig.input.timeToSwapState = 1;
		Engine.Step(5);
		Input.SetAxis("Vertical", 1);
		Press("Sprint", 5);
		Input.SetAxis("Vertical", 0);
		Engine.Step(250);
		var played = rig.player.audio.played.Select(c => c.name).ToList();
		// Repeats in a row are dropped from the played names, so only the order of state changes
		// is checked.
		Assert.Equal(new[] { "calm", "stressed", "transitory", "calm" }, played.Where((name, i) => i == 0 || name != played[i - 1]));
	}

	/// <summary>
	/// Makes a weapon at eye height, steps once, then has the player pick it up.
	/// </summary>
	GameObject Held(string name, int type)
	{
		var weapon = Weapon(name, type, new Vector3(0, 1.6f, 0));
		Engine.Step();
		rig.input.pickupWeapon(weapon);
		return weapon;
	}

	[Fact]
	public void FiringSpendsARoundRecoilsAndTheBulletHurtsABodyPartAndAnEmptyClipReloads()
	{
		// The foe stands 6 units ahead, turned 180 degrees to face the player, inside a path cell.
		var foe = Enemy(new Vector3(0, 0, 6), behaviourType.stationaryBehaviour, 180);
		Cell("Cell", Vector3.zero, new Vector3(40, 0.2f, 40));
		// The blood effect is loaded from Resources under this path, so it is registered before
		// any shot.
		Resources.Register("Prefabs/Special Effects/Blood", Engine.MakePrefab(Obj("Blood", Vector3.zero)));
		var gun = Held("Pistol", 2).GetComponent<gun_script>();
		// One round in the clip: the shot empties it, recoil goes below 0 on z, the head takes 1
		// hp (99 left), the foe becomes aware and the part gains a child. Eight steps later the
		// reload leaves 25 in the clip.
		gun.currentClip = 1;
		Press("Fire1", 2);
		Assert.Equal(0, gun.currentClip);
		Assert.True(gun.currentRecoilZPos < 0);
		Assert.Equal(99, foe.data.hp);
		Assert.True(foe.move.aware);
		Assert.Equal(1, foe.part.transform.childCount);
		Engine.Step(8);
		Assert.True(rig.arms.GetBool("Reloading"));
		Assert.Equal(25, gun.currentClip);
	}

	[Fact]
	public void BulletsBleedOnlyWithBloodEffectsOnAndLeaveDecalsOnlyWhereSet()
	{
		var foe = Enemy(new Vector3(0, 0, 6), behaviourType.stationaryBehaviour, 180);
		Cell("Cell", Vector3.zero, new Vector3(40, 0.2f, 40));
		// The wall's centre is at z 6 and it is 1 deep, so its near face is at z 5.5, where the
		// decal must land.
		Box("Wall", new Vector3(3, 1.5f, 6), Vector3.one, "LevelParts", 9);
		Resources.Register("Prefabs/Special Effects/Blood", Engine.MakePrefab(Obj("Blood", Vector3.zero)));
		var decal = Engine.MakePrefab(Obj("Decal", Vector3.zero, "Decal"));
		PlayerPrefs.SetInt("BloodEffects", 1);
		// Three bullets are placed directly: one at head height toward the foe, and two at wall
		// height, the last with a decal prefab. The foe still loses 1 hp but gets no child, and
		// only the decal shot leaves a Decal.
		foreach (var shot in new[] { (new Vector3(0, 1.7f, 0), (GameObject)null), (new Vector3(3, 1.5f, 0), null), (new Vector3(3, 1.5f, 0), decal) })
		{
			Obj("Bullet", shot.Item1).AddComponent<BulletScript>().decalHitWall = shot.Item2;
			Engine.Step(2);
		}
		Assert.Equal(99, foe.data.hp);
		Assert.Equal(0, foe.part.transform.childCount);
		Assert.Single(GameObject.FindGameObjectsWithTag("Decal"));
		Assert.Equal(5.5f, GameObject.FindWithTag("Decal").transform.position.z, 2);
	}

	[Fact]
	public void ReloadRefillsTheClipFromTheExtraAmmoAndFire2Aims()
	{
		var gun = Held("Rifle", 2).GetComponent<gun_script>();
		gun.currentClip = 5;
		gun.currentExtraAmmo = 30;
		// 5 in the clip and 30 extra: 20 rounds move, giving 25 and 10.
		Press("Reload", 3);
		Assert.Equal(new[] { 25, 10 }, new[] { gun.currentClip, gun.currentExtraAmmo });
		Input.SetButton("Fire2", true);
		Engine.Step();
		Assert.Equal(gun.aimRacio, rig.look.currentAimRacio);
		Assert.True(rig.arms.GetBool(rig.hash.aimingBool));
		Input.SetButton("Fire2", false);
		// A stationary touch on the left half plus a tap on Fire_2 toggles aiming. The first tap
		// sets the gun's aimRacio and the second sets it back to 1.
		var pad = new Touch { position = new Vector2(100, 300), phase = TouchPhase.Stationary };
		var aim = new Touch { position = new Vector2(rig.hud.Fire_2.screenRect.x + 1, rig.hud.Fire_2.screenRect.y + 1), phase = TouchPhase.Began };
		for (int tap = 0; tap < 2; tap++)
		{
			Input.SetTouches(pad, aim);
			Engine.Step();
			Input.SetTouches(pad);
			Engine.Step();
			Assert.Equal(tap == 0 ? gun.aimRacio : 1, rig.look.currentAimRacio);
		}
	}

	[Fact]
	public void AReloadWithLessExtraAmmoThanTheClipNeedsTakesWhatIsLeft()
	{
		var gun = Held("Rifle", 2).GetComponent<gun_script>();
		gun.currentClip = 5;
		gun.currentExtraAmmo = 4;
		// Only 4 are left, so the clip gets 5 + 4 = 9 and the extra goes to 0.
		Press("Reload", 3);
		Assert.Equal(new[] { 9, 0 }, new[] { gun.currentClip, gun.currentExtraAmmo });
	}

	[Fact]
	public void MeleeHitBoxesHitWhatTheyTouchAndAimThenFireThrowsIt()
	{
		// The crate floats 1.1 ahead at eye height, with no gravity and 5 hp.
		var crate = Box("Crate", new Vector3(0, 1.6f, 1.1f), new Vector3(0.5f, 0.5f, 0.5f), "Destroyable");
		crate.AddComponent<Rigidbody>().useGravity = false;
		var target = crate.AddComponent<destroyable_object_script>();
		target.hp = 5;
		var knife = Held("Knife", 0);
		var bat = Weapon("Bat", 0, new Vector3(2, 1, 0));
		Engine.Step();
		rig.input.pickupWeapon(bat);
		Object.Destroy(knife.audio);
		// After 60 steps, one Fire1 swing of the knife, the current weapon, takes the crate to 4
		// hp and pushes it along +z.
		Engine.Step(60);
		Press("Fire1");
		Engine.Step(2);
		Assert.Equal(4, target.hp);
		Assert.True(crate.rigidbody.velocity.z > 0);
		Assert.True(rig.arms.GetBool("Fire"));
		Engine.Step(10);
		// Fire1 while Fire2 is held throws the knife: slot 0 empties, the bat becomes current, and
		// the knife is unparented and flies along +z.
		Input.SetButton("Fire2", true);
		Press("Fire1");
		Assert.Same(bat, rig.data.current_weapon);
		Assert.Null(rig.data.weapons[0]);
		Assert.Null(knife.transform.parent);
		Assert.True(knife.rigidbody.velocity.z > 0);
		PlayerPrefs.SetInt("BloodEffects", 1);
		// Two enemies stand 0.8 apart on z. The axe, given to the first through PickUp and swung
		// by calling Fire, leaves its wielder at 100 hp and takes the other to 99.
		var (wielder, other) = (Enemy(new Vector3(5, 0, 0), behaviourType.checkPointsBehaviour), Enemy(new Vector3(5, 0, 0.8f), behaviourType.checkPointsBehaviour));
		var axe = Weapon("Axe", 0, new Vector3(5, 1.7f, -0.3f));
		Engine.Step();
		axe.GetComponent<pickup_script>().PickUp(wielder.data);
		axe.GetComponent<melee_script>().Fire();
		Engine.Step(2);
		Assert.Equal(new[] { 100f, 99f }, new[] { wielder.data.hp, other.data.hp });
	}

	[Fact]
	public void WeaponKeysSwitchToTheNextWeaponHeld()
	{
		var first = Held("A", 2);
		var second = Weapon("B", 2, Vector3.zero);
		Engine.Step();
		rig.input.pickupWeapon(second);
		// 51 steps pass before Weap R. The rotation test instead zeroes waitForSwapWeapon before
		// each call.
		Engine.Step(51);
		Press("Weap R");
		Assert.Same(second, rig.data.current_weapon);
		Assert.False(first.activeSelf);
	}

	[Fact]
	public void WeaponRotationWrapsAndSkipsEmptySlots()
	{
		var first = Held("A", 2);
		var second = Weapon("B", 2, Vector3.zero);
		Engine.Step();
		// B goes straight into slot 3, leaving slots 1 and 2 empty. +1 from A skips to B, +1 from
		// B wraps to A, and -1 from A wraps back to B.
		rig.data.weapons[3] = second;
		foreach (var (direction, expected) in new[] { (1, second), (1, first), (-1, second) })
		{
			rig.input.waitForSwapWeapon = 0;
			rig.input.rotateWeapon(direction);
			Assert.Same(expected, rig.data.current_weapon);
		}
	}

	[Fact]
	public void UseOnAPickupInReachAndSightPicksItUp()
	{
		// With Use Key held, each pickup placed two units ahead at eye height is taken within two
		// steps. Items enter the inventory and are deactivated, weapons become current and
		// flashlights become flash_light. One at eight units is not taken.
		var note = Pickup("Note", 0, new Vector3(0, 1.6f, 2));
		Input.SetButton("Use Key", true);
		Engine.Step(2);
		Assert.Same(note.gameObject, rig.data.inventory[0]);
		Assert.False(note.gameObject.activeSelf);
		var gun = Weapon("Gun", 2, new Vector3(0, 1.6f, 2));
		Engine.Step(2);
		Assert.Same(gun, rig.data.current_weapon);
		var flash = Flashlight("Torch", 0, new Vector3(0, 1.6f, 2));
		Engine.Step(2);
		Assert.Same(flash, rig.data.flash_light);
		var far = Pickup("Far", 0, new Vector3(0, 1.6f, 8));
		Engine.Step(2);
		Assert.Null(rig.data.inventory[1]);
	}

	[Fact]
	public void AFullWeaponListDropsTheCurrentWeaponAndFlashlightsMergeOrReplace()
	{
		// W0 plus four more fill the weapon list. A sixth weapon replaces the current W0 in slot 0
		// and becomes current, and W0 loses its owner and falls under gravity.
		var weapons = Enumerable.Range(1, 4).Select(i => Weapon("W" + i, 2, Vector3.zero)).ToList();
		var first = Held("W0", 2);
		weapons.ForEach(rig.input.pickupWeapon);
		var extra = Weapon("W5", 2, Vector3.zero);
		var old = Flashlight("Old", 0, Vector3.zero);
		var same = Flashlight("Same", 0, Vector3.zero);
		var other = Flashlight("Other", 1, Vector3.zero);
		// A flashlight of the same type merges its battery into the held one: 100 + 50 gives 150
		// and leaves 0. A flashlight of another type replaces the held one and takes its charge:
		// 150 + 10 gives 160, and the old one loses its owner.
		old.isON = same.isON = other.isON = false;
		old.batery = 100;
		same.batery = 50;
		other.batery = 10;
		Engine.Step(2);
		rig.input.pickupWeapon(extra);
		Assert.Same(extra, rig.data.weapons[0]);
		Assert.Same(extra, rig.data.current_weapon);
		Assert.Null(first.GetComponent<pickup_script>().owner);
		Assert.True(first.rigidbody.useGravity);
		rig.input.pickupFlash(old.gameObject);
		rig.input.pickupFlash(same.gameObject);
		Assert.Equal(new[] { 150f, 0f }, new[] { old.batery, same.batery });
		Engine.Step(60);
		rig.input.pickupFlash(other.gameObject);
		Assert.Same(other, rig.data.flash_light);
		Assert.Equal(160, other.batery, 1);
		Assert.Null(old.GetComponent<pickup_script>().owner);
	}

	[Fact]
	public void TheFlashLightKeyTogglesALightThatDrainsItsBattery()
	{
		var flash = Flashlight("Torch", 0, Vector3.zero);
		Engine.Step();
		rig.input.pickupFlash(flash.gameObject);
		Engine.Step(10);
		Assert.True(flash.light_spot.enabled);
		// From reading the battery to the light going out, it drains by 0.02. Being under 1000
		// shows it was already draining while lit.
		float battery = flash.batery;
		Press("Flash Light Key");
		Engine.Step(10);
		Assert.False(flash.light_spot.enabled);
		Assert.Equal(battery - 0.02f, flash.batery, 3);
		Assert.True(battery < 1000);
	}

	[Fact]
	public void TheLightDimsBelow500DownToItsFloorAndGoesOutAt0()
	{
		var flash = Flashlight("Torch", 0, Vector3.zero);
		// Battery 400 gives intensity 0.96 and 100 gives 0.5. 0.01 runs out in one step, switching
		// the torch and its light off.
		foreach (var (battery, intensity) in new[] { (400f, 0.96f), (100f, 0.5f) })
		{
			flash.batery = battery;
			Engine.Step();
			Assert.Equal(intensity, flash.light_spot.intensity, 2);
		}
		flash.batery = 0.01f;
		Engine.Step();
		Assert.False(flash.isON);
		Assert.False(flash.light_spot.enabled);
	}

	[Fact]
	public void TheArmsRigHoldsTheWeaponInTheRightHandAndTheFlashlightByWeaponType()
	{
		// The arms controller is added by hand, with hands 0.3 either side and a flash spot above.
		var arms = rig.arms.gameObject.AddComponent<FPS_arms_controller_script>();
		arms.myPlayerData = rig.data;
		arms.hand_r_transform = Obj("Hand R", new Vector3(0.3f, 0, 0), "Untagged", arms.transform).transform;
		arms.hand_l_transform = Obj("Hand L", new Vector3(-0.3f, 0, 0), "Untagged", arms.transform).transform;
		arms.basic_flash_light_spot = Obj("Flash spot", new Vector3(0, 0.2f, 0), "Untagged", arms.transform).transform;
		var flash = Flashlight("Torch", 0, new Vector3(5, 5, 5));
		Engine.Step();
		rig.input.pickupFlash(flash.gameObject);
		// With no weapon held, the torch goes into the left hand.
		Engine.Step();
		Assert.Same(arms.hand_l_transform, flash.transform.parent);
		var gun = Weapon("Pistol", 2, new Vector3(5, 5, 5));
		Engine.Step();
		rig.input.pickupWeapon(gun);
		// Once a type-2 gun is held, it sits at the right hand and the torch moves to
		// basic_flash_light_spot. The -0.5 recoil pulls the arms back from local z 0.4 to below 0.
		gun.GetComponent<gun_script>().currentRecoilZPos = -0.5f;
		Engine.Step();
		Assert.Same(arms.hand_r_transform, gun.transform.parent);
		Assert.Equal(arms.hand_r_transform.position, gun.transform.position);
		Assert.Same(arms.basic_flash_light_spot, flash.transform.parent);
		Assert.True(arms.transform.localPosition.z < 0);
	}

	[Fact]
	public void BodyAnimationFollowsTheMotorAndTheAxes()
	{
		// Both body controllers get the same seven clips and must play the same clip at the same
		// speed after each step.
		var bodies = new Animation[] { Obj("Body", Vector3.zero).AddComponent<Animation>(), Obj("Other body", Vector3.zero).AddComponent<Animation>() };
		bodies[0].gameObject.AddComponent<char_anim_controller>();
		bodies[1].gameObject.AddComponent<character_anim_controller>();
		foreach (var body in bodies)
			foreach (var clip in new[] { "jump", "walk", "walk_crouched", "walk_step", "walk_step_crouched", "idle", "idle_crouched" })
				body.AddClip(new AnimationClip(clip, 1), clip);
		// Axes stay set from earlier steps. Crouch steps run 50 frames so the crouch completes,
		// and the others run 3. Moving backward plays walk at -1, and moving left plays walk_step
		// at -3.
		var steps = new (string axis, float value, string button, string clip, float speed)[] {
			("Vertical", 0, null, "idle", 1), ("Vertical", 1, null, "walk", 2.5f), ("Vertical", -1, null, "walk", -1),
			("Vertical", -1, "Crouch", "walk_crouched", -1), ("Vertical", 0, "Crouch", "idle_crouched", 1), ("Horizontal", -1, "Crouch", "walk_step_crouched", -1),
			("Horizontal", -1, null, "walk_step", -3), ("Horizontal", 0, "Jump", "jump", 1) };
		foreach (var step in steps)
		{
			Input.SetAxis(step.axis, step.value);
			if (step.button != null) Input.SetButton(step.button, true);
			Engine.Step(step.button == "Crouch" ? 50 : 3);
			if (step.button != null) Input.SetButton(step.button, false);
			foreach (var body in bodies)
			{
				Assert.True(body.IsPlaying(step.clip), step.clip);
				Assert.Equal(step.speed, body[step.clip].speed);
			}
		}
	}

	[Fact]
	public void TheOldGunFiresWithRecoilFollowsTheCameraAndAims()
	{
		// GunScript is built by hand. Holding Fire1 and Fire2 for one step fires one Shot,
		// recoils, aims at 0.4 and keeps the gun within 1.5 of the camera.
		var gun = Obj("Old gun", Vector3.zero).AddComponent<GunScript>();
		gun.cameraObject = rig.look.gameObject;
		gun.bullet = Engine.MakePrefab(Obj("Shot", Vector3.zero, "Shot"));
		gun.bulletSpawn = Obj("Spawn", new Vector3(0, 0, 1), "Untagged", gun.transform);
		Input.SetButton("Fire1", true);
		Input.SetButton("Fire2", true);
		Engine.Step();
		Assert.Single(GameObject.FindGameObjectsWithTag("Shot"));
		Assert.True(gun.currentRecoilZPos < 0);
		Assert.Equal(0.4f, rig.look.currentAimRacio);
		Assert.True(Vector3.Distance(gun.transform.position, rig.look.transform.position) < 1.5f);
	}

	[Fact]
	public void NoHpLeftLoadsTheMenu()
	{
		Engine.Step();
		// An hp of 0.5, above zero but below one, already requests level 0.
		rig.data.hp = 0.5f;
		Engine.Step();
		Assert.Equal(0, Application.requestedLevel);
	}

	/// <summary>
	/// The PlayerPrefs keys for weapons, items and flashlight, in the order NextLevel returns them.
	/// </summary>
	static readonly string[] inventoryKeys = { "WeapInv", "ItemInv", "FlashLight" };

	// Leaves the level with what the elevator saved and builds the next one, with the prefabs that
	// loadInventory asks Resources for.
	string[] NextLevel()
	{
		// The strings are read before Reset and written back after it, so they reach the next
		// player.
		var saved = inventoryKeys.Select(key => PlayerPrefs.GetString(key)).ToArray();
		Engine.Reset();
		PlayerPrefs.SetInt("currentLoadType", 1);
		for (int i = 0; i < saved.Length; i++) PlayerPrefs.SetString(inventoryKeys[i], saved[i]);
		// The prefabs are registered under the names the saved strings use. Knife is made as melee
		// type 0, Pistol as type 2, and Key as item type 3.
		foreach (var name in new[] { "Pistol", "Knife" }) Resources.Register("Prefabs/Weapons/" + name, Engine.MakePrefab(Weapon(name, name == "Knife" ? 0 : 2, Vector3.zero)));
		foreach (var name in new[] { "Key", "Note", "Map" }) Resources.Register("Prefabs/Items/" + name, Engine.MakePrefab(Pickup(name, name == "Key" ? 3 : 0, Vector3.zero).gameObject));
		Resources.Register("Prefabs/Flashes/Torch", Engine.MakePrefab(Flashlight("Torch", 0, Vector3.zero).gameObject));
		Floor();
		rig = Player(new Vector3(0, 1, 0));
		Engine.Step();
		return saved;
	}

	[Fact]
	public void AnElevatorSavesTheKitAndTheNextLevelGivesItBack()
	{
		var kit = new[] { Weapon("Knife", 0, Vector3.zero), Pickup("Key", 3, Vector3.zero).gameObject, Pickup("Note", 0, Vector3.zero).gameObject, Pickup("Map", 0, Vector3.zero).gameObject };
		var torch = Flashlight("Torch", 0, Vector3.zero).gameObject;
		var gun = Held("Pistol", 2).GetComponent<gun_script>();
		rig.input.pickupWeapon(kit[0]);
		foreach (var item in kit.Skip(1)) rig.input.pickupItem(item);
		rig.input.pickupFlash(torch);
		// The clip and extra ammo must come back through the saved string as Pistol,5,20.
		gun.currentClip = 5;
		gun.currentExtraAmmo = 20;
		for (int level = 2; level <= 3; level++)
		{
			// A trigger elevator around the player requests its destination and saves the weapons
			// as "name,clip,extra" (the knife by name only), the items joined by ";", and the
			// flashlight's name. The rebuilt player gets the same kit back in the same order, with
			// the pistol's ammo.
			Box("Elevator", new Vector3(0, 1, 0), Vector3.one, "Untagged", 0, true).AddComponent<elevator_script>().destination_map = level;
			Engine.Step();
			Assert.Equal(level, Application.requestedLevel);
			Assert.Equal(new[] { "Pistol,5,20;Knife", "Key;Note;Map", "Torch" }, NextLevel());
			Assert.Equal(new[] { "Pistol", "Knife" }, rig.data.weapons.Where(w => w != null).Select(w => w.name));
			Assert.Equal(new[] { "Key", "Note", "Map" }, rig.data.inventory.Where(i => i != null).Select(i => i.name));
			Assert.Equal("Torch", rig.data.flash_light.name);
			var pistol = rig.data.weapons[0].GetComponent<gun_script>();
			Assert.Equal(new[] { 5, 20 }, new[] { pistol.currentClip, pistol.currentExtraAmmo });
		}

		// A player with no kit but a FlashLight entry left in PlayerPrefs rides an elevator. All
		// three strings are saved empty and the next player has no flashlight.
		Engine.Reset();
		PlayerPrefs.SetString("FlashLight", "Torch");
		Floor();
		rig = Player(new Vector3(0, 1, 0));
		Box("Elevator", new Vector3(0, 1, 0), Vector3.one, "Untagged", 0, true).AddComponent<elevator_script>();
		Engine.Step();
		Assert.Equal(new[] { "", "", "" }, NextLevel());
		Assert.Null(rig.data.flash_light);
	}
}
