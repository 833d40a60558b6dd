using UnityEngine;

/// <summary>
/// Quits the application when a Button sends OnButtonClicked to this object.
/// </summary>
public class CloseGameOnButtonClicked : MonoBehaviour {

	void OnButtonClicked() {
		Application.Quit();
	}

}
