/*
 * Three collider shapes, Sphere, Capsule and Ray, with Sphere as default.
 */
using UnityEngine;

namespace Pathfinding {
	public enum ColliderType {
		Sphere,
		Capsule,
		Ray
	}
}
