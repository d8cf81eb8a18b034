/*
 * A plain stand-in for the Unity engine's legacy Animation, Animator (no controller asset: the
 * host sets the current state with Play), audio, camera, light, renderer and textures. Nothing is
 * drawn or heard: clips and sounds only keep time.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's legacy Animation, the Animator's parameters and current state, audio
	/// sources, cameras, lights and renderers, with no drawing or sound. Clips and audio only move
	/// a time value forward when Advance is called. Each OnCloned override gives a copy its own
	/// state instead of sharing the original's.
	/// </summary>
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length = 1;
		public WrapMode wrapMode;
		public AnimationClip() { }
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public float speed = 1;
		public int layer;
		public float time;
		public bool playing;
		public WrapMode wrapMode;
		public string name { get { return clip.name; } }
		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour
	{
		public WrapMode wrapMode;
		public List<AnimationClip> clips = new List<AnimationClip>();
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public void AddClip(AnimationClip clip, string newName)
		{
			clips.Add(clip);
			states[newName] = new AnimationState { clip = clip, wrapMode = clip.wrapMode };
		}

		public AnimationState this[string name] { get { AnimationState state; return states.TryGetValue(name, out state) ? state : null; } }
		public bool IsPlaying(string name) { var state = this[name]; return state != null && state.playing; }

		// A state that is already playing goes on; one that is not starts from its beginning.
		public bool Play(string name)
		{
			var state = this[name];
			if (state == null) return false;
			foreach (var other in states.Values) if (other != state && other.layer == state.layer) other.playing = false;
			if (!state.playing) { state.playing = true; state.time = 0; }
			return true;
		}

		/// <summary>
		/// The fadeLength argument is ignored and the switch happens at once in this stub, unlike
		/// Unity, which blends the named clip in over fadeLength seconds while fading the others
		/// out.
		/// </summary>
		public void CrossFade(string name, float fadeLength) { Play(name); }

		internal void Advance(float dt)
		{
			if (!enabled) return;
			foreach (var state in states.Values.Where(s => s.playing))
			{
				state.time += dt * System.Math.Abs(state.speed);
				WrapMode mode = state.wrapMode != WrapMode.Default ? state.wrapMode : wrapMode;
				if (mode != WrapMode.Loop && mode != WrapMode.PingPong && mode != WrapMode.ClampForever && state.time >= state.length) state.playing = false;
			}
		}

		internal override void OnCloned()
		{
			base.OnCloned();
			var old = states;
			states = new Dictionary<string, AnimationState>();
			foreach (var pair in old) states[pair.Key] = new AnimationState { clip = pair.Value.clip, wrapMode = pair.Value.wrapMode, speed = pair.Value.speed, layer = pair.Value.layer };
			clips = new List<AnimationClip>(clips);
		}
	}

	public struct AnimatorStateInfo
	{
		public int nameHash;
	}

	public class Animator : Behaviour
	{
		Dictionary<int, object> parameters = new Dictionary<int, object>();
		Dictionary<int, float> dampVelocity = new Dictionary<int, float>();
		int currentState;

		public static int StringToHash(string name)
		{
			unchecked
			{
				int hash = (int)2166136261;
				foreach (char c in name) hash = (hash ^ c) * 16777619;
				return hash;
			}
		}

		public void Play(string stateName) { currentState = StringToHash(stateName); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { nameHash = currentState }; }
		/// <summary>
		/// This stub has no transitions, so it always returns an empty state info, unlike Unity,
		/// which reports the target state while a transition is under way.
		/// </summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

		public void SetBool(int id, bool value) { parameters[id] = value; }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetInteger(int id, int value) { parameters[id] = value; }
		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public void SetFloat(int id, float value) { parameters[id] = value; }
		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetTrigger(int id) { parameters[id] = true; }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

		// Moves the value toward the target over dampTime, as a smoothed parameter does.
		public void SetFloat(int id, float value, float dampTime, float deltaTime)
		{
			float velocity;
			dampVelocity.TryGetValue(id, out velocity);
			float saved = Time.deltaTime;
			Time.deltaTime = deltaTime;
			parameters[id] = Mathf.SmoothDamp(GetFloat(id), value, ref velocity, dampTime);
			Time.deltaTime = saved;
			dampVelocity[id] = velocity;
		}

		T Get<T>(int id) { object value; return parameters.TryGetValue(id, out value) && value is T ? (T)value : default(T); }
		public bool GetBool(int id) { return Get<bool>(id); }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public float GetFloat(int id) { return Get<float>(id); }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public int GetInteger(int id) { return Get<int>(id); }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }

		internal override void OnCloned() { base.OnCloned(); parameters = new Dictionary<int, object>(parameters); dampVelocity = new Dictionary<int, float>(); }
	}

	public class AudioClip : Object
	{
		public float length = 1;
		public AudioClip() { }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float time;
		bool playing, paused;
		// For the host: every clip this source started, one-shots included, in order.
		public List<AudioClip> played = new List<AudioClip>();

		public bool isPlaying { get { return playing && !paused && clip != null && (loop || time < clip.length); } }
		public void Play()
		{
			if (!paused || !playing) time = 0;
			playing = true;
			paused = false;
			if (clip != null) played.Add(clip);
		}
		public void Stop() { playing = false; paused = false; }
		public void Pause() { paused = true; }
		public void PlayOneShot(AudioClip oneShot) { if (oneShot != null) played.Add(oneShot); }

		internal void Advance(float dt) { if (playing && !paused) time += dt; }
		internal override void OnCloned() { base.OnCloned(); played = new List<AudioClip>(); }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float farClipPlane = 1000;
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
		public float range = 10;
		public float spotAngle = 30;
	}

	public class Material
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		internal override void OnCloned() { base.OnCloned(); material = new Material { color = material.color }; }
	}

	public class Texture : Object
	{
		public Texture() { }
		public Texture(string name) { this.name = name; }
	}
}
