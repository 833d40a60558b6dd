/*
 * Scene tests for the enemies. The constructor of each test runs Level.Graph(), places a radius-2
 * obstacle at (0,0,10) and puts the player at the origin. Each test then creates a ZombieElf or a
 * Santa through Level, moves the player by hand and drives time with Engine.Frame, Engine.Frames
 * or Seconds. Between those steps it asserts positions, health, Santa's phase and which objects
 * have spawned.
 */
using UnityEngine;
using Xunit;

public class EnemyTests : SceneTest {
	readonly Player player;

	public EnemyTests () {
		Level.Graph();
		Level.Obstacle(new Vector3(0, 0, 10), 2);
		player = Level.Player(Vector3.zero);
	}


	/// <summary>Runs frames until Santa has thrown a present; null if he throws none within five seconds.</summary>
	static SantaPresent Thrown () {
		// Presents that already exist are recorded first, so only a present spawned during the
		// loop is returned.
		var before = new System.Collections.Generic.List<Object>(Object.FindObjectsOfType(typeof(SantaPresent)));
		for (int i = 0; i < 250; i++) {
			Engine.Frame();
			foreach (SantaPresent p in Object.FindObjectsOfType(typeof(SantaPresent))) if (!before.Contains(p)) return p;
		}
		return null;
	}

	static Vector3 Flat (Vector3 v) { return Utility.OnlyYRotation(v); }

	[Fact]
	public void ZombieElfChasesAroundTheRockStrikesGivesUpAndComesBackAfterDeath () {
		ZombieElf elf = Level.ZombieElf(new Vector3(0, 0, 16));
		Seconds(1);
		// With the player 16 units away the elf has not moved at all after a second.
		Assert.Equal(new Vector3(0, 0, 16), elf.transform.position);

		// Now the obstacle at z=10 lies between the player at z=7 and the elf at z=16. The loop
		// runs until the first hit drops health from 3, or 150 frames pass. The elf must never
		// come within 1.9 of the obstacle's centre, and must swing more than 1.5 sideways to get
		// round it.
		player.transform.position = new Vector3(0, 0, 7);
		float widest = 0;
		for (int i = 0; i < 150 && player.health == 3; i++) {
			Engine.Frame();
			widest = System.Math.Max(widest, Mathf.Abs(elf.transform.position.x));
			Assert.True(Vector3.Distance(elf.transform.position, new Vector3(0, 0, 10)) > 1.9f);
		}
		Assert.True(widest > 1.5f);
		Assert.Equal(2, player.health);
		Assert.True(elf.elfLeftFootstepAudioSource.isPlaying || elf.elfRightFootstepAudioSource.isPlaying);

		// The player is moved 12 units to the side. After a second, the elf's CharacterMotor move
		// direction shows which way it is heading. Putting the player 20 units behind along that
		// line must leave the elf standing still for two seconds.
		player.transform.position += new Vector3(12, 0, 0);
		Seconds(1);
		Vector3 away = elf.GetComponent<CharacterMotor>().inputMoveDirection;
		player.transform.position = elf.transform.position - away * 20;
		Engine.Frame();
		Vector3 stopped = elf.transform.position;
		Seconds(2);
		Assert.True(Vector3.Distance(elf.transform.position, stopped) < 0.1f);

		player.transform.position = stopped + away * 9;
		// After a 25-point hit the health bar shows with x scale 1.5. The further 75 points hide
		// the bar, and the player is moved 30 units away.
		elf.DoDamage(25);
		Assert.True(elf.healthBar.activeSelf);
		Assert.Equal(1.5f, elf.healthBar.transform.localScale.x, 3);
		Seconds(1);
		elf.DoDamage(75);
		player.transform.position -= away * 30;
		Assert.False(elf.healthBar.activeSelf);
		Vector3 fell = elf.transform.position;
		// Up to 4.9 seconds the fallen elf stays still and Dead. By 5.1 seconds its health is back
		// to maxHealth, and it stays near where it fell.
		Seconds(4.9f);
		Assert.Equal(fell, elf.transform.position);
		Assert.True(elf.Dead);
		Seconds(0.2f);
		Assert.Equal(elf.maxHealth, elf.health);
		Seconds(2);
		Assert.True(Vector3.Distance(elf.transform.position, fell) < 0.1f);
	}

	[Fact]
	public void SantaFliesInThrowsPresentsAndFightsThroughHisPhasesToTheEnd () {
		player.maxHealth = 50;
		Santa santa = Level.Santa(new Vector3(0, 20, -25));
		Vector3 first = santa.santaFlyingWaypoints[0].transform.position;
		// The intro is allowed up to 300 frames and must end in SantaInSled near the first flying
		// waypoint.
		for (int i = 0; i < 300 && santa._santaPhase == SantaPhase.Intro; i++) Engine.Frame();
		Assert.Equal(SantaPhase.SantaInSled, santa._santaPhase);
		Assert.True(Vector3.Distance(santa.transform.position, first) < 1.5f);

		GameObject sled = santa.sledModel;
		// A projectile placed 1.4 behind the sled, along Santa's forward, must register after two
		// frames as Santa health 10 and show the bar.
		Object.Instantiate(player.projectile, sled.transform.position - santa.transform.forward * 1.4f, santa.transform.rotation);
		Engine.Frames(2);
		Assert.Equal(10, santa.health);
		Assert.True(santa.healthBar.activeSelf);

		SantaPresent present = Thrown();
		// The thrown present must face the player on the flat within a dot of 0.95.
		Vector3 toPlayer = Flat(player.transform.position - present.transform.position).normalized;
		Assert.True(Vector3.Dot(Flat(present.transform.forward).normalized, toPlayer) > 0.95f);

		float sledHeight = sled.transform.position.y;
		// DoDamage(10) switches to SantaRunningAroundTown. The sled is unparented and its first
		// child hidden, and within a second it has fallen more than 4.
		santa.DoDamage(10);
		Assert.Equal(SantaPhase.SantaRunningAroundTown, santa._santaPhase);
		Assert.Null(sled.transform.parent);
		Assert.False(sled.transform.GetChild(0).gameObject.activeSelf);
		Seconds(1);
		Assert.True(sled.transform.position.y < sledHeight - 4);
		Object.Instantiate(player.projectile, sled.transform.position + new Vector3(0, 0, -1.4f), Quaternion.identity);
		Engine.Frames(2);
		Assert.Equal(20, santa.health);
		Vector3 landed = santa.transform.position;
		Seconds(2.5f);
		Assert.Equal(0, santa.transform.position.y);
		Assert.Equal(0, sled.transform.position.y);
		Assert.True(Vector3.Distance(santa.transform.position, landed) > 3);
		Assert.NotEmpty(Object.FindObjectsOfType(typeof(SantaPresentMine)));
		Assert.NotNull(Thrown());

		santa.DoDamage(20);
		Assert.Equal(SantaPhase.SantaChasingPlayer, santa._santaPhase);
		float health = player.health;
		player.transform.position = new Vector3(-12, 0, -12);
		// The chase is given up to 1500 frames to land one melee hit from within meleeAttackRange.
		for (int i = 0; i < 1500 && player.health == health; i++) Engine.Frame();
		Assert.True(Vector3.Distance(santa.transform.position, player.transform.position) < santa.meleeAttackRange);
		Assert.Equal(health - 1, player.health);

		santa.DoDamage(20);
		Assert.True(santa.santaDeathAudioSource.isPlaying);
		Seconds(2.1f);
		Assert.True(SuccessScreen.instance.gameObject.activeSelf);
		Assert.StartsWith("Congratulations!\nYour time: ", SuccessScreen.instance.notification.text);
	}

	[Fact]
	public void ASnowballInTheIntroEndsItAndTheSledFightBegins () {
		Santa santa = Level.Santa(new Vector3(0, 20, -25));
		Engine.Frame();
		Object.Instantiate(player.projectile, santa.transform.position - santa.transform.forward * 1.4f, santa.transform.rotation);
		Engine.Frames(2);
		Assert.Equal(SantaPhase.SantaInSled, santa._santaPhase);
		Assert.NotNull(Thrown());
	}

	[Fact]
	public void SantaChasesOnOnceAPathIsFoundAfterAFailedOne () {
		// Without the pathfinding object the first path fails, so after two seconds Santa sits
		// where he dropped, at (-15,0,-15). Once Level.Graph() is rebuilt, two seconds must bring
		// him over 2 units nearer the player.
		Object.DestroyImmediate(AstarPath.active.gameObject);
		Santa santa = Level.Santa(new Vector3(-15, 12, -15));
		Engine.Frame();
		santa.DoDamage(20);
		santa.DoDamage(20);
		Assert.Equal(SantaPhase.SantaChasingPlayer, santa._santaPhase);
		Seconds(2);
		Vector3 stuck = santa.transform.position;
		Assert.Equal(new Vector3(-15, 0, -15), stuck);

		Level.Graph();
		Seconds(2);
		Assert.True(Vector3.Distance(santa.transform.position, player.transform.position) < Vector3.Distance(stuck, player.transform.position) - 2);
	}

	[Fact]
	public void SantaThrowsNoPresentAtAPlayerOutOfRangeButOnceItComesNear () {
		// At (60,0,60) the player is out of range, so no present appears within Thrown's 250
		// frames, though Santa is in the sled phase.
		player.transform.position = new Vector3(60, 0, 60);
		Santa santa = Level.Santa(new Vector3(-15, 12, -15));
		Assert.Null(Thrown());
		Assert.Equal(SantaPhase.SantaInSled, santa._santaPhase);
		player.transform.position = Vector3.zero;
		Assert.NotNull(Thrown());
	}
}
