/*
 * Base for damageable things; Dead is true once health drops to zero or below.
 */
using UnityEngine;

public abstract class DamageableObject : MonoBehaviour {

	public float health;
	public bool Dead { get { return health <= 0; } }

	public abstract void DoDamage(float damage);

}
