/*
 * Button click handler that toggles the player's main menu.
 */
using UnityEngine;

public class ToggleMenuOnButtonClicked : MonoBehaviour {
	private void OnButtonClicked () {
		Player.instance.ToggleMainMenu();
	}
}
