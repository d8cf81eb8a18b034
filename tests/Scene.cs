/*
 * What many tests build, as a scene would hold it: boxes, children, and the player rig with its
 * camera, arms, collision sphere, HUD and dialog. Each test starts from an empty engine.
 */
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SceneTest
{
	public SceneTest() { Engine.Reset(); Engine.Throw = true; }

	public static GameObject Obj(string name, Vector3 position, string tag = "Untagged", Transform parent = null)
	{
		var obj = new GameObject(name) { tag = tag };
		obj.transform.parent = parent;
		obj.transform.localPosition = position;
		obj.transform.localRotation = Quaternion.identity;
		return obj;
	}

	public static GameObject Box(string name, Vector3 position, Vector3 scale, string tag = "Untagged", int layer = 0, bool trigger = false, Transform parent = null)
	{
		var box = Obj(name, position, tag, parent);
		box.layer = layer;
		box.transform.localScale = scale;
		box.AddComponent<BoxCollider>().isTrigger = trigger;
		return box;
	}

	public static GameObject Floor() { return Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100), "LevelParts", 9); }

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

	public static Rig Player(Vector3 position)
	{
		var rig = new Rig();
		rig.player = Obj("Player", position, "Player");
		rig.data = rig.player.AddComponent<char_data_script>();
		rig.data.type = 1;
		rig.player.AddComponent<AudioSource>();
		rig.input = rig.player.AddComponent<FPSInputController>();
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
		var sphere = Box("Sphere", position + new Vector3(0, 2, 0), new Vector3(0.5f, 0.5f, 0.5f));
		sphere.AddComponent<Rigidbody>().isKinematic = true;
		rig.sphere = sphere.AddComponent<CollsionDetectionSphereScript>();
		rig.sphere.playerCapsuleTransform = capsule.transform;
		rig.input.collisionDetectionSphere = sphere;

		var hud = Obj("HUD", Vector3.zero, "HUD");
		rig.hud = hud.AddComponent<hud_script>();
		rig.hud.hp_full = new Texture("hp full");
		rig.hud.hp_curr = new Texture("hp current");
		Func<string, GUITexture> button = name => { var t = Obj(name, Vector3.zero, "Untagged", hud.transform).AddComponent<GUITexture>(); t.pixelInset = new Rect(0, 0, 64, 64); return t; };
		rig.hud.Fire_1 = button("Fire 1"); rig.hud.Fire_2 = button("Fire 2"); rig.hud.Use = button("Use"); rig.hud.Use2 = button("Use 2");
		rig.hud.Reload = button("Reload"); rig.hud.Flash = button("Flash"); rig.hud.Weap_r = button("Weapon R"); rig.hud.Weap_l = button("Weapon L"); rig.hud.Bag = button("Bag");
		rig.hud.dialogLabel = Obj("Label", Vector3.zero, "Untagged", hud.transform).AddComponent<GUIText>();
		var dialog = Obj("Dialog", Vector3.zero, "Dialog");
		dialog.AddComponent<GUIText>();
		rig.dialog = dialog.AddComponent<dialog_system_script>();
		return rig;
	}
}
