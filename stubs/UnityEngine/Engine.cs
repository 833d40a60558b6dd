// Stand-in for the Unity engine's player loop, with Time, Input, Screen, Application and Debug.
// Engine is the stand-in's own part: the host (the example or a test) runs frames with Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<GameObject> kept = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static int frameCount;
		static float fixedTime;

		/// <summary>Unscaled seconds one frame takes; the host may set it.</summary>
		public static float frameTime = 0.02f;

		/// <summary>Empties the scene and sets time, input and the flags back to a fresh start.</summary>
		public static void Reset () {
			foreach (GameObject go in objects.ToArray()) go.Remove();
			kept.Clear();
			coroutines.Clear();
			Physics.contacts.Clear();
			Physics.ignored.Clear();
			Input.held.Clear();
			Input.before.Clear();
			Input.axes.Clear();
			Input.mousePosition = Vector3.zero;
			Time.timeScale = 1;
			Time.time = Time.levelLoadTime = fixedTime = 0;
			Time.fixedDeltaTime = 0.02f;
			frameTime = 0.02f;
			Screen.lockCursor = false;
			Application.loadedLevelName = null;
			Application.quitRequested = false;
		}

		public static void Frames (int count) {
			for (int i = 0; i < count; i++) Frame();
		}

		/// <summary>Start, FixedUpdate steps with physics, Update, coroutines, end of frame, then destruction.</summary>
		public static void Frame () {
			frameCount++;
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (Behaviour b in Behaviours()) {
				if (b.gameObject.Live && b.enabled && !b.started) {
					b.started = true;
					b.Call("Start", null);
				}
			}
			while (Time.timeScale > 0 && fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f) {
				fixedTime += Time.fixedDeltaTime;
				Send("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			Send("Update");
			Resume(false);
			Resume(true);
			Input.before = new HashSet<string>(Input.held);
			foreach (GameObject go in objects.ToArray()) if (go.dying) go.Remove();
		}

		static List<Behaviour> Behaviours () {
			var list = new List<Behaviour>();
			foreach (GameObject go in objects.ToArray()) {
				foreach (Component c in go.components) if (c is Behaviour) list.Add((Behaviour)c);
			}
			return list;
		}

		static void Send (string message) {
			foreach (Behaviour b in Behaviours()) if (b.started && b.gameObject.Live && b.enabled) b.Call(message, null);
		}

		static void Resume (bool endOfFrame) {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (coroutines.Contains(co) && co.Ready(endOfFrame)) co.Resume();
			}
		}

		internal class Coroutine {
			public MonoBehaviour owner;
			public IEnumerator routine;
			object wait;
			int frame;
			float until;

			public bool Ready (bool endOfFrame) {
				if (wait is WaitForEndOfFrame) return endOfFrame;
				if (endOfFrame || frame == frameCount) return false;
				return !(wait is WaitForSeconds) || Time.time >= until - 1e-5f;
			}

			public void Resume () {
				if (!owner.gameObject.Live || !routine.MoveNext()) {
					coroutines.Remove(this);
					return;
				}
				wait = routine.Current;
				frame = frameCount;
				if (wait is WaitForSeconds) until = Time.time + ((WaitForSeconds)wait).seconds;
			}
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public static class Time {
		public static float deltaTime, time;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		internal static float levelLoadTime;
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
	}

	public enum KeyCode { Escape }

	/// <summary>Held keys, buttons and mouse buttons, as the host presses them; "down" and "up" last one frame.</summary>
	public static class Input {
		internal static HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;

		public static void SetButton (string name, bool down) { if (down) held.Add(name); else held.Remove(name); }
		public static void SetKey (KeyCode key, bool down) { SetButton(key.ToString(), down); }
		public static void SetMouseButton (int button, bool down) { SetButton("mouse" + button, down); }
		public static void SetAxis (string name, float value) { axes[name] = value; }

		public static float GetAxis (string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
		public static bool GetButton (string name) { return held.Contains(name); }
		public static bool GetButtonDown (string name) { return held.Contains(name) && !before.Contains(name); }
		public static bool GetKeyDown (KeyCode key) { return GetButtonDown(key.ToString()); }
		public static bool GetMouseButtonDown (int button) { return GetButtonDown("mouse" + button); }
		public static bool GetMouseButtonUp (int button) { return !held.Contains("mouse" + button) && before.Contains("mouse" + button); }
	}

	public static class Screen {
		public static bool lockCursor;
	}

	public static class Application {
		public static string loadedLevelName;
		/// <summary>Set once Quit has been asked; the host ends the run.</summary>
		public static bool quitRequested;

		/// <summary>Ends the scene: all but the objects kept through loads go at the frame's end; the host builds the new one.</summary>
		public static void LoadLevel (string name) {
			foreach (GameObject go in Engine.objects) if (go.transform.parent == null && !Engine.kept.Contains(go)) go.MarkDying();
			loadedLevelName = name;
			Time.levelLoadTime = Time.time;
		}

		public static void Quit () { quitRequested = true; }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine(message); }
		public static void LogError (object message) { Console.Error.WriteLine(message); }
	}

	/// <summary>Takes the editor's gizmo calls and draws nothing: the renderer is not rebuilt.</summary>
	public static class Gizmos {
		public static Color color;
		public static void DrawWireSphere (Vector3 center, float radius) { }
		public static void DrawCube (Vector3 center, Vector3 size) { }
	}
}
