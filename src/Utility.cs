/*
 * Helpers that reduce a rotation to its yaw, or a vector to its horizontal part.
 */
using UnityEngine;

public class Utility {
	public static Quaternion OnlyYRotation (Quaternion rot) {
		return Quaternion.Euler(0f, rot.eulerAngles.y, 0f);
	}

	public static Vector3 OnlyYRotation (Vector3 vec) {
		return new Vector3(vec.x, 0f, vec.z);
	}
}
