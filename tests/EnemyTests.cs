/*
 * Exercises the enemy AI on two floor cells split by a wall, with a single path door in the wall's
 * gap at x = 6. It covers cell and door discovery, goal-door choice, cell tracking, the vision
 * volume, the blocked-path detector, melee and charge attacks, taking hits, death with loot, and
 * the body that trails its mover. It also tests the legacy animation-clip enemy and the simplest
 * health component. Each test adds its own player and enemies to that layout, advances the engine
 * a set number of frames, and checks the fields the scripts expose.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : SceneTest
{
	GameObject cellA, cellB;
	AIpathDoorScript door;

	public EnemyTests()
	{
		Floor();
		// A spans z 0 to 10.8 and B spans 10 to 20, so they overlap by 0.8 and z = 10.5 lies in
		// both.
		cellA = Cell("A", new Vector3(0, 0, 5.4f), new Vector3(30, 0.2f, 10.8f));
		cellB = Cell("B", new Vector3(0, 0, 15), new Vector3(30, 0.2f, 10));
		door = PathDoor(new Vector3(6, 0, 10));
		// The wall covers x from -10 to 2 at z = 10, so the door at x = 6 is the only open way
		// between A and B.
		Box("Wall", new Vector3(-4, 1.5f, 10), new Vector3(12, 3, 0.2f), "LevelParts", 9);
	}

	static AIpathDoorScript PathDoor(Vector3 position) { return Box("Path door", position, new Vector3(2, 0.2f, 1), "AIpathDoor", 0, true).AddComponent<AIpathDoorScript>(); }

	[Fact]
	public void DoorsLearnTheirCellsAndHowFarEachCellIsAndCharactersTrackTheirCell()
	{
		var cellC = Cell("C", new Vector3(0, 0, 25), new Vector3(30, 0.2f, 10));
		var far = PathDoor(new Vector3(-6, 0, 20));
		var rig = Player(new Vector3(0, 1, 3));
		Engine.Step(3);
		// A door lists the cells it touches in imediateCells and every reachable cell in cells,
		// with doorsToCells in the same order: 0 for its own cells and the door-to-door distance
		// for C, reached through the far door.
		Assert.Equal(new[] { cellA, cellB }, door.imediateCells);
		Assert.Equal(new[] { door.gameObject, far.gameObject }, cellB.GetComponent<AIpathCellScript>().doors);
		Assert.Equal(new[] { cellA, cellB, cellC }, door.cells);
		Assert.Equal(new[] { 0, 0, Vector3.Distance(door.transform.position, far.transform.position) }, door.doorsToCells);
		Assert.Same(cellA, rig.data.currentCell);
	}

	[Fact]
	public void TheNearerOfTwoDoorsToAFarCellIsChosen()
	{
		// Both doors into B are about 9.2 from the enemy at (0, 0, 3), but the one at x = -6 is 10
		// from the door to C against about 15.6 for the one at x = 6, so it is expected to win.
		var nearer = PathDoor(new Vector3(-6, 0, 10));
		var cellC = Cell("C", new Vector3(0, 0, 25), new Vector3(30, 0.2f, 10));
		PathDoor(new Vector3(-6, 0, 20));
		Player(new Vector3(-10, 1, 3));
		var foe = Enemy(new Vector3(0, 0, 3), behaviourType.stationaryBehaviour);
		Engine.Step(8);
		foe.move.calcGoalDoor(cellC);
		Assert.Same(nearer.gameObject, foe.move.goalDoor);
		// Asking for the cell the enemy already stands in leaves goalDoor null.
		foe.move.calcGoalDoor(cellA);
		Assert.Null(foe.move.goalDoor);
	}

	[Fact]
	public void ACharacterKeepsItsCellUntilItLeavesItForAnother()
	{
		var walker = Box("Walker", new Vector3(0, 0, 5), Vector3.one).AddComponent<char_data_script>();
		// At z = 10.5 the walker lies in both cells and keeps A; at z = 30 it lies in none and
		// keeps B, the last cell it entered.
		foreach (var (z, cell) in new[] { (5f, cellA), (10.5f, cellA), (15f, cellB), (30f, cellB) })
		{
			walker.transform.position = new Vector3(0, 0, z);
			Engine.Step(2);
			Assert.Same(cell, walker.currentCell);
		}
	}

	/// <summary>
	/// The owner is turned 90 degrees to face +x, and the type-1 target stands 4 ahead of it at eye
	/// height.
	/// </summary>
	static (AI_sight_script, char_data_script) Sight()
	{
		var owner = Obj("Owner", new Vector3(0, 1, 0));
		owner.transform.rotation = Quaternion.Euler(0, 90, 0);
		var sight = Box("Vision", Vector3.zero, Vector3.one, "Untagged", 0, true).AddComponent<AI_sight_script>();
		var target = Box("Target", new Vector3(4, 1, 0), Vector3.one, "Player").AddComponent<char_data_script>();
		target.type = 1;
		Engine.Step();
		sight.changeView(2, owner.transform, false, 2, 2, 10);
		return (sight, target);
	}

	[Fact]
	public void TheVisionVolumeSitsBeforeItsOwnerAndSeesACharacterOfAnotherType()
	{
		var (sight, target) = Sight();
		// With these changeView arguments the volume is expected to be 10 long, 2 high and 2 wide,
		// centred 5 ahead of the owner, so its far face is at x = 10.
		Assert.Equal(new Vector3(5, 1, 0), sight.transform.position);
		Assert.Equal(new Vector3(10, 2, 1), sight.collider.bounds.max);
		Engine.Step(2);
		Assert.True(sight.inSight);
		Assert.Same(target, sight.target);
		Assert.Equal(target.transform.position, sight.lastSeen);
	}

	[Fact]
	public void WallsAndDoorsBlockSightAndSameTypeOrTypeZeroSeeNothingAndLeavingClearsTheTarget()
	{
		var (sight, target) = Sight();
		foreach (var tag in new[] { "LevelParts", "Door" })
		{
			Engine.Step(2);
			Assert.True(sight.inSight);
			// A blocker at x = 2 lies between the owner at x = 0 and the target at x = 4; it is
			// expected to clear both inSight and target for either tag.
			var wall = Box("Wall", new Vector3(2, 1, 0), new Vector3(0.2f, 2, 2), tag, 9);
			Engine.Step(2);
			Assert.False(sight.inSight);
			Assert.Null(sight.target);
			Object.Destroy(wall);
		}
		Engine.Step(2);
		// At x = 20 the target is past the volume's far face.
		target.transform.position = new Vector3(20, 1, 0);
		Engine.Step(2);
		Assert.Null(sight.target);
		Assert.False(sight.inSight);
		target.transform.position = new Vector3(4, 1, 0);
		// A target of the viewer's own type, and then a viewer of type 0, are both expected to see
		// nothing.
		target.type = 2;
		Engine.Step(2);
		Assert.False(sight.inSight);
		target.type = 1;
		sight.myType = 0;
		Engine.Step(2);
		Assert.False(sight.inSight);
	}

	[Fact]
	public void AnEnemyChasesThePlayerThroughTheDoorOfThePathGraph()
	{
		// The player is in A and the enemy in B behind the wall, so the route must pass the door
		// at x = 6 and end in A within attack range, with the awareness clip played last.
		var rig = Player(new Vector3(-4, 1, 3));
		var foe = Enemy(new Vector3(-4, 0, 17), behaviourType.autoFollowBehaviour);
		foe.move.awareSound = new AudioClip("growl", 1);
		Engine.Step(50);
		Assert.Same(door.gameObject, foe.move.goalDoor);
		Engine.Step(350);
		Assert.Same(cellA, foe.data.currentCell);
		Assert.True(Vector3.Distance(foe.mover.transform.position, rig.player.transform.position) < foe.data.atkRange);
		Assert.Equal("growl", foe.mover.audio.played.Last().name);
	}

	[Fact]
	public void TillFirstTargetEnemiesWanderOrStandUntilTheySeeThePlayerThenKeepAfterIt()
	{
		var rig = Player(new Vector3(-10, 1, 3));
		var searcher = Enemy(new Vector3(-8, 0, 15), behaviourType.searcherTillFirstTargetBehaviour);
		var stander = Enemy(new Vector3(8, 0, 15), behaviourType.stationaryTillFirstTargetBehaviour);
		Engine.Step(100);
		// The wandering enemy must have moved more than 1 from its start while the standing one
		// has not moved at all.
		Assert.True(Vector3.Distance(searcher.mover.transform.position, new Vector3(-8, 0, 15)) > 1);
		Assert.Equal(new Vector3(8, 0, 15), stander.mover.transform.position);
		foreach (var foe in new[] { searcher, stander })
		{
			// Putting the player 2.5 ahead of each enemy at eye height must make it aware within
			// four steps, and that awareness must last after the player walks away.
			rig.player.transform.position = foe.mover.transform.position + foe.mover.transform.forward * 2.5f + Vector3.up;
			Engine.Step(4);
			Assert.True(foe.move.aware);
		}
		rig.player.transform.position = new Vector3(-8, 1, 3);
		Engine.Step(350);
		Assert.All(new[] { searcher, stander }, foe =>
		{
			Assert.Same(rig.data, foe.move.focusedTarget);
			Assert.True(Vector3.Distance(foe.mover.transform.position, rig.player.transform.position) < foe.data.atkRange);
		});
	}

	[Fact]
	public void APathIsFreeOnlyOnceEveryBlockerHasLeft()
	{
		var detector = Box("Walk vision", new Vector3(0, 1, 30), Vector3.one, "Untagged", 0, true).AddComponent<EnemyBlockedPathDetector>();
		var blockers = new[] { "Static Object", "Door" }.Select(tag => Box(tag, new Vector3(0, 1, 30), Vector3.one, tag)).ToArray();
		Engine.Step(2);
		// Both blockers start inside the detector; moving the Static Object out leaves the Door
		// inside, and isBlocked turns false only once both are out.
		foreach (var (blocker, blocked) in new[] { (blockers[0], true), (blockers[1], false) })
		{
			blocker.transform.position = new Vector3(9, 1, 30);
			Engine.Step();
			Assert.Equal(blocked, detector.isBlocked);
		}
	}

	(Rig, Foe) Duel(int playerType)
	{
		var rig = Player(new Vector3(0, 1, 13));
		rig.data.type = playerType;
		// The enemy stands 1.5 from the player and is forced into the attack state, so the hitbox
		// arms without a chase; playerType lets a test give the player the enemy's type.
		var foe = Enemy(new Vector3(0, 0, 14.5f), behaviourType.autoFollowBehaviour, 180);
		foe.move.anim.Play("Base Layer.Attack");
		return (rig, foe);
	}

	[Fact]
	public void InReachTheAttackingStateArmsTheHitBoxThatHurtsThePlayerAndPushesCrates()
	{
		var (rig, foe) = Duel(1);
		// The small crate beside the enemy has gravity off, so a push from the hitbox shows as
		// negative z velocity.
		var crate = Box("Crate", new Vector3(0.6f, 1, 14), new Vector3(0.4f, 0.4f, 0.4f), "Destroyable");
		crate.AddComponent<Rigidbody>().useGravity = false;
		Engine.Step(20);
		Assert.True(foe.move.anim.GetBool(foe.move.hash.attackingBool));
		Assert.True(foe.move.hitBox.activeSelf);
		// One hit takes the player from 100 to 99 hp and turns on the camera blur; exactly one
		// attack clip plays.
		Assert.Equal(99, rig.data.hp);
		Assert.True(rig.look.isBlurActive);
		Assert.True(crate.rigidbody.velocity.z < 0);
		Assert.Single(foe.mover.audio.played, clip => clip.name == "attack");
	}

	[Fact]
	public void AHitBoxSparesItsOwnType()
	{
		var (rig, foe) = Duel(2);
		Engine.Step(20);
		Assert.True(foe.move.hitBox.activeSelf);
		Assert.Equal(100, rig.data.hp);
	}

	[Theory, InlineData(false), InlineData(true)]
	public void AChargingEnemyRushesAtItsTargetAfterItsCooldown(bool crateInTheWay)
	{
		Player(new Vector3(0, 1, 12));
		var foe = Enemy(new Vector3(0, 0, 19), behaviourType.autoFollowBehaviour, 180);
		if (crateInTheWay) Box("Crate", new Vector3(0, 1, 13.5f), new Vector3(1, 2, 0.4f), "Destroyable", 9).AddComponent<Rigidbody>().useGravity = false;
		foe.move.specialAttack = specialAttackList.charge;
		// With a 0.5 cooldown the charge has not begun after 25 steps but has after 35; one
		// charging step then moves the enemy between 0.15 and 0.2, and the charge ends within 20
		// more steps.
		foe.move.specialAttackColdown = 0.5f;
		Engine.Step(25);
		Assert.False(foe.move.specialAttackInUse);
		Engine.Step(10);
		Assert.True(foe.move.specialAttackInUse && foe.move.anim.GetBool(foe.move.hash.chargingBool) && foe.move.hitBox.activeSelf);
		var before = foe.mover.transform.position;
		Engine.Step();
		Assert.InRange(Vector3.Distance(before, foe.mover.transform.position), 0.15f, 0.2f);
		Engine.Step(20);
		Assert.False(foe.move.specialAttackInUse || foe.move.hitBox.activeSelf);
	}

	[Fact]
	public void AHitEnemyLosesHpTimesTheMultiplierAndWalksSlowedToWhereTheHitCameFrom()
	{
		Player(new Vector3(-10, 1, 3));
		var foe = Enemy(new Vector3(0, 0, 15), behaviourType.searcherBehaviour);
		foe.part.damageMultiplyer = 2;
		Engine.Step();
		// A hit of 10 with multiplier 2 takes 20 hp off 100, makes the enemy aware at speed 4.5,
		// and it must then come within 1 of (4, 0, 13), the ground point under the hit.
		foe.part.Hit(10, new Vector3(4, 1, 13));
		Assert.Equal(80, foe.data.hp);
		Assert.True(foe.move.aware);
		Assert.Equal(4.5f, foe.move.currentMoveSpeed);
		float closest = float.MaxValue;
		for (int i = 0; i < 60; i++, Engine.Step()) closest = Mathf.Min(closest, Vector3.Distance(foe.mover.transform.position, new Vector3(4, 0, 13)));
		Assert.True(closest <= 1);
	}

	/// <summary>
	/// Gives the mover a body with walk and run clips, one kinematic limb and one arm script, so
	/// ragdoll and follow behaviour can be observed.
	/// </summary>
	static EnemyBodyScript Body(Foe foe)
	{
		var body = Obj("Body mesh", Vector3.zero, "Untagged", foe.mover.transform);
		var animation = body.AddComponent<Animation>();
		foreach (var clip in new[] { "walk", "run" }) animation.AddClip(new AnimationClip(clip, 1), clip);
		var script = body.AddComponent<EnemyBodyScript>();
		script.walkAnimationString = "walk";
		script.runAnimationString = "run";
		script.rigidbodies = new[] { Obj("Limb", Vector3.zero, "Untagged", body.transform).AddComponent<Rigidbody>() };
		script.rigidbodies[0].isKinematic = true;
		script.armParentScripts = new[] { Obj("Arm", Vector3.zero, "Untagged", body.transform).AddComponent<InverseKinematicArmScript>() };
		return script;
	}

	[Fact]
	public void ADeadEnemyDropsOneLootItemAndGoesAfterItsTimerWhileAFollowedBodyGoesRagdoll()
	{
		Player(new Vector3(-10, 1, 3));
		var foe = Enemy(new Vector3(0, 0, 15), behaviourType.stationaryBehaviour);
		var ragdoll = Enemy(new Vector3(5, 0, 15), behaviourType.stationaryBehaviour);
		var body = Body(ragdoll);
		var loot = new[] { Obj("Ammo", Vector3.zero), Obj("Key", Vector3.zero) };
		foreach (var item in loot) item.SetActive(false);
		// Only slots 1 and 3 hold items; exactly one is expected to become active at the dead
		// enemy's position.
		foe.data.inventory = new[] { null, loot[0], null, loot[1], null };
		foe.move.destroyTimer = 0.5f;
		Engine.Step(10);
		// Both enemies die in the same step: the plain one plays its death, disarms its hitbox and
		// drops loot, while the one with a body turns its limb dynamic and switches off its arm,
		// animation, movement and body scripts.
		foe.data.hp = ragdoll.data.hp = 0;
		Engine.Step();
		Assert.True(foe.move.anim.GetBool("Die"));
		Assert.False(foe.move.hitBox.activeSelf);
		Assert.Equal("dead", foe.mover.audio.played.Last().name);
		Assert.Equal(foe.mover.transform.position, loot.Single(item => item.activeSelf).transform.position);
		Assert.False(body.rigidbodies[0].isKinematic || body.armParentScripts[0].enabled || body.animation.enabled || ragdoll.move.enabled || body.enabled);
		// With destroyTimer 0.5 the enemy still exists 25 steps after death and is gone 2 steps
		// later.
		Engine.Step(24);
		Assert.True(foe.root);
		Engine.Step(2);
		Assert.False(foe.root);
	}

	[Fact]
	public void AnEnemyBodyFollowsItsMoverSmoothlyOnItsCellFloorAndRunsWhenAware()
	{
		Player(new Vector3(-10, 1, 3));
		var foe = Enemy(new Vector3(0, 0, 15), behaviourType.stationaryBehaviour);
		var body = Body(foe);
		Engine.Step(2);
		Assert.Null(body.transform.parent);
		Assert.True(body.animation.IsPlaying("walk"));
		for (int i = 1; i <= 40; i++)
		{
			// The mover advances 0.05 per step to x = 2; the body is expected to lag at x 1.5 to
			// 1.99, face +x (yaw 90) and rest at y = 0.1, the top of the 0.2-thick floor.
			foe.mover.transform.position = new Vector3(0.05f * i, 0, 15);
			Engine.Step();
		}
		Assert.Equal(90, body.transform.eulerAngles.y, 0);
		Assert.InRange(body.transform.position.x, 1.5f, 1.99f);
		Assert.Equal(0.1f, body.transform.position.y, 3);
		Engine.Step(10);
		// Once the mover stops, the body keeps its yaw of 90.
		Assert.Equal(90, body.transform.eulerAngles.y, 0);
		foe.move.aware = true;
		Engine.Step();
		Assert.True(body.animation.IsPlaying("run"));
	}

	/// <summary>
	/// Builds the enemy variant that plays legacy Animation clips through AI_npc_anim_script: idle,
	/// walk and run loop, while both attacks and the death clip play once.
	/// </summary>
	static (EnemyMovementWOMecaScript, AI_npc_anim_script) Legacy(Vector3 position)
	{
		var vision = Engine.MakePrefab(Box("Vision", Vector3.zero, Vector3.one, "Untagged", 0, true));
		vision.AddComponent<AI_sight_script>();
		var mover = Box("Legacy", position, Vector3.one, "AInpc");
		mover.AddComponent<char_data_script>().type = 2;
		var npc = mover.AddComponent<AI_npc_anim_script>();
		var animation = mover.AddComponent<Animation>();
		foreach (var name in new[] { "idle", "walk", "run", "attack1", "attack2", "die" }) animation.AddClip(new AnimationClip(name, 0.5f), name);
		animation.wrapMode = WrapMode.Loop;
		foreach (var name in new[] { "attack1", "attack2", "die" }) animation[name].wrapMode = WrapMode.Once;
		npc.idleAnim = animation["idle"].clip;
		npc.walkAnim = animation["walk"].clip;
		npc.runAnim = animation["run"].clip;
		npc.attack1 = animation["attack1"].clip;
		npc.attack2 = animation["attack2"].clip;
		npc.dieAnimation = animation["die"].clip;
		var move = mover.AddComponent<EnemyMovementWOMecaScript>();
		move.myType = 3;
		move.VisionPrefab = vision;
		move.eyeSpot = Obj("Eye", new Vector3(0, 1.6f, 0), "Untagged", mover.transform);
		move.myAnimController = npc;
		move.hitBox = Obj("HitBox", Vector3.zero, "Untagged", mover.transform);
		return (move, npc);
	}

	[Fact]
	public void TheLegacyEnemyWalksRunsAttacksAndDies()
	{
		var rig = Player(new Vector3(0, 1, 12));
		var (move, npc) = Legacy(new Vector3(0, 0, 19));
		var seen = new HashSet<string>();
		// Over 300 steps the enemy must play walk, run and both attacks, and at the end its hitbox
		// must be active exactly while the controller reports attacking.
		for (int i = 0; i < 300; i++)
		{
			Engine.Step();
			seen.UnionWith(new[] { "walk", "run", "attack1", "attack2" }.Where(npc.animation.IsPlaying));
		}
		Assert.Equal(new[] { "attack1", "attack2", "run", "walk" }, seen.OrderBy(name => name));
		Assert.True(move.hitBox.activeSelf == npc.isAttacking);
		// Death starts within five steps even with an attack already under way.
		npc.attack(1);
		move.myData.hp = 0;
		Engine.Step(5);
		Assert.True(npc.animation.IsPlaying("die"));
	}

	[Fact]
	public void LegacyAttacksAlternateOnceEachClipHasPlayed()
	{
		Player(new Vector3(-10, 1, 3));
		var (move, npc) = Legacy(new Vector3(0, 0, 25));
		move.myType = 4;
		Engine.Step();
		var played = new List<string>();
		for (int i = 0; i < 4; i++)
		{
			// Calls 30 steps apart fall after each 0.5-second clip has ended, so the attacks
			// alternate attack1, attack2, attack1, attack2.
			npc.attack(1);
			played.Add(npc.animation.IsPlaying("attack1") ? "attack1" : "attack2");
			Engine.Step(30);
		}
		Assert.Equal(new[] { "attack1", "attack2", "attack1", "attack2" }, played);
	}

	[Fact]
	public void TheLegacyEnemyStopsAtAWall()
	{
		Player(new Vector3(0, 1, 11));
		// The inner wall at z = 14 spans x -3 to 3 between the enemy and the player; the enemy
		// must stop between z 14.5 and 15.2 and go idle.
		Box("Inner wall", new Vector3(0, 1.4f, 14), new Vector3(6, 3, 0.2f), "LevelParts", 9);
		var (move, npc) = Legacy(new Vector3(0, 0, 18));
		Engine.Step(250);
		Assert.InRange(move.transform.position.z, 14.5f, 15.2f);
		Assert.True(npc.animation.IsPlaying("idle"));
	}

	[Fact]
	public void EnemyLogicGoesAtNoHealth()
	{
		var logic = Obj("Old enemy", Vector3.zero).AddComponent<enemy_logic>();
		Engine.Step();
		// The component survives 60 damage and is destroyed after 40 more.
		logic.ApplyDamage(60);
		Engine.Step();
		Assert.True(logic);
		logic.ApplyDamage(40);
		Engine.Step();
		Assert.False(logic);
	}
}
