/*
 * A snowball that each physics step moves through its SweepTestSphere by speed along its forward
 * axis plus a constant ySpeed upward. On a sweep contact it damages any DamageableObject, explodes
 * a SantaMine, leaves a hit effect and destroys itself; otherwise it fades out after lifeTime.
 */
using UnityEngine;
using System.Collections;

public class Projectile : MonoBehaviour
{
    #region Variables
    public float speed;
    public float damage;

    private SweepTestSphere _sweepTestSphere;

    public GameObject hitParticleEffectPrefab;
    public GameObject fadeOutParticleEffectPrefab;

    public float lifeTime;

    public float ySpeed = 0f;
    #endregion

    #region Unity Functions
    private void Start()
    {
        _sweepTestSphere = GetComponent<SweepTestSphere>();
        StartCoroutine(DestroyAfterTime());
    }

    private void FixedUpdate()
    {
        // ySpeed never changes, so the path is a straight tilted line, not an arc.
        _sweepTestSphere.Move((transform.forward * speed + Vector3.up * ySpeed) * Time.fixedDeltaTime);
    }

    private void OnSweepTestCollisionEnter(Collider collider)
    {
        DamageableObject damageableObject = collider.GetComponent<DamageableObject>();
        if (damageableObject != null)
        {
            damageableObject.DoDamage(damage);
        }
        if (collider.tag == "SantaMine")
        {
            collider.GetComponent<SantaPresentMine>().Explode();
        }
        Instantiate(hitParticleEffectPrefab, transform.position, transform.rotation);

        Destroy(gameObject);
    }

    private IEnumerator DestroyAfterTime()
    {
        yield return new WaitForSeconds(lifeTime);
        Instantiate(fadeOutParticleEffectPrefab, transform.position, transform.rotation);
        Destroy(gameObject);
    }
    #endregion  
}
