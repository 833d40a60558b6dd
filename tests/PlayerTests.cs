/*
 * Scene tests for the player's movement, jumping, throwing, reloading, damage and death, together
 * with pausing and the GUI buttons. The constructor creates the player at the origin, keeps its
 * animator, and runs one frame, so every test starts with 3 health, 5 ammo and the player standing
 * on the ground. The tests read results from the transform, the animator parameters, the colours
 * of the ammo and health slots, and the static Menu and DeathScreen instances.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest {
	readonly Player player;
	readonly Animator animator;

	public PlayerTests () {
		player = Level.Player(Vector3.zero);
		animator = player.animator;
		Engine.Frame();
	}

	/// <summary>
	/// Moves the main camera to from and turns it to face at. Aim and movement are measured against
	/// the camera.
	/// </summary>
	static void Look (Vector3 from, Vector3 at) {
		Camera.main.transform.position = from;
		Camera.main.transform.rotation = Quaternion.LookRotation(at - from);
	}

	[Fact]
	public void AxesMoveThePlayerAlongTheCameraHeadingAndTurnIt () {
		// A yaw of 90 degrees points the camera along +x. Forward input should therefore carry the
		// player about 6 units along x in one second and turn it to a yaw near 90.
		Camera.main.transform.rotation = Quaternion.Euler(20, 90, 0);
		Input.SetAxis("Vertical", 1);
		Seconds(1);
		Assert.InRange(player.transform.position.x, 5, 7);
		Assert.InRange(player.transform.position.z, -0.1f, 0.1f);
		Assert.InRange(player.transform.rotation.eulerAngles.y, 89, 91);
		Assert.InRange(animator.GetFloat("VerticalSpeed"), 0.9f, 1.1f);
		Assert.InRange(animator.GetFloat("HorizontalSpeed"), -0.1f, 0.1f);
	}

	[Fact]
	public void JumpLiftsThePlayerAndASecondPressInTheAirJumpsAgain () {
		Tap("Jump");
		Engine.Frame();
		Assert.True(animator.GetBool("Jump"));
		Assert.True(player.transform.position.y > 0);
		Seconds(0.2f);
		Tap("Jump");
		Engine.Frame();
		Assert.True(animator.GetBool("DoubleJump"));
		Seconds(2);
		// Exact equality with 0 means the player must land back on the ground level it started
		// from.
		Assert.Equal(0, player.transform.position.y);
		Assert.True(animator.GetBool("Grounded"));
	}

	[Fact]
	public void AClickSpendsOneSnowballThrownAtWhatTheCameraLooksAt () {
		GameObject target = Level.Object("Snowman", new Vector3(10, 0, 10));
		Level.Collider<SphereCollider>(target, 1);
		Look(new Vector3(0, 3, -5), target.transform.position);
		Tap("mouse0");
		// The spend is immediate on the tap, and the highest slot (index 4 of 5) is the first to
		// grey out.
		Assert.Equal(4, player.ammo);
		Assert.True(animator.GetBool("Throw"));
		Assert.Equal(player.ammoNotAvailable, player.ammoSlots[4].color);
		Assert.Equal(player.ammoAvailable, player.ammoSlots[3].color);
		Seconds(0.35f);
		Projectile ball = (Projectile)Assert.Single(Object.FindObjectsOfType(typeof(Projectile)));
		// The camera ray from (0, 3, -5) to the snowman runs along (10, -3, 15). Stepping back one
		// unit along it from the centre, matching the collider radius of 1, gives the hit point.
		// The ball leaving the origin must head towards that point.
		Vector3 hitPoint = new Vector3(10, 0, 10) - new Vector3(10, -3, 15).normalized;
		Assert.True(Vector3.Distance(ball.transform.forward, hitPoint.normalized) < 0.01f);

		player.ammo = 0;
		// This pause lets the earlier throw finish first, so that the click with 0 ammo is judged
		// only on the empty ammo.
		Seconds(0.5f);
		Program.Click(0, 0);
		Assert.Equal(0, player.ammo);
		Assert.True(player.outOfSnowballsAudioSource.isPlaying);
	}

	[Fact]
	public void ReloadOnTheGroundRefillsAmmoAndSlots () {
		Program.Click(0, 0);
		Seconds(0.5f);
		Tap("Reload");
		Assert.True(animator.GetBool("Reload"));
		Seconds(1.1f);
		Assert.Equal(5, player.ammo);
		Assert.All(player.ammoSlots, slot => Assert.Equal(player.ammoAvailable, slot.color));
	}

	[Fact]
	public void HitsHurtAndKnockBackUntilDeathShowsTheDeathScreen () {
		player.DoDamage(1, new Vector3(-1, 0, 0));
		Assert.Equal(2, player.health);
		Assert.True(player.tookDamageAudioSource.isPlaying);
		Assert.Equal(player.healthNotAvailable, player.healthSlots[2].color);
		// A second hit straight after the first leaves health at 2, so a hit makes the player
		// immune to further damage for a short time.
		player.DoDamage(1, Vector3.zero);
		Assert.Equal(2, player.health);
		bool blinked = false;
		for (int i = 0; i < 10; i++) {
			Engine.Frame();
			blinked |= player.elfMesh.material.color.Equals(Color.red);
		}
		Assert.True(blinked);
		// The ten frames must include at least one red frame of the blink. The player must also be
		// thrown back to positive x and lifted above 0.5 units.
		Assert.True(player.transform.position.x > 0.5f && player.transform.position.y > 0.5f);

		Seconds(1);
		player.DoDamage(1);
		Seconds(1.1f);
		player.DoDamage(1);
		Assert.Equal(0, player.health);
		Assert.False(Screen.lockCursor);
		// The death screen must stay hidden for 1.9 s after the fatal hit and be showing by 2.1 s.
		Seconds(1.9f);
		Assert.False(DeathScreen.instance.gameObject.activeSelf);
		Seconds(0.2f);
		Assert.True(DeathScreen.instance.gameObject.activeSelf);
		// The message is compared as an exact string, so its wording, line break and one-decimal
		// time all have to match.
		Assert.Equal("You survived 2.3 seconds.\nElf Town was destroyed by Santa Claws!", DeathScreen.instance.deadMessage.text);
	}

	[Fact]
	public void EscapeAndTheToggleButtonPauseAndResume () {
		Tap("Escape");
		Assert.True(Menu.instance.gameObject.activeSelf);
		Assert.Equal(0, Time.timeScale);
		Assert.False(Screen.lockCursor);
		Assert.False(Camera.main.GetComponent<MouseOrbit>().enabled);
		Assert.False(player.GetComponent<CharacterMotor>().canControl);
		Input.SetAxis("Vertical", 1);
		// Time.timeScale is 0 and canControl is off, so held input moves nothing while the game is
		// paused.
		Seconds(0.5f);
		Assert.Equal(Vector3.zero, player.transform.position);

		// The click at (10, 410) lands on the toggle button in the pause menu, which undoes every
		// paused setting checked above.
		Program.Click(10, 410);
		Assert.False(Menu.instance.gameObject.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Screen.lockCursor);
		Assert.True(Camera.main.GetComponent<MouseOrbit>().enabled);
		Assert.True(player.GetComponent<CharacterMotor>().canControl);
	}

	[Fact]
	public void ButtonsShowTheirStatesAndSendTheirMessageOnlyOnARelease () {
		Button start = Level.Button<LoadSceneOnButtonClicked>("Start", 100, 200);
		start.GetComponent<LoadSceneOnButtonClicked>().sceneName = "Town";
		Button quit = Level.Button<CloseGameOnButtonClicked>("Quit", 100, 100);
		Input.mousePosition = new Vector3(110, 210, 0);
		Engine.Frames(2);
		Assert.Equal(start.hoverColor, start.guiTexture.color);
		Assert.Equal(quit.normalColor, quit.guiTexture.color);
		Input.SetMouseButton(0, true);
		Engine.Frames(2);
		Assert.Equal(start.downColor, start.guiTexture.color);
		// The press began over Start but the release happens at (0, 0), so no level loads and
		// loadedLevelName stays null.
		Input.mousePosition = new Vector3(0, 0, 0);
		Input.SetMouseButton(0, false);
		Engine.Frame();
		Assert.Null(Application.loadedLevelName);

		quit.disabled = true;
		// While disabled, the button shows disabledColor and does not act on a full click.
		Program.Click(110, 110);
		Assert.Equal(quit.disabledColor, quit.guiTexture.color);
		Assert.False(Application.quitRequested);
		quit.disabled = false;
		Program.Click(110, 110);
		Assert.True(Application.quitRequested);
		Program.Click(110, 210);
		Assert.Equal("Town", Application.loadedLevelName);
	}

	[Fact]
	public void InOpenAirTheBallFollowsTheCameraAndAClickMidThrowSpendsNothing () {
		Look(new Vector3(0, 3, -5), new Vector3(5, 3, 0));
		Tap("mouse0");
		Engine.Frame();
		// This second tap falls during the throw started a frame earlier, so ammo stays at 4 and
		// only one projectile appears.
		Tap("mouse0");
		Assert.Equal(4, player.ammo);
		Seconds(0.35f);
		Projectile ball = (Projectile)Assert.Single(Object.FindObjectsOfType(typeof(Projectile)));
		// When the camera looks at empty space, the ball flies along the camera's forward
		// direction.
		Assert.True(Vector3.Distance(ball.transform.forward, Camera.main.transform.forward) < 0.01f);
	}

	[Fact]
	public void ReloadIsRefusedAtFullAmmoAndInTheAir () {
		// At the full 5 ammo the reload is refused. After ammo is set to 2, the reload is refused
		// again because the player is in the air.
		Tap("Reload");
		Assert.False(animator.GetBool("Reload"));
		player.ammo = 2;
		Tap("Jump");
		Seconds(0.1f);
		Tap("Reload");
		Assert.False(animator.GetBool("Reload"));
		Seconds(2);
		Assert.Equal(2, player.ammo);
	}

	[Fact]
	public void InTheAirThePlayerFacesItsTravelAndOnceDeadItStandsStill () {
		Input.SetAxis("Horizontal", 1);
		Input.SetButton("Jump", true);
		Seconds(0.5f);
		Assert.True(player.transform.position.y > 0);
		// With only horizontal input held, the player should face roughly +x (a yaw of 80 to 100
		// degrees) while airborne.
		Assert.InRange(player.transform.rotation.eulerAngles.y, 80, 100);
		Seconds(1);
		// This damage takes all 3 health. The position recorded afterwards must not change during
		// the following second.
		player.DoDamage(3);
		Vector3 at = player.transform.position;
		Seconds(1);
		Assert.Equal(at, player.transform.position);
		Assert.True(animator.GetBool("Dead"));
	}
}
