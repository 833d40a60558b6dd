// The start: plays the game on the engine stand-in from the title screen into the town, with scripted input,
// and tells what happens. Run with: dotnet run --project example
using UnityEngine;

public static class Program {
	static void Say (string what) { System.Console.WriteLine("[" + Time.time.ToString("F1") + "s] " + what); }

	static void Click (Button button) {
		Rect r = button.guiTexture.pixelInset;
		Input.mousePosition = new Vector3(r.x + 1, r.y + 1, 0);
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Input.SetMouseButton(0, false);
		Engine.Frame();
	}

	public static void Main () {
		Engine.Reset();
		CameraPan pan = Level.Title();
		Engine.Frames(100);
		Say("Title: the camera pans, now at " + pan.transform.position + "; music playing: " + BackgroundMusic.instance.audio.isPlaying);
		Click(GameObject.FindObjectsOfType(typeof(Button)) is Button[] buttons ? System.Array.Find(buttons, b => b.name == "Start") : null);
		Say("Start clicked: loading " + Application.loadedLevelName);

		Player player = Level.Town();
		Engine.Frames(5);
		Input.SetAxis("Vertical", 1);
		Engine.Frames(50);
		Input.SetAxis("Vertical", 0);
		Say("Walked forward to " + player.transform.position);

		Input.SetButton("Jump", true);
		Engine.Frames(10);
		Say("Jumped: height " + player.transform.position.y.ToString("F2") + ", Jump flag " + player.animator.GetBool("Jump"));
		Input.SetButton("Jump", false);
		Engine.Frames(60);

		Camera.main.transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, 16) - Camera.main.transform.position);
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Input.SetMouseButton(0, false);
		Engine.Frames(60);
		Say("Threw a snowball: ammo " + player.ammo + " of " + player.maxAmmo);

		Input.SetButton("Reload", true);
		Engine.Frames(70);
		Input.SetButton("Reload", false);
		Say("Reloaded: ammo " + player.ammo);

		Input.SetKey(KeyCode.Escape, true);
		Engine.Frame();
		Input.SetKey(KeyCode.Escape, false);
		Say("Escape: menu shown " + Menu.instance.gameObject.activeSelf + ", time scale " + Time.timeScale + ", cursor locked " + Screen.lockCursor);
		Click(Menu.instance.transform.GetChild(0).GetComponent<Button>());
		Say("Resume clicked: menu shown " + Menu.instance.gameObject.activeSelf + ", time scale " + Time.timeScale);

		for (int i = 0; i < 1500 && !SuccessScreen.instance.gameObject.activeSelf && !DeathScreen.instance.gameObject.activeSelf; i++) {
			Engine.Frame();
			if (i % 250 == 0) Say("Santa is in phase " + Santa.instance._santaPhase + " at " + Santa.instance.transform.position + "; player health " + player.health);
		}
		Say(DeathScreen.instance.gameObject.activeSelf ? DeathScreen.instance.deadMessage.text : "The player stands; Santa is in phase " + Santa.instance._santaPhase);
	}
}
