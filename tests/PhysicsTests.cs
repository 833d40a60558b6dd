/*
 * Scene tests for snowballs, pickups, presents and mines. Each test builds its objects through
 * Level, advances time through the inherited Seconds and Tap helpers, and then checks health,
 * destroyed objects and the effect objects left behind, which it finds by their clone names. The
 * constructor places a player at the origin and runs one frame before any test body.
 */
using UnityEngine;
using Xunit;

public class PhysicsTests : SceneTest {
	readonly Player player;

	public PhysicsTests () {
		player = Level.Player(Vector3.zero);
		Engine.Frame();
	}

	/// <summary>
	/// Quaternion.LookRotation(heading) turns the new object so that its forward axis points along
	/// heading.
	/// </summary>
	static GameObject Spawn (GameObject prefab, Vector3 position, Vector3 heading) {
		return (GameObject)Object.Instantiate(prefab, position, Quaternion.LookRotation(heading));
	}

	/// <summary>
	/// Scans every GameObject in the scene and returns the first whose name matches exactly, or
	/// null. Unity appends "(Clone)" to the names of instantiated objects, so callers pass the name
	/// with that suffix.
	/// </summary>
	static GameObject Find (string name) {
		foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject))) if (go.name == name) return go;
		return null;
	}

	[Fact]
	public void SnowballsHurtWhatTheyReachBurstMinesAndFadeOutWhenTheyMiss () {
		ZombieElf elf = Level.ZombieElf(new Vector3(0, 0, 12));
		GameObject mine = Spawn(Level.Mine(), new Vector3(6, 0, 0), Vector3.forward);
		Engine.Frame();
		GameObject ball = Spawn(player.projectile, Vector3.zero, Vector3.forward);
		// The elf is 12 units ahead. The ball must still exist at 0.5 s and be gone by 0.7 s,
		// which brackets its arrival at the elf.
		Seconds(0.5f);
		Assert.True(ball != null);
		Seconds(0.2f);
		Assert.True(ball == null);
		Assert.Equal(90, elf.health);
		Assert.True(elf.healthBar.activeSelf);
		Assert.NotNull(Find("SnowballHit(Clone)"));

		// This throw heads along +x towards the mine at (6, 0, 0), which lies off the path of the
		// first ball.
		Spawn(player.projectile, Vector3.zero, new Vector3(1, 0, 0));
		Seconds(0.4f);
		Assert.True(mine == null);
		Assert.NotNull(Find("CandyExplosion(Clone)"));

		// Thrown backwards, the ball meets nothing. The fade effect must not exist at 1.9 s and
		// must exist by 2.1 s, which pins its lifetime between those two times.
		ball = Spawn(player.projectile, Vector3.zero, -Vector3.forward);
		Seconds(1.9f);
		Assert.Null(Find("SnowballFade(Clone)"));
		Seconds(0.2f);
		Assert.True(ball == null);
		Assert.NotNull(Find("SnowballFade(Clone)"));
	}

	[Fact]
	public void HealthPickupsHealButStayAtFullHealthAndSpeedPickupsLastTheirTime () {
		HealthPickup health = Level.Pickup<HealthPickup>(new Vector3(0, 0, 2));
		SpeedPowerup speed = Level.Pickup<SpeedPowerup>(new Vector3(0, 0, 5));
		speed.powerupTime = 2;
		CharacterMotor motor = player.GetComponent<CharacterMotor>();
		Input.SetAxis("Vertical", 1);
		// The player walks towards the health pickup at z = 2 while still at full health, so the
		// pickup must remain untouched.
		Seconds(0.2f);
		Assert.True(health != null);
		player.DoDamage(1);
		Seconds(0.5f);
		Assert.True(health == null);
		Assert.Equal(3, player.health);
		Assert.True(player.healthPickupAudioSource.isPlaying);
		Assert.True(player.healthPickupParticleSystem.IsAlive());

		Seconds(0.3f);
		// The speed pickup at z = 5 raises maxForwardSpeed from 6 to 10. The powerupTime of 2 set
		// above makes it fall back to 6 after the Seconds(2) that follows.
		Assert.True(speed == null);
		Assert.Equal(10, motor.movement.maxForwardSpeed);
		Assert.True(player.speedPowerupParticleSystem.enableEmission);
		Seconds(2);
		Assert.Equal(6, motor.movement.maxForwardSpeed);
		Assert.False(player.speedPowerupParticleSystem.enableEmission);
	}

	[Fact]
	public void PresentsAndMinesBurstIntoCandyThatHurtsOnlyWithinItsRadius () {
		GameObject present = Spawn(Level.Present(), new Vector3(0, 1, -6), Vector3.forward);
		Engine.Frames(2);
		Rigidbody body = present.rigidbody;
		// The check is on the z component to three decimal places, so the present must be launched
		// at 15 units per second along its heading while already falling.
		Assert.Equal(15, body.velocity.z, 3);
		Assert.True(body.velocity.y < 0);
		Seconds(0.4f);
		Assert.True(present == null);
		Assert.Equal(2, player.health);

		Seconds(1);
		Level.Terrain();
		present = Spawn(Level.Present(), player.transform.position + new Vector3(3.1f, 0.5f, 0), -Vector3.up);
		Engine.Frames(3);
		Assert.True(present == null);
		// The burst stays at the present's horizontal offset but at the player's height. A burst
		// at 3.1 units leaves health at 2, while one at 2.9 units below takes it to 1, so the hurt
		// radius lies between those two distances.
		Assert.Equal(player.transform.position + new Vector3(3.1f, 0, 0), Find("CandyExplosion(Clone)").transform.position);
		Assert.Equal(2, player.health);
		Spawn(Level.Present(), player.transform.position + new Vector3(2.9f, 0.5f, 0), -Vector3.up);
		Engine.Frames(3);
		Assert.Equal(1, player.health);

		Seconds(1);
		GameObject mine = Spawn(Level.Mine(), player.transform.position + new Vector3(0, 0, 2), Vector3.forward);
		Input.SetAxis("Vertical", 1);
		Seconds(0.3f);
		Assert.True(mine == null);
		Assert.Equal(0, player.health);
	}

	[Fact]
	public void APickupTouchedAtFullHealthWaitsForTheNextContact () {
		HealthPickup health = Level.Pickup<HealthPickup>(new Vector3(0, 0, 0.5f));
		// The pickup at z = 0.5 overlaps the player while health is still full. The damage that
		// follows must not make that existing contact count.
		Engine.Frames(2);
		player.DoDamage(1);
		Engine.Frames(2);
		Assert.True(health != null);
		Assert.Equal(2, player.health);
		// Walking forward and then back ends the overlap and starts a new one, and only that new
		// contact heals.
		Input.SetAxis("Vertical", 1);
		Seconds(0.5f);
		Input.SetAxis("Vertical", -1);
		Seconds(0.6f);
		Assert.True(health == null);
		Assert.Equal(3, player.health);
	}
}
