/*
 * A plain stand-in for the Unity engine's frame loop, for a host to drive: Step runs frames of
 * 0.02 s as Unity orders them (Awake and Main, Start, fixed steps with physics, invokes, Update,
 * LateUpdate, OnGUI, then clips and sounds advance and destroyed objects go). Also Time, Screen,
 * Application, PlayerPrefs, Resources, Debug, QualitySettings and SystemInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame here lasts exactly 0.02 s of game time, unlike Unity, where a frame's
		/// deltaTime follows the real time the frame took.
		/// </summary>
		public const float frameTime = 0.02f;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static bool inFrame;
		static float fixedTimeOwed;

		internal class Invoke { public string method; public float next, rate; }

		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.isPrefab && !g.destroyed); }

		// Host side: takes a built object and its children out of the scene, to be instantiated only.
		public static GameObject MakePrefab(GameObject gameObject)
		{
			gameObject.isPrefab = true;
			foreach (Transform child in gameObject.transform) MakePrefab(child.gameObject);
			return gameObject;
		}

		// Host side: empties the scene and all static state.
		public static void Reset()
		{
			objects.Clear();
			toDestroy.Clear();
			fixedTimeOwed = 0;
			inFrame = false;
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			Physics.Reset();
			PlayerPrefs.DeleteAll();
			Resources.registered.Clear();
			Application.Reset();
			QualitySettings.Reset();
			AudioListener.volume = 1;
			Screen.showCursor = true;
			Random.generator = new System.Random(1);
		}

		// Host side: runs frames; each lasts 0.02 s of unscaled time.
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Frame();
		}

		static void Frame()
		{
			inFrame = true;
			Input.BeginFrame();
			Awaken(SceneObjects().Where(g => g.activeInHierarchy).ToList());
			Time.deltaTime = frameTime * Time.timeScale;
			fixedTimeOwed += Time.deltaTime;
			while (fixedTimeOwed >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedTimeOwed -= Time.fixedDeltaTime;
				float frameDelta = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Run("FixedUpdate");
				Physics.Step();
				Time.deltaTime = frameDelta;
			}
			foreach (var behaviour in Live())
				foreach (var invoke in behaviour.invokes.ToList())
				{
					invoke.next -= Time.deltaTime;
					if (invoke.next <= 1e-6f) { invoke.next += invoke.rate; Call(behaviour, invoke.method); }
				}
			Run("Update");
			Run("LateUpdate");
			GUI.Begin();
			Run("OnGUI");
			GUI.End();
			foreach (var component in SceneObjects().SelectMany(g => g.components).ToList())
			{
				if (component is AudioSource) ((AudioSource)component).Advance(frameTime);
				if (component is Animation) ((Animation)component).Advance(Time.deltaTime);
			}
			foreach (var obj in toDestroy.ToList()) Remove(obj);
			toDestroy.Clear();
			inFrame = false;
		}

		static List<MonoBehaviour> Live() { return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.awoken).ToList(); }

		static void Run(string message)
		{
			foreach (var behaviour in Live())
			{
				if (!behaviour.started && Runs(behaviour)) { behaviour.started = true; Call(behaviour, "Start"); }
				if (Runs(behaviour)) Call(behaviour, message);
			}
		}

		// A script gets messages while it is enabled on an active object; Start may turn it off.
		static bool Runs(MonoBehaviour behaviour) { return behaviour.enabled && behaviour.gameObject.activeInHierarchy && !behaviour.destroyed; }

		// Awake for every component of the objects not yet awoken, then Main for them all.
		internal static void Awaken(List<GameObject> batch)
		{
			var woken = new List<Component>();
			foreach (var g in batch)
				foreach (var component in g.components.ToList())
				{
					if (component.awoken || !g.activeInHierarchy || g.isPrefab) continue;
					component.awoken = true;
					woken.Add(component);
					Call(component, "Awake");
				}
			foreach (var component in woken) if (!component.destroyed) Call(component, "Main");
		}

		internal static void AwakeTree(GameObject root)
		{
			var batch = new List<GameObject>();
			Action<GameObject> collect = null;
			collect = g => { batch.Add(g); foreach (Transform child in g.transform) collect(child.gameObject); };
			collect(root);
			Awaken(batch);
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// Sends a message as Unity does: to a method of that name, with the argument if it takes one.
		public static void Call(Component target, string name, object argument = null)
		{
			MethodInfo method;
			var key = (target.GetType(), name);
			if (!methods.TryGetValue(key, out method))
				methods[key] = method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			if (method == null) return;
			try
			{
				method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(target.GetType().Name + "." + name + ": " + e.InnerException);
				if (Throw) ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		// Unity logs a script's exception and goes on; a host may ask for it to be thrown instead.
		public static bool Throw;

		static void Remove(Object obj)
		{
			var gameObject = obj as GameObject;
			if (gameObject == null)
			{
				var component = (Component)obj;
				component.destroyed = true;
				component.gameObject.components.Remove(component);
				return;
			}
			foreach (Transform child in gameObject.transform) Remove(child.gameObject);
			if (gameObject.transform.parent != null) gameObject.transform.parent.children.Remove(gameObject.transform);
			gameObject.destroyed = true;
			foreach (var component in gameObject.components) component.destroyed = true;
			objects.Remove(gameObject);
		}

		// Unity's serializer gives a scene object's public arrays, lists and strings empty values.
		internal static void FillSerializedFields(Component component)
		{
			foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (field.GetValue(component) != null || field.IsInitOnly) continue;
				if (field.FieldType == typeof(string)) field.SetValue(component, "");
				else if (field.FieldType.IsArray) field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
			}
		}

		// Instantiate: copies the hierarchy and its components' fields, pointing references inside it at the copies.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var copy = CopyTree(source, null, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
			if (copy.activeInHierarchy) AwakeTree(copy);
			return original is GameObject ? copy : map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name) { tag = source.tag, layer = source.layer };
			copy.active = source.activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (var component in source.components)
			{
				if (component is Transform) continue;
				var clone = (Component)Activator.CreateInstance(component.GetType());
				clone.gameObject = copy;
				copy.components.Add(clone);
				map[component] = clone;
			}
			foreach (Transform child in source.transform) CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Transform) return;
			for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (field.Name != "gameObject") field.SetValue(to, Remap(field.GetValue(from), map));
			to.OnCloned();
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object mapped;
			if (value is Object && map.TryGetValue((Object)value, out mapped)) return mapped;
			var array = value as Array;
			if (array == null) return value;
			var copy = (Array)array.Clone();
			for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
			return copy;
		}
	}

	public static class Time
	{
		public static float deltaTime = Engine.frameTime;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		internal static void Reset() { deltaTime = Engine.frameTime; fixedDeltaTime = 0.02f; timeScale = 1; }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1024 by 768 in this stub, while Unity reports the real
		/// window or display size.
		/// </summary>
		public static int width = 1024;
		public static int height = 768;
		public static bool showCursor = true;
	}

	public static class Application
	{
		public static int loadedLevel;
		/// <summary>
		/// This is a fixed string here, while Unity reports the version of the running engine.
		/// </summary>
		public static string unityVersion = "4.6 (stand-in)";
		// For the host: the level last asked for (-1 for none) and whether quitting was asked.
		public static int requestedLevel = -1;
		public static bool quitRequested;
		/// <summary>
		/// LoadLevel in this stub only records the index for the host and leaves loadedLevel as it
		/// was. Unity loads the level and destroys the current scene's objects.
		/// </summary>
		public static void LoadLevel(int index) { requestedLevel = index; }
		/// <summary>
		/// Quit only sets a flag here, while Unity closes the running player.
		/// </summary>
		public static void Quit() { quitRequested = true; }
		internal static void Reset() { loadedLevel = 0; requestedLevel = -1; quitRequested = false; }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Prefs live in memory for this process only, unlike Unity, which keeps them on disk
		/// between runs.
		/// </summary>
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static T Get<T>(string key, T defaultValue) { object value; return values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> registered = new Dictionary<string, Object>();
		// Host side: makes a prefab loadable by its path.
		public static void Register(string path, Object prefab) { registered[path] = prefab; }
		/// <summary>
		/// Load finds only prefabs the host has registered and gives null otherwise. Unity loads
		/// assets from the project's Resources folders.
		/// </summary>
		public static Object Load(string path) { Object found; return registered.TryGetValue(path, out found) ? found : null; }
	}

	public static class Debug
	{
		public static List<string> logged = new List<string>();
		public static void Log(object message) { logged.Add(message + ""); Console.WriteLine(message); }
	}

	public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

	public static class QualitySettings
	{
		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = 5;
		public static int antiAliasing, vSyncCount, masterTextureLimit;
		public static AnisotropicFiltering anisotropicFiltering;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = (int)Mathf.Clamp(index, 0, names.Length - 1); }
		public static void IncreaseLevel() { SetQualityLevel(level + 1); }
		public static void DecreaseLevel() { SetQualityLevel(level - 1); }
		internal static void Reset() { level = 5; antiAliasing = 0; vSyncCount = 0; masterTextureLimit = 0; anisotropicFiltering = AnisotropicFiltering.Disable; }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// The device values here are fixed and report no graphics support, while Unity reads them
		/// from the actual hardware.
		/// </summary>
		public static string graphicsDeviceName = "none (stand-in)", graphicsDeviceVersion = "none", graphicsDeviceVendor = "none";
		public static int graphicsMemorySize = 0;
		public static bool supportsShadows = false, supportsImageEffects = false, supportsRenderTextures = false;
	}
}

namespace UnityScript.Lang
{
	// A plain stand-in for the UnityScript runtime helpers that converted scripts call.
	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj) { return obj is IEnumerable ? ((IEnumerable)obj).GetEnumerator() : new object[] { obj }.GetEnumerator(); }
		public static void Update(IEnumerator enumerator, object newValue) { }
	}
}
