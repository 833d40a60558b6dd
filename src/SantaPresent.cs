/*
 * A present that flies along its forward axis at a fixed speed, which Santa's aiming also uses,
 * and bursts into candy on its first trigger contact.
 */
using UnityEngine;

public class SantaPresent : MonoBehaviour
{
    public const float SANTA_PRESENT_VELOCITY = 15f;

    public GameObject candyExplosionPrefab;

    private void Start()
    {
        rigidbody.velocity = transform.forward * SANTA_PRESENT_VELOCITY;
    }

    private void OnTriggerEnter(Collider collider)
    {
        Instantiate(candyExplosionPrefab, transform.position, candyExplosionPrefab.transform.rotation);
        Destroy(gameObject);
    }
}
