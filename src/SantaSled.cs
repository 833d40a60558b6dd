/*
 * Passes damage to the linked Santa only while its phase is SantaInSled.
 */
using UnityEngine;

public class SantaSled : DamageableObject {

    public Santa santa;

    public override void DoDamage(float damage) {
        if(santa._santaPhase == SantaPhase.SantaInSled) {
            santa.DoDamage(damage);
        }
    }
}
