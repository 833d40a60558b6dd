/*
 * Awake sets the static instance before Start hides the object, so ShowSuccessScreen can later
 * reactivate it.
 */
using UnityEngine;

public class SuccessScreen : MonoBehaviour {
	public static SuccessScreen instance;

	public GUIText notification;
	public float delay;

	private void Awake () {
		instance = this;
	}

	private void Start () {
		gameObject.SetActive(false);
	}

	public void ShowSuccessScreen () {
		gameObject.SetActive(true);
	}
}
