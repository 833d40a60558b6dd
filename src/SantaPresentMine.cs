/*
 * Explode spawns the explosion prefab here, keeping the prefab's rotation, then destroys itself.
 */
using UnityEngine;

public class SantaPresentMine : MonoBehaviour {
	public GameObject candyExplosionPrefab;

	public void Explode () {
		Object.Instantiate(candyExplosionPrefab, transform.position, candyExplosionPrefab.transform.rotation);
		Object.Destroy(gameObject);
	}
}
