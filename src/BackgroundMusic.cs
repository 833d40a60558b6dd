/*
 * Keeps one music player alive across scene loads; a later duplicate destroys itself in Awake.
 */
using UnityEngine;

public class BackgroundMusic : MonoBehaviour {

	public static BackgroundMusic instance;

	void Awake() {
		if (instance == null) {
			instance = this;
		}
		else {
			Destroy(gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad (gameObject);
		audio.Play ();
	}
}
