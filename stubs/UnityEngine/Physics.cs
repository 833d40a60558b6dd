// Stand-in for the Unity engine's physics: every collider is taken as a sphere round its object's position,
// flat ground lies at height 0, rigidbodies fall under gravity to it, and triggers report when they start to touch.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public float radius = 0.5f;
	}

	public class SphereCollider : Collider { }

	/// <summary>The terrain's collider: the ground plane at height 0, which casts and controllers pass by.</summary>
	public class TerrainCollider : Collider { }

	public class ControllerColliderHit {
		public Collider collider;
	}

	/// <summary>Moves its object; the ground at height 0 stops a fall.</summary>
	public class CharacterController : Collider {
		public bool isGrounded;

		/// <summary>Moves by motion, then tells its object of each solid collider it touches.</summary>
		public void Move (Vector3 motion) {
			if (!enabled) return;
			Vector3 p = transform.position + motion;
			isGrounded = p.y <= 0;
			if (isGrounded) p.y = 0;
			transform.position = p;
			foreach (Collider c in Physics.Colliders(~0)) {
				if (c != this && !c.isTrigger && Physics.Touch(this, c)) gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = c }, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static HashSet<Tuple<Collider, Collider>> contacts = new HashSet<Tuple<Collider, Collider>>();
		internal static HashSet<int> ignored = new HashSet<int>();

		/// <summary>The project's layer collision matrix: colliders on these two layers never touch.</summary>
		public static void IgnoreLayerCollision (int layer1, int layer2) {
			ignored.Add(layer1 << 5 | layer2);
			ignored.Add(layer2 << 5 | layer1);
		}

		internal static List<Collider> Colliders (int mask) {
			var list = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider))) {
				if (c.enabled && !(c is TerrainCollider) && ((LayerMask)mask).Contains(c.gameObject.layer)) list.Add(c);
			}
			return list;
		}

		internal static bool Touch (Collider a, Collider b) {
			return !ignored.Contains(a.gameObject.layer << 5 | b.gameObject.layer) && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius;
		}

		/// <summary>
		/// Moves the bodies by their velocity, stopping them on the ground, where a trigger that lands is told
		/// OnTriggerEnter with the terrain's collider; then sends OnTriggerEnter for each new trigger contact.
		/// </summary>
		internal static void Step (float dt) {
			foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody))) {
				if (body.isKinematic) continue;
				if (body.useGravity) body.velocity += gravity * dt;
				Vector3 from = body.transform.position, p = from + body.velocity * dt;
				if (p.y <= 0) {
					p.y = 0;
					body.velocity = Vector3.zero;
				}
				body.transform.position = p;
				Collider c = body.GetComponent<Collider>();
				if (from.y > 0 && p.y == 0 && c != null && c.isTrigger) {
					Object[] ground = Object.FindObjectsOfType(typeof(TerrainCollider));
					if (ground.Length > 0) body.gameObject.SendMessage("OnTriggerEnter", ground[0], SendMessageOptions.DontRequireReceiver);
				}
			}
			List<Collider> all = Colliders(~0);
			var now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++) {
				for (int j = i + 1; j < all.Count; j++) {
					Collider a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !Touch(a, b)) continue;
					var pair = Tuple.Create(a, b);
					now.Add(pair);
					if (contacts.Contains(pair)) continue;
					a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
					b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
				}
			}
			contacts = now;
		}

		public static bool Raycast (Vector3 origin, Vector3 direction, float distance, int layerMask) {
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}

		/// <summary>The nearest collider on the mask that the ray enters within the distance; one holding the origin is not hit.</summary>
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask) {
			hit = new RaycastHit { distance = float.PositiveInfinity };
			Vector3 d = direction.normalized;
			foreach (Collider c in Colliders(layerMask)) {
				Vector3 oc = origin - c.transform.position;
				float b = Vector3.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - c.radius * c.radius);
				if (oc.sqrMagnitude <= c.radius * c.radius || disc < 0) continue;
				float t = -b - (float)Math.Sqrt(disc);
				if (t >= 0 && t <= distance && t < hit.distance) hit = new RaycastHit { collider = c, point = origin + d * t, distance = t };
			}
			return hit.collider != null;
		}

		/// <summary>Every collider on the mask that a sphere of that radius touches as it sweeps along the direction.</summary>
		public static RaycastHit[] SphereCastAll (Vector3 origin, float radius, Vector3 direction, float distance, int layerMask) {
			var hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			foreach (Collider c in Colliders(layerMask)) {
				Vector3 center = c.transform.position;
				float t = Mathf.Clamp(Vector3.Dot(center - origin, d), 0, distance);
				Vector3 closest = origin + d * t;
				if (Vector3.Distance(closest, center) <= radius + c.radius) hits.Add(new RaycastHit { collider = c, point = center + (closest - center).normalized * c.radius, distance = t });
			}
			return hits.ToArray();
		}
	}
}
