// The start: plays the game on the engine stand-in from the title screen into the town, with scripted input,
// and tells what happens. Run with: dotnet run --project example
using UnityEngine;

/// <summary>
/// Plays a scripted run through the title screen and the town, and prints what changes.
/// </summary>
public static class Program {
	/// <summary>
	/// Each line is stamped with the game time, to one decimal place.
	/// </summary>
	static void Say (string what) { System.Console.WriteLine("[" + Time.time.ToString("F1") + "s] " + what); }

	static Player _player;
	static ZombieElf _elf;
	/// <summary>
	/// Starting empty makes the first frame after the town is built print every line, because the
	/// lengths differ.
	/// </summary>
	static string[] _seen = new string[0];

	/// <summary>Runs frames, and after each tells every change worth seeing: ammo, health, Santa's phase, the elf's health, the screens.</summary>
	static void Frames (int count) {
		for (int i = 0; i < count; i++) {
			Engine.Frame();
			// During the title screen there is no player yet, so nothing is reported.
			if (_player == null) continue;
			string[] now = {
				"ammo " + _player.ammo + " of " + _player.maxAmmo, "health " + _player.health + " of " + _player.maxHealth,
				"Santa's phase " + Santa.instance._santaPhase, "elf health " + _elf.health,
				"menu shown " + Menu.instance.gameObject.activeSelf, "death screen shown " + DeathScreen.instance.gameObject.activeSelf,
				"success screen shown " + SuccessScreen.instance.gameObject.activeSelf };
			for (int j = 0; j < now.Length; j++) if (_seen.Length != now.Length || _seen[j] != now[j]) Say(now[j]);
			_seen = now;
		}
	}

	/// <summary>Presses the left mouse button at a screen point for one frame, then releases it there.</summary>
	public static void Click (float x, float y) {
		// The press frame makes GetMouseButtonDown true. On the release frame, Input.before still
		// holds mouse0, so GetMouseButtonUp is true.
		Input.mousePosition = new Vector3(x, y, 0);
		Input.SetMouseButton(0, true);
		Frames(1);
		Input.SetMouseButton(0, false);
		Frames(1);
	}

	/// <summary>
	/// Clicks 1 pixel inside the button's corner, so HitTest lands within its rectangle.
	/// </summary>
	static void Click (Button button) { Click(button.guiTexture.pixelInset.x + 1, button.guiTexture.pixelInset.y + 1); }

	/// <summary>Looks from the player at a target for a frame, throwing in bursts and reloading when out.</summary>
	static void Shoot (Vector3 target, int frame) {
		Camera.main.transform.position = _player.transform.position;
		Camera.main.transform.rotation = Quaternion.LookRotation(target - Camera.main.transform.position);
		// Out of every 20 frames, frames 0 to 9 hold the fire button if there is ammo, or hold
		// reload if there is none. For example, frame 25 gives 25 % 20 = 5, so it presses.
		Input.SetMouseButton(0, frame % 20 < 10 && _player.ammo > 0);
		Input.SetButton("Reload", _player.ammo == 0 && frame % 20 < 10);
		Frames(1);
	}

	public static void Main () {
		Engine.Reset();
		CameraPan pan = Level.Title();
		Frames(100);
		Say("Title: the camera pans, now at " + pan.transform.position + "; music playing: " + BackgroundMusic.instance.audio.isPlaying);
		// Finds the Start button by name among all Buttons.
		Click(GameObject.FindObjectsOfType(typeof(Button)) is Button[] buttons ? System.Array.Find(buttons, b => b.name == "Start") : null);
		Say("Start clicked: loading " + Application.loadedLevelName);

		_player = Level.Town(10);
		_elf = (ZombieElf)GameObject.FindObjectsOfType(typeof(ZombieElf))[0];
		Frames(5);
		Input.SetAxis("Vertical", 1);
		// 60 frames of forward input last 1.2 s at the default 0.02 s frame time.
		Frames(60);
		Input.SetAxis("Vertical", 0);
		Say("Walked forward to " + _player.transform.position);

		Input.SetButton("Jump", true);
		Frames(10);
		Say("Jumped: height " + _player.transform.position.y.ToString("F2"));
		Input.SetButton("Jump", false);
		Frames(60);

		Say("Throws snowballs at the elf until it falls");
		for (int i = 0; i < 3000 && !_elf.Dead; i++) Shoot(_elf.transform.position + Vector3.up, i);
		Input.SetMouseButton(0, false);
		Input.SetButton("Reload", false);
		Input.SetAxis("Vertical", -1);
		while (Vector3.Distance(_player.transform.position, _elf.transform.position) <= _elf.aggroLoseRange) Frames(1);
		Input.SetAxis("Vertical", 0);
		Say("Backed away from the elf to " + _player.transform.position);

		Say("Reloads");
		Input.SetButton("Reload", true);
		// 70 frames make 1.4 s, longer than the 1 s reload clip.
		Frames(70);
		Input.SetButton("Reload", false);

		Say("Presses Escape, then clicks Resume");
		Input.SetKey(KeyCode.Escape, true);
		Frames(1);
		Input.SetKey(KeyCode.Escape, false);
		Say("Time scale " + Time.timeScale + ", cursor locked " + Screen.lockCursor);
		// Child 0 is Resume, because Level.Player parents it first.
		Click(Menu.instance.transform.GetChild(0).GetComponent<Button>());
		Say("Time scale " + Time.timeScale + ", cursor locked " + Screen.lockCursor);

		Say("Fights Santa");
		Vector3 last = Santa.instance.transform.position;
		for (int i = 0; i < 15000 && !SuccessScreen.instance.gameObject.activeSelf && !DeathScreen.instance.gameObject.activeSelf; i++) {
			Santa santa = Santa.instance;
			Vector3 target = santa._santaPhase == SantaPhase.SantaInSled ? santa.sledModel.transform.position : santa.transform.position;
			// The velocity is estimated from Santa's move during the last frame. It is zero on the
			// first pass.
			Vector3 velocity = (santa.transform.position - last) / Time.deltaTime;
			last = santa.transform.position;
			// Leads the target by the 0.3 s throw clip plus the flight time. At a distance of 20
			// and speed 20, that is 1.3 s times the velocity.
			Shoot(target + velocity * (0.3f + Vector3.Distance(target, _player.transform.position) / _player.projectile.GetComponent<Projectile>().speed), i);
		}
		Input.SetMouseButton(0, false);
		// Runs 200 more frames, 4 s at 0.02 s each.
		Frames(200);
		Say(DeathScreen.instance.gameObject.activeSelf ? DeathScreen.instance.deadMessage.text : SuccessScreen.instance.gameObject.activeSelf ? SuccessScreen.instance.notification.text : "Santa is still " + Santa.instance._santaPhase);
	}
}
