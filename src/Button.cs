/*
 * Colours a GUITexture by its hover, press and disabled state, and sends the configured message to
 * the receiver when a press is released over it.
 */
using UnityEngine;

public class Button : MonoBehaviour {

	public Color normalColor = Color.white;
	public Color hoverColor = new Color(130/255f,0,1);
	public Color downColor = Color.red;
	public Color disabledColor = new Color(1,1,1,0.5f);

	public GameObject receiver;
	public string message = "OnButtonClicked";

	public bool disabled = false;

	public bool down = false;
	
	void Update () {
		if (disabled) {
			guiTexture.color = disabledColor;
		}
		else if (down) {
			guiTexture.color = downColor;

			// A press counts as a click only if it is released over the texture; releasing
			// elsewhere just cancels it.
			if (Input.GetMouseButtonUp (0)) {
				if (guiTexture.HitTest (Input.mousePosition)) {
					receiver.SendMessage(message, SendMessageOptions.DontRequireReceiver);
				}
				down = false;
			}
		}
		else {
			if (guiTexture.HitTest (Input.mousePosition)) {
				if (Input.GetMouseButtonDown (0)) {
					down = true;
					return;
				}
				else {
					guiTexture.color = hoverColor;
				}
			}
			else {
				guiTexture.color = normalColor;
			}
		}
	}

}
