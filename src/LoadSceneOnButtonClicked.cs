/*
 * Loads the scene named sceneName when a Button reports a click.
 */
using UnityEngine;

public class LoadSceneOnButtonClicked : MonoBehaviour {

	public string sceneName;

	void OnButtonClicked() {
		Application.LoadLevel(sceneName);
	}

}
