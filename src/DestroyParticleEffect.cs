using UnityEngine;

public class DestroyParticleEffect : MonoBehaviour {

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Removes the object once the particle system has no live particles left.
		if (!particleSystem.IsAlive()) {
			Destroy(gameObject);
		}
	}
}
