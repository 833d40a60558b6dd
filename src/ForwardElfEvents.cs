/*
 * Relays elf animation event callbacks to the receiver by SendMessage; Unity logs an error if the
 * receiver has no matching handler.
 */
using UnityEngine;

public class ForwardElfEvents : MonoBehaviour {

	public GameObject receiver;

	void OnSpawnSnowball() {
		receiver.SendMessage("OnSpawnSnowball");
	}

	void OnReloadFinished() {
		receiver.SendMessage("OnReloadFinished");
	}

	void OnLeftFootDown() {
		receiver.SendMessage("OnLeftFootDown");
	}

	void OnRightFootDown() {
		receiver.SendMessage("OnRightFootDown");
	}

}
