/*
 * Only a player below full health picks this up; otherwise it stays.
 */
using UnityEngine;

public class HealthPickup : MonoBehaviour {

	void OnTriggerEnter(Collider collider) {
		if (collider.tag == "Player" && !Player.instance.IsFullHealth) {
			Player.instance.ActivatePowerup();
			Destroy (gameObject);
		}
	}

}
