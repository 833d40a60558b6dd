/*
 * Damages the player once, on spawning, if the player is closer than damageRadius; in the editor a
 * blue wire sphere shows that radius.
 */
using UnityEngine;

public class CandyExplosion : MonoBehaviour {

	public float damageRadius;
	public float damage;
	public LayerMask damageLayerMask;

	// Use this for initialization
	void Start () {
		if (Vector3.Distance(Player.instance.transform.position, transform.position) < damageRadius) {
			Player.instance.DoDamage(damage, transform.position);
		}
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere (transform.position, damageRadius);
	}

}
