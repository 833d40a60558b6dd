/*
 * Moves a sphere by an offset while tracking which colliders on the layer mask its sweep touches.
 * Move sphere-casts along the offset, sends OnSweepTestCollisionExit for remembered colliders no
 * longer hit and OnSweepTestCollisionEnter for newly hit ones, then applies the offset. The
 * remembered list persists between Move calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class SweepTestSphere : MonoBehaviour {
	public LayerMask layerMask;
	public float radius = 0.5f;

	private List<Collider> _colliders = new List<Collider>();

	public void Move (Vector3 dif) {
		RaycastHit[] hits = Physics.SphereCastAll(transform.position, radius, dif.normalized, dif.magnitude, layerMask);
		List<Collider> colliders = new List<Collider>();
		foreach(RaycastHit hit in hits) {
			colliders.Add(hit.collider);
		}

		//check if we've exited any colliders
		for(int i = 0; i < _colliders.Count; i++) {
			if(!colliders.Contains(_colliders[i])) {
				gameObject.SendMessage("OnSweepTestCollisionExit", _colliders[i],SendMessageOptions.DontRequireReceiver);
				// Stepping i back after RemoveAt keeps the next element from being skipped.
				_colliders.RemoveAt(i);
				i--;
			}
		}

		//check if we've entered any colliders
		foreach(Collider collider in colliders) {
			if(!_colliders.Contains(collider)) {
				gameObject.SendMessage("OnSweepTestCollisionEnter", collider,SendMessageOptions.DontRequireReceiver);
				_colliders.Add(collider);
			}
		}

		transform.position += dif;
	}

	private void OnDrawGizmos () {
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}
