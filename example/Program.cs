// The start: plays the game on the engine stand-in from the title screen into the town, with scripted input,
// and tells what happens. Run with: dotnet run --project example
using UnityEngine;

public static class Program {
	static void Say (string what) { System.Console.WriteLine("[" + Time.time.ToString("F1") + "s] " + what); }

	/// <summary>Presses the left mouse button at a screen point for one frame, then releases it there.</summary>
	public static void Click (float x, float y) {
		Input.mousePosition = new Vector3(x, y, 0);
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Input.SetMouseButton(0, false);
		Engine.Frame();
	}

	static void Click (Button button) { Click(button.guiTexture.pixelInset.x + 1, button.guiTexture.pixelInset.y + 1); }

	public static void Main () {
		Engine.Reset();
		CameraPan pan = Level.Title();
		Engine.Frames(100);
		Say("Title: the camera pans, now at " + pan.transform.position + "; music playing: " + BackgroundMusic.instance.audio.isPlaying);
		Click(GameObject.FindObjectsOfType(typeof(Button)) is Button[] buttons ? System.Array.Find(buttons, b => b.name == "Start") : null);
		Say("Start clicked: loading " + Application.loadedLevelName);

		Player player = Level.Town();
		player.maxHealth = 20;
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

		SantaPhase phase = Santa.instance._santaPhase;
		Vector3 last = Santa.instance.transform.position;
		for (int i = 0; i < 15000 && !SuccessScreen.instance.gameObject.activeSelf && !DeathScreen.instance.gameObject.activeSelf; i++) {
			Santa santa = Santa.instance;
			Vector3 target = santa._santaPhase == SantaPhase.SantaInSled ? santa.sledModel.transform.position : santa.transform.position;
			Vector3 velocity = (santa.transform.position - last) / Time.deltaTime;
			last = santa.transform.position;
			target += velocity * (Vector3.Distance(target, player.transform.position) / player.projectile.GetComponent<Projectile>().speed);
			Camera.main.transform.position = player.transform.position + new Vector3(0, 2, 0);
			Camera.main.transform.rotation = Quaternion.LookRotation(target - Camera.main.transform.position);
			Input.SetMouseButton(0, i % 20 < 10 && player.ammo > 0);
			Input.SetButton("Reload", player.ammo == 0 && i % 20 < 10);
			Engine.Frame();
			if (santa._santaPhase != phase) Say("Santa's bar is empty: he goes on " + (phase = santa._santaPhase) + "; player health " + player.health);
		}
		Input.SetMouseButton(0, false);
		Engine.Frames(200);
		Say(DeathScreen.instance.gameObject.activeSelf ? DeathScreen.instance.deadMessage.text : SuccessScreen.instance.gameObject.activeSelf ? SuccessScreen.instance.notification.text : "Santa is still " + phase);
	}
}
