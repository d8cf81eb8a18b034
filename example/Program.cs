/*
 * The host's part for one small level, as a scene would hold it: the player walks forward from
 * cell A through an automatic door into cell B, crossing an event trigger that shows a dialog
 * line, while an enemy in cell B watches the door. Prints a line a second of what the scripts did.
 */
using System;
using UnityEngine;

static class Program
{
	/// <summary>
	/// Builds a named box with a BoxCollider, tag and layer. The parent is set before the local
	/// position and scale, so both are read in the parent's space, or in world space when the
	/// parent is null. With the defaults the box is untagged, on layer 0 and solid.
	/// </summary>
	static GameObject Box(string name, Vector3 position, Vector3 scale, string tag = "Untagged", int layer = 0, bool trigger = false, Transform parent = null)
	{
		var box = new GameObject(name) { tag = tag, layer = layer };
		box.transform.parent = parent;
		box.transform.localPosition = position;
		box.transform.localScale = scale;
		box.AddComponent<BoxCollider>().isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// Makes an empty child with no local rotation and returns a T on it. For T = Transform it
	/// returns the child's existing transform instead of adding one, because every GameObject
	/// already has its Transform.
	/// </summary>
	static T Child<T>(string name, Transform parent, Vector3 localPosition) where T : Component
	{
		var child = new GameObject(name);
		child.transform.parent = parent;
		child.transform.localPosition = localPosition;
		child.transform.localRotation = Quaternion.identity;
		return typeof(T) == typeof(Transform) ? (T)(Component)child.transform : child.AddComponent<T>();
	}

	static void Main()
	{
		// The level: a floor, walls with a doorway at z = 10, and two path cells joined by a path door.
		Box("Floor", new Vector3(0, -0.5f, 10), new Vector3(20, 1, 40), "LevelParts", 9);
		// Each wall is 3 m wide and centred at x = ±3.5, so together they cover x 2 to 5 and -5 to
		// -2. That leaves a 4 m opening from x -2 to 2 at z = 10. The floor under them spans z -10
		// to 30, with its top at y = 0.
		Box("Wall L", new Vector3(-3.5f, 1.5f, 10), new Vector3(3, 3, 0.2f), "LevelParts", 9);
		Box("Wall R", new Vector3(3.5f, 1.5f, 10), new Vector3(3, 3, 0.2f), "LevelParts", 9);
		// Each cell trigger is 10 m deep and centred at z = 5 or 15, so cell A covers z 0 to 10
		// and cell B covers z 10 to 20, and the two meet at the doorway.
		var cellA = Box("Cell A", new Vector3(0, 0, 5), new Vector3(10, 0.2f, 10), "AIpathCell", 0, true);
		var cellB = Box("Cell B", new Vector3(0, 0, 15), new Vector3(10, 0.2f, 10), "AIpathCell", 0, true);
		cellA.AddComponent<AIpathCellScript>();
		cellB.AddComponent<AIpathCellScript>();
		// The path door spans z 9.5 to 10.5 and overlaps both cells, which its OnTriggerEnter adds
		// to imediateCells. BuildPaths runs in the first fixed step after that list is non-empty.
		Box("Path door", new Vector3(0, 0, 10), new Vector3(2, 0.2f, 1), "AIpathDoor", 0, true).AddComponent<AIpathDoorScript>();

		// The door: a leaf that slides aside under a central lock, and the trigger that opens it.
		var lockObject = new GameObject("Door lock");
		lockObject.transform.position = new Vector3(0, 0, 10);
		// At local (0, 1.5, 0) under the lock at (0, 0, 10), the 4 by 3 leaf lands at world (0,
		// 1.5, 10) and fills the opening from x -2 to 2 and y 0 to 3.
		var leaf = Box("Door leaf", new Vector3(0, 1.5f, 0), new Vector3(4, 3, 0.2f), "Door", 9, false, lockObject.transform);
		leaf.AddComponent<AudioSource>().clip = new AudioClip("door", 1);
		var door = leaf.AddComponent<door_script>();
		door.speed = 4;
		door.referencePoint = door.closePoint = Child<Transform>("Closed", lockObject.transform, new Vector3(0, 1.5f, 0));
		// At the Open point, 4.5 m along x, the 4 m leaf would cover x 2.5 to 6.5, clear of the
		// opening.
		door.openPoint = Child<Transform>("Open", lockObject.transform, new Vector3(4.5f, 1.5f, 0));
		var centralLock = lockObject.AddComponent<door_central_lock_script>();
		centralLock.doors = new[] { leaf };
		centralLock.isLocked = false;
		// This trigger is 6 m deep around z = 10, so it reaches from z 7 in cell A to z 13 in cell
		// B.
		Box("Door trigger", new Vector3(0, 1, 10), new Vector3(4, 2, 6), "Untagged", 0, true).AddComponent<door_auto_script>().central_locker = centralLock;

		// The player with its camera, arms, collision sphere, HUD and dialog.
		var player = new GameObject("Player") { tag = "Player" };
		// The player's origin starts at z = 1, which is 2.5 m short of the event trigger's near
		// face and 6 m short of the door trigger.
		player.transform.position = new Vector3(0, 1, 1);
		var playerData = player.AddComponent<char_data_script>();
		playerData.type = 1;
		player.AddComponent<AudioSource>();
		var input = player.AddComponent<FPSInputController>();
		input.calmStateSound = new AudioClip("calm", 4);
		var capsule = Child<CapsuleCollider>("Capsule", player.transform, Vector3.zero);
		var eyeSpot = Child<Transform>("eye_spot", player.transform, new Vector3(0, 0.6f, 0));
		var cameraObject = new GameObject("Camera") { tag = "MainCamera" };
		cameraObject.transform.parent = player.transform;
		cameraObject.AddComponent<Camera>();
		var look = cameraObject.AddComponent<MouseLookScript>();
		look.eye_spot = eyeSpot;
		look.headbobAmountX = look.headbobAmountY = 0.05f;
		cameraObject.AddComponent<my_occlusion_culling_script>();
		input.cameraScript = look;
		input.anim = Child<Animator>("Arms", cameraObject.transform, new Vector3(0, -0.3f, 0.4f));
		input.hash = input.anim.gameObject.AddComponent<FPS_arms_HashIDs>();
		var sphere = Box("Collision sphere", new Vector3(0, 3, 1), new Vector3(0.5f, 0.5f, 0.5f));
		sphere.AddComponent<Rigidbody>().isKinematic = true;
		sphere.AddComponent<CollsionDetectionSphereScript>().playerCapsuleTransform = capsule.transform;
		input.collisionDetectionSphere = sphere;

		var hudObject = new GameObject("HUD") { tag = "HUD" };
		var hud = hudObject.AddComponent<hud_script>();
		hud.hp_full = new Texture("hp full");
		hud.hp_curr = new Texture("hp current");
		// Each button is a GUITexture on its own child at local zero, with a 64 by 64 inset at the
		// pixel origin. With the HUD at the world origin, screenRect puts all nine buttons on the
		// same rectangle (0, 0, 64, 64).
		Func<string, GUITexture> button = name => { var t = Child<GUITexture>(name, hudObject.transform, Vector3.zero); t.pixelInset = new Rect(0, 0, 64, 64); return t; };
		hud.Fire_1 = button("Fire 1"); hud.Fire_2 = button("Fire 2"); hud.Use = button("Use"); hud.Use2 = button("Use 2");
		hud.Reload = button("Reload"); hud.Flash = button("Flash"); hud.Weap_r = button("Weapon R"); hud.Weap_l = button("Weapon L"); hud.Bag = button("Bag");
		hud.dialogLabel = Child<GUIText>("Dialog label", hudObject.transform, Vector3.zero);
		var dialogObject = new GameObject("Dialog") { tag = "Dialog" };
		var dialogText = dialogObject.AddComponent<GUIText>();
		dialogObject.AddComponent<dialog_system_script>();

		// An event trigger halfway across cell A that shows a dialog line.
		var eventObject = Box("Event trigger", new Vector3(0, 1, 4), new Vector3(10, 2, 1), "Untagged", 0, true);
		eventObject.AddComponent<Event_controller>().dialogDescription = "Something moves behind the door.";
		eventObject.AddComponent<OnEnter_event_trigger_script>().startUpEvent = true;

		// The enemy in cell B, facing the door, with its vision volume prefab.
		var vision = Box("Vision", Vector3.zero, Vector3.one, "Untagged", 0, true);
		vision.AddComponent<AI_sight_script>();
		// MakePrefab takes the vision box and its children out of the scene, so Engine gives them
		// no Awake, Start or updates. They serve only as a template for Instantiate, whose active
		// copies are awoken.
		Engine.MakePrefab(vision);
		var enemyRoot = new GameObject("Enemy");
		var mover = new GameObject("Mover") { tag = "AInpc" };
		mover.transform.parent = enemyRoot.transform;
		mover.transform.position = new Vector3(0, 0, 17);
		mover.transform.rotation = Quaternion.Euler(0, 180, 0);
		mover.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
		mover.AddComponent<AudioSource>();
		var enemyData = mover.AddComponent<char_data_script>();
		enemyData.type = 2;
		enemyData.viewRangeX = 10;
		enemyData.viewRangeZ = 16;
		var enemy = mover.AddComponent<EnemyMovementScript>();
		enemy.myType = behaviourType.stationaryBehaviour;
		enemy.VisionPrefab = vision;
		enemy.eyeSpotTransform = Child<Transform>("Eye", mover.transform, new Vector3(0, 1.6f, 0));
		enemy.anim = mover.AddComponent<Animator>();
		enemy.hash = mover.AddComponent<NPC_HashIDs>();
		// Local z 0.8 is the mover's forward, which after its 180° turn points along world -z. The
		// hit box therefore sits near world (0, 1, 16.2), between the enemy and the door.
		enemy.hitBox = Box("HitBox", new Vector3(0, 1, 0.8f), Vector3.one, "Untagged", 0, true, mover.transform);
		enemy.hitBox.AddComponent<hitBox_script>().myData = enemyData;
		enemy.myWalkVision = Box("Walk vision", new Vector3(0, 1, 0.8f), new Vector3(0.6f, 0.5f, 0.6f), "Untagged", 0, true, mover.transform).AddComponent<EnemyBlockedPathDetector>();
		enemy.unawareSound = new AudioClip("breathing", 3);
		enemy.awareSound = new AudioClip("growl", 2);

		// Ten seconds of walking forward.
		Input.SetAxis("Vertical", 1);
		// Each pass runs 50 frames of 0.02 s, which is one simulated second. The Vertical axis set
		// to 1 above stays at 1 for all ten seconds, because nothing sets it back.
		for (int second = 1; second <= 10; second++)
		{
			Engine.Step(50);
			Vector3 p = player.transform.position;
			// currentCell is tested through Unity's Object-to-bool conversion, so a missing cell
			// prints "no cell". The dialog text is printed only while its GUIText is enabled.
			Console.WriteLine("{0,2}s player {1} in {2} | dialog \"{3}\" | door {4} | enemy in {5}, {6}, {7:F1} m away",
				second, p, playerData.currentCell ? playerData.currentCell.name : "no cell",
				dialogText.enabled ? dialogText.text : "", centralLock.isOpen ? "open" : "shut",
				enemyData.currentCell ? enemyData.currentCell.name : "no cell", enemy.aware ? "aware" : "unaware",
				Vector3.Distance(mover.transform.position, p));
		}
	}
}
