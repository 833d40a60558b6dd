/*
 * A Player-tagged collider entering the trigger gets a timed speed boost, and the pickup destroys
 * itself.
 */
using UnityEngine;

public class SpeedPowerup : MonoBehaviour {

	public float powerupTime = 5f;

	private void OnTriggerEnter (Collider collider) {
		if(collider.tag == "Player") {
			Player.instance.ActivateSpeedPowerup(powerupTime);
			GameObject.Destroy(gameObject);
		}
	}
}
