/*
 * What many tests build, as a scene would hold it: boxes, children, and the player rig with its
 * camera, arms, collision sphere, HUD and dialog. Each test starts from an empty engine.
 */
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test class derives from this, so the base constructor's reset runs before the derived
/// constructor builds its scene.
/// </summary>
public class SceneTest
{
	public SceneTest() { Engine.Reset(); Engine.Throw = true; }

	/// <summary>
	/// The parent is set before localPosition, so the position is relative to the parent when one
	/// is given and in world space when it is null.
	/// </summary>
	public static GameObject Obj(string name, Vector3 position, string tag = "Untagged", Transform parent = null)
	{
		var obj = new GameObject(name) { tag = tag };
		obj.transform.parent = parent;
		obj.transform.localPosition = position;
		obj.transform.localRotation = Quaternion.identity;
		return obj;
	}

	/// <summary>
	/// The box is a BoxCollider scaled by the transform, so scale sets its size in world units
	/// under an unscaled parent. Layer and trigger apply only to this object.
	/// </summary>
	public static GameObject Box(string name, Vector3 position, Vector3 scale, string tag = "Untagged", int layer = 0, bool trigger = false, Transform parent = null)
	{
		var box = Obj(name, position, tag, parent);
		box.layer = layer;
		box.transform.localScale = scale;
		box.AddComponent<BoxCollider>().isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// The floor is 100 by 100 and one unit thick, centred at y -0.5 so its top is at y 0. It is
	/// tagged LevelParts on layer 8.
	/// </summary>
	public static GameObject Floor() { return Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100), "LevelParts", 8); }

	/// <summary>
	/// Handles to the parts of one player so tests can reach them without searching.
	/// </summary>
	public class Rig
	{
		public GameObject player;
		public char_data_script data;
		public FPSInputController input;
		public CharacterMotor motor;
		public MouseLookScript look;
		public Animator arms;
		public FPS_arms_HashIDs hash;
		public CollsionDetectionSphereScript sphere;
		public hud_script hud;
		public dialog_system_script dialog;
	}

	/// <summary>
	/// Builds the player with a capsule, the camera 0.6 up with MouseLookScript wired into the
	/// input controller, and a blur overlay and arms under the camera. The Animator and hash IDs
	/// are shared with the input controller.
	/// </summary>
	public static Rig Player(Vector3 position)
	{
		var rig = new Rig();
		rig.player = Obj("Player", position, "Player");
		rig.data = rig.player.AddComponent<char_data_script>();
		// The player is data type 1, and Enemy uses 2.
		rig.data.type = 1;
		rig.player.AddComponent<AudioSource>();
		rig.input = rig.player.AddComponent<FPSInputController>();
		// CharacterMotor is read back after FPSInputController is added, not added here.
		rig.motor = rig.player.GetComponent<CharacterMotor>();
		var capsule = Obj("Capsule", Vector3.zero, "Untagged", rig.player.transform).AddComponent<CapsuleCollider>();
		var camera = Obj("Camera", new Vector3(0, 0.6f, 0), "MainCamera", rig.player.transform);
		camera.AddComponent<Camera>();
		rig.look = rig.input.cameraScript = camera.AddComponent<MouseLookScript>();
		rig.look.eye_spot = Obj("eye_spot", new Vector3(0, 0.6f, 0), "Untagged", rig.player.transform).transform;
		rig.look.headbobAmountX = rig.look.headbobAmountY = 0.05f;
		rig.look.fakeBlurEffect = Obj("Blur", Vector3.zero, "Untagged", camera.transform);
		rig.look.fakeBlurEffect.AddComponent<Renderer>();
		var arms = Obj("Arms", new Vector3(0, -0.3f, 0.4f), "Untagged", camera.transform);
		rig.arms = rig.input.anim = arms.AddComponent<Animator>();
		rig.hash = rig.input.hash = arms.AddComponent<FPS_arms_HashIDs>();
		// The collision sphere is a separate kinematic root, 2 units above the player, pointed at
		// the capsule.
		var sphere = Box("Sphere", position + new Vector3(0, 2, 0), new Vector3(0.5f, 0.5f, 0.5f));
		sphere.AddComponent<Rigidbody>().isKinematic = true;
		rig.sphere = sphere.AddComponent<CollsionDetectionSphereScript>();
		rig.sphere.playerCapsuleTransform = capsule.transform;
		rig.input.collisionDetectionSphere = sphere;

		// The HUD is its own root tagged HUD. Every button gets a 64 by 64 inset, which HudTests'
		// layout arithmetic uses.
		var hud = Obj("HUD", Vector3.zero, "HUD");
		rig.hud = hud.AddComponent<hud_script>();
		rig.hud.hp_full = new Texture("hp full");
		rig.hud.hp_curr = new Texture("hp current");
		Func<string, GUITexture> button = name => { var t = Obj(name, Vector3.zero, "Untagged", hud.transform).AddComponent<GUITexture>(); t.pixelInset = new Rect(0, 0, 64, 64); return t; };
		rig.hud.Fire_1 = button("Fire 1"); rig.hud.Fire_2 = button("Fire 2"); rig.hud.Use = button("Use"); rig.hud.Use2 = button("Use 2");
		rig.hud.Reload = button("Reload"); rig.hud.Flash = button("Flash"); rig.hud.Weap_r = button("Weapon R"); rig.hud.Weap_l = button("Weapon L"); rig.hud.Bag = button("Bag");
		rig.hud.dialogLabel = Obj("Label", Vector3.zero, "Untagged", hud.transform).AddComponent<GUIText>();
		// The dialog needs this GUIText, or its script disables itself.
		var dialog = Obj("Dialog", Vector3.zero, "Dialog");
		dialog.AddComponent<GUIText>();
		rig.dialog = dialog.AddComponent<dialog_system_script>();
		return rig;
	}

	/// <summary>
	/// Every pickup is a gravity-free body with audio, a small box child and a HUD texture named
	/// after it. Weapon passes type 1 and Flashlight type 2; items use 0 or 3.
	/// </summary>
	public static pickup_script Pickup(string name, int type, Vector3 position)
	{
		var obj = Obj(name, position);
		obj.AddComponent<Rigidbody>().useGravity = false;
		obj.AddComponent<AudioSource>();
		var pickup = obj.AddComponent<pickup_script>();
		pickup.type = type;
		pickup.outsideBox = Box("Outside", Vector3.zero, new Vector3(0.3f, 0.3f, 0.3f), "Untagged", 0, false, obj.transform);
		pickup.hud_texture = new Texture(name);
		return pickup;
	}

	/// <summary>
	/// Type 0 gets a melee_script with one inactive trigger blade 0.6 ahead. Any other type gets a
	/// gun_script with a spawn point 0.5 ahead and a bullet prefab carrying BulletScript.
	/// </summary>
	public static GameObject Weapon(string name, int type, Vector3 position)
	{
		var weapon = Pickup(name, 1, position).gameObject;
		var script = weapon.AddComponent<weapon_script>();
		script.type = type;
		script.hold_spot = Obj("Hold", Vector3.zero, "Untagged", weapon.transform).transform;
		if (type == 0)
		{
			var blade = Box("Blade", new Vector3(0, 0, 0.6f), new Vector3(0.2f, 0.2f, 0.8f), "Untagged", 0, true, weapon.transform);
			blade.SetActive(false);
			weapon.AddComponent<melee_script>().HitBoxes = new[] { blade };
			return weapon;
		}
		var gun = weapon.AddComponent<gun_script>();
		gun.bulletSpawn = Obj("Spawn", new Vector3(0, 0, 0.5f), "Untagged", weapon.transform);
		gun.bullet = Engine.MakePrefab(Obj("Bullet", Vector3.zero));
		gun.bullet.AddComponent<BulletScript>();
		return weapon;
	}

	public static flash_light_script Flashlight(string name, int type, Vector3 position)
	{
		var flash = Pickup(name, 2, position).gameObject.AddComponent<flash_light_script>();
		flash.type = type;
		flash.light_spot = Obj("Spot", Vector3.zero, "Untagged", flash.transform).AddComponent<Light>();
		return flash;
	}

	/// <summary>
	/// The cell is a trigger box tagged AIpathCell.
	/// </summary>
	public static GameObject Cell(string name, Vector3 position, Vector3 scale)
	{
		var cell = Box(name, position, scale, "AIpathCell", 0, true);
		cell.AddComponent<AIpathCellScript>();
		return cell;
	}

	public class Foe
	{
		public GameObject root, mover;
		public char_data_script data;
		public EnemyMovementScript move;
		public EnemyBodyPartScript part;
	}

	/// <summary>
	/// The vision trigger becomes a prefab given to the enemy as VisionPrefab. The mover is tagged
	/// AInpc under an empty root and turned by yaw degrees. The hit box and walk vision sit 0.8
	/// ahead at body height. The head part is 1.7 up on layer 8, under a Body child that is its
	/// ownerBone.
	/// </summary>
	public static Foe Enemy(Vector3 position, behaviourType type, float yaw = 0)
	{
		var foe = new Foe();
		var vision = Box("Vision", Vector3.zero, Vector3.one, "Untagged", 0, true);
		vision.AddComponent<AI_sight_script>();
		Engine.MakePrefab(vision);
		foe.root = Obj("Enemy", Vector3.zero);
		foe.mover = Obj("Mover", position, "AInpc", foe.root.transform);
		foe.mover.transform.rotation = Quaternion.Euler(0, yaw, 0);
		foe.mover.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
		foe.mover.AddComponent<AudioSource>();
		foe.data = foe.mover.AddComponent<char_data_script>();
		foe.data.type = 2;
		foe.move = foe.mover.AddComponent<EnemyMovementScript>();
		foe.move.myType = type;
		foe.move.VisionPrefab = vision;
		foe.move.eyeSpotTransform = Obj("Eye", new Vector3(0, 1.6f, 0), "Untagged", foe.mover.transform).transform;
		foe.move.anim = foe.mover.AddComponent<Animator>();
		foe.move.hash = foe.mover.AddComponent<NPC_HashIDs>();
		foe.move.hitBox = Box("HitBox", new Vector3(0, 1, 0.8f), Vector3.one, "Untagged", 0, true, foe.mover.transform);
		foe.move.hitBox.AddComponent<hitBox_script>().myData = foe.data;
		foe.move.myWalkVision = Box("Walk vision", new Vector3(0, 1, 0.8f), new Vector3(0.6f, 0.5f, 0.6f), "Untagged", 0, true, foe.mover.transform).AddComponent<EnemyBlockedPathDetector>();
		var body = Obj("Body", Vector3.zero, "Untagged", foe.mover.transform);
		foe.part = Box("Head", new Vector3(0, 1.7f, 0), new Vector3(0.4f, 0.4f, 0.4f), "BodyPart", 8, false, body.transform).AddComponent<EnemyBodyPartScript>();
		foe.part.ownerBone = body.transform;
		foe.move.attackSound = new AudioClip("attack", 1);
		foe.move.deadSound = new AudioClip("dead", 1);
		return foe;
	}
}
