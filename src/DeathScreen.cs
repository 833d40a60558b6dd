/*
 * Static handle to a death screen that hides itself at start until ShowDeathScreen activates it.
 */
using UnityEngine;

public class DeathScreen : MonoBehaviour {

	public static DeathScreen instance;

	public GUIText deadMessage;
	public float delay;

	void Awake() {
		instance = this;
	}

	// Use this for initialization
	void Start () {
		gameObject.SetActive (false);
	}
	
	public void ShowDeathScreen() {
		gameObject.SetActive (true);
	}
}
