/*
 * Marker object that only draws a small blue editor cube.
 */
using UnityEngine;

public class SantaWaypoint : MonoBehaviour {
	private void OnDrawGizmos () {
		Gizmos.color = Color.blue;
		Gizmos.DrawCube(transform.position, Vector3.one * 0.3f);
	}
}
