/*
 * Relays Santa's throw and melee animation events to the receiver object.
 */
using UnityEngine;

public class ForwardSantaEvents : MonoBehaviour {

	public GameObject receiver;
	
	void OnThrowPresent() {
		receiver.SendMessage ("OnThrowPresent");
	}

	void OnMeleeAttack() {
		receiver.SendMessage ("OnMeleeAttack");
	}

}
