// Stand-in for the Unity engine's audio, particles, animator, rendering, camera, GUI and terrain components:
// plain state with the behaviour the scripts rely on; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine {
	public class AudioClip : Object {
		public float length = 1;
	}

	/// <summary>Plays until Stop or until its clip's length has passed.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		bool playing;
		float since;

		public void Play () { playing = true; since = Time.time; }
		public void Stop () { playing = false; }
		public bool isPlaying { get { return playing && (clip == null || Time.time - since < clip.length); } }
	}

	/// <summary>Alive from Play, or from its awakening when it plays on awake, for its duration.</summary>
	public class ParticleSystem : Component {
		public float duration = 1;
		public bool playOnAwake = true;
		public bool enableEmission = true;
		bool playing;
		float since;

		void Awake () { if (playOnAwake) Play(); }
		public void Play () { playing = true; since = Time.time; }
		public bool IsAlive () { return playing && Time.time - since < duration; }
	}

	public struct AnimatorStateInfo {
		internal string state;
		public bool IsName (string name) { return state == name; }
	}

	/// <summary>Keeps its parameters, and the state the host last played on each layer.</summary>
	public class Animator : Behaviour {
		[System.NonSerialized] Dictionary<string, float> parameters = new Dictionary<string, float>();
		[System.NonSerialized] Dictionary<int, string> states = new Dictionary<int, string>();

		public void SetBool (string name, bool value) { parameters[name] = value ? 1 : 0; }
		public void SetFloat (string name, float value) { parameters[name] = value; }
		public bool GetBool (string name) { return GetFloat(name) != 0; }
		public float GetFloat (string name) { float v; return parameters.TryGetValue(name, out v) ? v : 0; }
		public void Play (string stateName, int layer) { states[layer] = stateName; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layer) {
			string s;
			states.TryGetValue(layer, out s);
			return new AnimatorStateInfo { state = s };
		}
	}

	public class Material : Object {
		public Color color = Color.white;
		public Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor (string name, Color value) { colors[name] = value; }
	}

	public class Renderer : Component {
		[System.NonSerialized] Material _material;
		public Material material { get { return _material ?? (_material = new Material()); } }
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class Camera : Behaviour {
		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main {
			get {
				foreach (Camera c in Object.FindObjectsOfType(typeof(Camera))) if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}
	}

	public class GUITexture : Behaviour {
		public Color color;
		public Rect pixelInset;
		public bool HitTest (Vector3 screenPosition) { return pixelInset.Contains(screenPosition); }
	}

	public class GUIText : Behaviour {
		public string text;
	}

	public struct TreeInstance {
		public Vector3 position;
		public float widthScale;
	}

	public class TerrainData : Object {
		public TreeInstance[] treeInstances = new TreeInstance[0];
		public Vector3 heightmapScale = Vector3.one;
	}

	public class Terrain : Behaviour {
		public TerrainData terrainData;
	}
}
