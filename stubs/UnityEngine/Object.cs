// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and
// Transform, with the scene they live in. The host builds objects with new GameObject and AddComponent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }
	public class ExecuteInEditMode : Attribute { }

	public class Object {
		[NonSerialized] internal bool destroyed, dying;

		public virtual string name { get; set; }

		/// <summary>A destroyed object compares equal to null, as in the engine.</summary>
		public static bool operator == (Object a, Object b) {
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return o != null; }
		public override bool Equals (object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode () { return base.GetHashCode(); }

		/// <summary>Copies a GameObject with its components and children; the copy is active and awake.</summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<object, object>();
			// The cast makes a Component original throw here. Unity instead clones that
			// component's whole GameObject and returns the matching component.
			GameObject copy = Clone((GameObject)original, null, map);
			copy.name = original.name + "(Clone)";
			// The copy is always active here. Unity keeps the original's active state, so an
			// inactive original gives an inactive copy.
			copy.activeSelf = true;
			foreach (KeyValuePair<object, object> pair in map) {
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.Activate();
			return copy;
		}

		static GameObject Clone (GameObject source, Transform parent, Dictionary<object, object> map) {
			GameObject go = new GameObject(source.name, false);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelf = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children.ToArray()) Clone(child.gameObject, go.transform, map);
			return go;
		}

		/// <summary>Copies the serialized fields: public or [SerializeField], and the engine's own state.</summary>
		static void CopyFields (object from, object to, Dictionary<object, object> map) {
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Namespace == "UnityEngine")) continue;
					object v = f.GetValue(from);
					object m;
					if (v is Object[]) {
						Array a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++) if (a.GetValue(i) != null && map.TryGetValue(a.GetValue(i), out m)) a.SetValue(m, i);
						v = a;
					} else if (v != null && map.TryGetValue(v, out m)) v = m;
					f.SetValue(to, v);
				}
			}
		}

		/// <summary>
		/// Only GameObjects are accepted here, and DestroyImmediate below has the same cast.
		/// Unity's Destroy also takes a single component and removes just that one.
		/// </summary>
		public static void Destroy (Object obj) { ((GameObject)obj).MarkDying(); }

		public static void DestroyImmediate (Object obj) { ((GameObject)obj).Remove(); }

		/// <summary>An array of the given element type holding the live objects of that type.</summary>
		public static Object[] FindObjectsOfType (Type type) {
			var found = new List<Object>();
			foreach (GameObject go in Engine.objects) {
				// Skipping dying objects hides anything passed to Destroy at once. Unity still
				// finds such an object until the frame ends.
				if (!go.Live) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		public static void DontDestroyOnLoad (Object obj) { Engine.kept.Add(((GameObject)obj).transform.root.gameObject); }
	}

	public class GameObject : Object {
		[NonSerialized] internal List<Component> components = new List<Component>();
		public Transform transform;
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf = true;

		public GameObject (string name) : this(name, true) { }

		internal GameObject (string name, bool active) {
			this.name = name;
			activeSelf = active;
			transform = new Transform();
			Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>Active, in the scene and not about to be destroyed.</summary>
		internal bool Live { get { return !destroyed && !dying && activeInHierarchy; } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		internal void Add (Component c) {
			c.gameObject = this;
			components.Add(c);
		}

		/// <summary>Adds a component; on an active object its Awake runs at once.</summary>
		public T AddComponent<T> () where T : Component, new() {
			T c = new T();
			Add(c);
			if (activeInHierarchy) c.Awaken();
			return c;
		}

		public T GetComponent<T> () where T : class {
			foreach (Component c in components) if (c is T) return c as T;
			return null;
		}

		/// <summary>Stopping its coroutines when hidden; waking what never woke when shown.</summary>
		public void SetActive (bool value) {
			// Neither OnEnable nor OnDisable is sent here, unlike Unity.
			activeSelf = value;
			if (value) Activate();
			else Engine.coroutines.RemoveAll(c => c.owner.transform.IsInside(transform));
		}

		internal void Activate () {
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray()) c.Awaken();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Activate();
		}

		public void SendMessage (string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage (string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>Calls the method of that name, public or private, on every component that has one.</summary>
		public void SendMessage (string methodName, object value, SendMessageOptions options) {
			bool received = false;
			foreach (Component c in components.ToArray()) received |= c.Call(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal void MarkDying () {
			dying = true;
			foreach (Transform child in transform.children) child.gameObject.MarkDying();
		}

		/// <summary>Leaves the scene at once, children first, each component told by OnDestroy.</summary>
		internal void Remove () {
			if (destroyed) return;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Remove();
			foreach (Component c in components.ToArray()) c.Call("OnDestroy", null);
			transform.parent = null;
			destroyed = true;
			foreach (Component c in components) c.destroyed = true;
			Engine.objects.Remove(this);
			Engine.kept.Remove(this);
			Engine.coroutines.RemoveAll(co => co.owner.gameObject == this);
		}
	}

	public class Component : Object {
		[NonSerialized] public GameObject gameObject;
		[NonSerialized] internal bool awoken, started;

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T> () where T : class { return gameObject.GetComponent<T>(); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		internal void Awaken () {
			if (awoken) return;
			awoken = true;
			Call("Awake", null);
		}

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>Runs this component's method of that name, if it has one; true if it had.</summary>
		internal bool Call (string methodName, object value) {
			string key = GetType().FullName + "." + methodName;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				for (Type t = GetType(); m == null && t != null; t = t.BaseType) {
					foreach (MethodInfo c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (c.Name == methodName && c.GetParameters().Length <= 1) { m = c; break; }
					}
				}
				methods[key] = m;
			}
			if (m == null) return false;
			try {
				m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		/// <summary>Runs the routine at once up to its first yield; the frame loop resumes it.</summary>
		public void StartCoroutine (IEnumerator routine) {
			// The coroutine starts even on an inactive object and nothing is returned. Unity
			// refuses to start on an inactive object and returns a Coroutine handle.
			var co = new Engine.Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(co);
			co.Resume();
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		[NonSerialized] Transform _parent;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		public Vector3 position {
			// The world position ignores every parent's localScale here. Unity scales the local
			// position by it.
			get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
			set { localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
		}

		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		/// <summary>Setting the parent keeps the world position and rotation.</summary>
		public Transform parent {
			get { return _parent; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children[index]; }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 InverseTransformDirection (Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		internal bool IsInside (Transform ancestor) { return this == ancestor || _parent != null && _parent.IsInside(ancestor); }
	}
}
