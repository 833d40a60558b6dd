/*
 * Static handle to a menu hidden at start; SetVisibility shows or hides it.
 */
using UnityEngine;

public class Menu : MonoBehaviour {

	public static Menu instance;
	
	void Awake() {
		instance = this;
	}

	// Use this for initialization
	void Start () {
		gameObject.SetActive (false);
	}
	
	public void SetVisibility (bool visible) {
		gameObject.SetActive (visible);
	}
}
