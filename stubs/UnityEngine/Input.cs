/*
 * A plain stand-in for the Unity engine's input and immediate-mode GUI. The host sets axes,
 * buttons, keys and touches, clicks GUI entries by their text and sets sliders; nothing is drawn,
 * but the texts and texture rectangles of the last OnGUI are kept for the host to read.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Only None and Escape exist here, while Unity's KeyCode names every key.
	/// </summary>
	public enum KeyCode { None = 0, Escape = 27 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> held = new HashSet<string>(), wasHeld = new HashSet<string>();
		static HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
		static Touch[] currentTouches = new Touch[0];

		// Host side: what the player does from the next frame on.
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetButton(string name, bool pressed) { if (pressed) held.Add(name); else held.Remove(name); }
		public static void SetKey(KeyCode key, bool pressed) { SetButton("key:" + key, pressed); }
		public static void SetTouches(params Touch[] touches) { currentTouches = touches; }

		/// <summary>
		/// GetAxis returns the host's value at once, unlike Unity, which smooths keyboard axes
		/// toward the pressed value over several frames.
		/// </summary>
		public static float GetAxis(string name) { float value; return axes.TryGetValue(name, out value) ? value : 0; }
		public static bool GetButton(string name) { return held.Contains(name); }
		public static bool GetButtonDown(string name) { return down.Contains(name); }
		public static bool GetKey(KeyCode key) { return GetButton("key:" + key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains("key:" + key); }
		public static Touch[] touches { get { return currentTouches; } }

		internal static void BeginFrame()
		{
			down = new HashSet<string>(held.Except(wasHeld));
			up = new HashSet<string>(wasHeld.Except(held));
			wasHeld.Clear();
			wasHeld.UnionWith(held);
		}

		internal static void Reset() { axes.Clear(); held.Clear(); wasHeld.Clear(); down.Clear(); up.Clear(); currentTouches = new Touch[0]; }
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
		public Rect screenRect { get { Vector3 p = transform.position; return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height); } }
		public bool HitTest(Vector3 screenPosition) { return screenRect.Contains(screenPosition); }
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		static readonly HashSet<string> clicks = new HashSet<string>();
		// For the host: what the last OnGUI showed.
		public static List<string> shown = new List<string>();
		public static List<KeyValuePair<Rect, Texture>> drawn = new List<KeyValuePair<Rect, Texture>>();
		public static float? slider;

		// Host side: presses the button or toolbar entry with this text at the next OnGUI.
		public static void Click(string text) { clicks.Add(text); }

		internal static bool Clicked(string text) { shown.Add(text); return clicks.Contains(text); }
		internal static void Begin() { shown = new List<string>(); drawn = new List<KeyValuePair<Rect, Texture>>(); }
		internal static void End() { clicks.Clear(); slider = null; }
		internal static void Reset() { End(); Begin(); }

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { drawn.Add(new KeyValuePair<Rect, Texture>(position, image)); }
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { shown.Add(text); func(id); return clientRect; }
		public static bool Button(Rect position, string text) { return Clicked(text); }
		/// <summary>
		/// A texture button in this stub never reports a click, while Unity returns true on the
		/// frame the button is clicked.
		/// </summary>
		public static bool Button(Rect position, Texture image) { drawn.Add(new KeyValuePair<Rect, Texture>(position, image)); return false; }
	}

	public static class GUILayout
	{
		public static void Label(string text) { GUI.shown.Add(text); }
		public static bool Button(string text) { return GUI.Clicked(text); }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static float HorizontalSlider(float value, float leftValue, float rightValue) { return GUI.slider.HasValue ? Mathf.Clamp(GUI.slider.Value, leftValue, rightValue) : value; }

		public static int Toolbar(int selected, string[] texts)
		{
			for (int i = 0; i < texts.Length; i++) if (GUI.Clicked(texts[i])) selected = i;
			return selected;
		}
	}
}
