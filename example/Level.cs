// The engine's part of the scenes: scenes are assets and are not written, so this builds their objects with
// the game's own components and sets their fields as the scenes would. The tests build on it too.
using UnityEngine;
using Pathfinding;

/// <summary>
/// Builds every object the title screen and the town need, in code, giving each one the components
/// and field values the game scripts read; the tests call the same builders.
/// </summary>
public static class Level {
	/// <summary>
	/// These numbers are used both as GameObject.layer values and as bit positions in masks:
	/// ObstacleLayer 10 becomes the mask 1 &lt;&lt; 10 = 1024, and NotPlayer clears only bit 8.
	/// </summary>
	public const int PlayerLayer = 8, EnemyLayer = 9, ObstacleLayer = 10, PresentLayer = 11;
	/// <summary>What snowballs and the player's aim can hit: everything but the player.</summary>
	public static readonly LayerMask NotPlayer = ~(1 << PlayerLayer);

	/// <summary>
	/// Every other builder here starts from this one. The layer defaults to 0 unless a caller
	/// passes one of the constants above.
	/// </summary>
	public static GameObject Object (string name, Vector3 position, int layer = 0) {
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.layer = layer;
		return go;
	}

	/// <summary>An object kept out of the scene, to be copied by Instantiate.</summary>
	public static GameObject Prefab (string name) {
		GameObject go = new GameObject(name);
		// Left inactive, so the template's components are already in place when a copy is made
		// from it.
		go.SetActive(false);
		return go;
	}

	public static GameObject Child (GameObject parent, string name, Vector3 localPosition) {
		// The offset is added to the parent's world position, and the child takes the parent's
		// layer, so a model, sled or health bar sits on the same layer as its owner.
		GameObject go = Object(name, parent.transform.position + localPosition, parent.layer);
		go.transform.parent = parent.transform;
		return go;
	}

	public static AudioSource Sound (GameObject go, float length) {
		AudioSource source = go.AddComponent<AudioSource>();
		// The clip length decides how long AudioSource.isPlaying stays true after Play. For
		// example, with 0.5 it turns false once Time.time has moved 0.5 s past the call.
		source.clip = new AudioClip { length = length };
		return source;
	}

	/// <summary>
	/// This is used both for SphereCollider and for CharacterController. It sets only the radius
	/// and whether the collider is a trigger, and a solid collider is the default.
	/// </summary>
	public static T Collider<T> (GameObject go, float radius, bool trigger = false) where T : Collider, new() {
		T c = go.AddComponent<T>();
		c.radius = radius;
		c.isTrigger = trigger;
		return c;
	}

	public static GameObject Effect (string name, float duration) {
		GameObject go = Prefab(name);
		// The duration is how long ParticleSystem.IsAlive reports true after the system starts
		// playing.
		go.AddComponent<ParticleSystem>().duration = duration;
		go.AddComponent<DestroyParticleEffect>();
		return go;
	}

	public static GUITexture Gui (GameObject go, float x, float y) {
		GUITexture t = go.AddComponent<GUITexture>();
		// Every GUI element is a 100 by 30 rectangle with its corner at (x, y). HitTest is
		// pixelInset.Contains, so a button at (100, 200) takes clicks from x 100 to 200 and y 200
		// to 230.
		t.pixelInset = new Rect(x, y, 100, 30);
		return t;
	}

	/// <summary>
	/// The receiver component T is added to the same object as the Button, and the Button's
	/// receiver is set to that object. The GUITexture is added first, so the button already has its
	/// rectangle.
	/// </summary>
	public static Button Button<T> (string name, float x, float y) where T : MonoBehaviour, new() {
		GameObject go = Object(name, Vector3.zero);
		Gui(go, x, y);
		go.AddComponent<T>();
		Button button = go.AddComponent<Button>();
		button.receiver = go;
		return button;
	}

	public static GameObject Snowball () {
		GameObject go = Prefab("Snowball");
		// The snowball's sweep is masked with NotPlayer, so it is tested against every layer
		// except the player's.
		go.AddComponent<SweepTestSphere>().layerMask = NotPlayer;
		Projectile p = go.AddComponent<Projectile>();
		// The speed of 20 is also read by Program when it aims ahead of a moving target.
		p.speed = 20;
		p.damage = 10;
		p.lifeTime = 2;
		// Each snowball prefab gets its own pair of half-second effect templates: one for a hit
		// and one for fading out.
		p.hitParticleEffectPrefab = Effect("SnowballHit", 0.5f);
		p.fadeOutParticleEffectPrefab = Effect("SnowballFade", 0.5f);
		return go;
	}

	public static GameObject CandyExplosion () {
		GameObject go = Effect("CandyExplosion", 1);
		CandyExplosion c = go.AddComponent<CandyExplosion>();
		// The explosion deals 1 damage within a radius of 3.
		c.damageRadius = 3;
		c.damage = 1;
		return go;
	}

	/// <summary>A present, on a layer that passes through Santa and his sled.</summary>
	public static GameObject Present () {
		// Engine.Reset clears the ignored layer pairs. Because this rule is added here, building a
		// present after a reset sets it again.
		Physics.IgnoreLayerCollision(PresentLayer, EnemyLayer);
		GameObject present = Prefab("Present");
		present.layer = PresentLayer;
		// The present is a trigger sphere with a Rigidbody and its own candy explosion template.
		Collider<SphereCollider>(present, 0.3f, true);
		present.AddComponent<Rigidbody>();
		present.AddComponent<SantaPresent>().candyExplosionPrefab = CandyExplosion();
		return present;
	}

	public static GameObject Mine () {
		GameObject mine = Prefab("Mine");
		// Unlike the present, the mine has a solid sphere, no Rigidbody, and the SantaMine tag.
		mine.tag = "SantaMine";
		Collider<SphereCollider>(mine, 0.5f);
		mine.AddComponent<SantaPresentMine>().candyExplosionPrefab = CandyExplosion();
		return mine;
	}

	/// <summary>The main camera, the player with its elf model, the HUD, the pause menu and the end screens.</summary>
	public static Player Player (Vector3 position, int health = 3) {
		// The camera starts 2 above and 5 behind the player. Its MainCamera tag is what
		// Camera.main searches for.
		GameObject camera = Object("Main Camera", position + new Vector3(0, 2, -5));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<MouseOrbit>();

		GameObject menu = Object("Menu", Vector3.zero);
		menu.AddComponent<Menu>();
		// Resume is parented first, so it is the menu's child 0, which is the child Program
		// clicks. MenuButton stays unparented.
		Button resume = Button<ToggleMenuOnButtonClicked>("Resume", 100, 100);
		resume.transform.parent = menu.transform;
		Button<ToggleMenuOnButtonClicked>("MenuButton", 0, 400);

		GameObject death = Object("DeathScreen", Vector3.zero);
		death.AddComponent<DeathScreen>().deadMessage = death.AddComponent<GUIText>();
		// DeathScreen.instance is read right after AddComponent, so this needs the static instance
		// to be set by the time AddComponent returns. SuccessScreen works the same way below.
		DeathScreen.instance.delay = 2;
		GameObject success = Object("SuccessScreen", Vector3.zero);
		success.AddComponent<SuccessScreen>().notification = success.AddComponent<GUIText>();
		SuccessScreen.instance.delay = 2;

		// The player is on PlayerLayer, the one layer that NotPlayer leaves out.
		GameObject go = Object("Player", position, PlayerLayer);
		go.tag = "Player";
		// The CharacterController is added before CharacterMotor, because CharacterMotor's Awake
		// looks up the controller on the same object.
		Collider<CharacterController>(go, 0.5f);
		go.AddComponent<CharacterMotor>();
		Player p = go.AddComponent<Player>();
		GameObject model = Child(go, "ElfModel", Vector3.zero);
		p.animator = model.AddComponent<Animator>();
		p.elfMesh = model.AddComponent<SkinnedMeshRenderer>();
		// ModelHost sends clip events and footsteps to this model object, so ForwardElfEvents sits
		// here with the player object as its receiver.
		model.AddComponent<ForwardElfEvents>().receiver = go;
		ModelHost host = model.AddComponent<ModelHost>();
		host.footsteps = true;
		// When the Throw bool is set and Dead is not, ModelHost plays the Throw state on layer 1
		// for 0.3 s, then returns to Idle and sends OnSpawnSnowball. Using layer 1 lets it run
		// alongside the base-layer clips.
		host.AddClip("Throw", 1, "UpperBodyLayer.Throw", "UpperBodyLayer.Idle", 0.3f, "OnSpawnSnowball");
		// Reload holds the base layer for 1 s before OnReloadFinished is sent. The two jump clips
		// send nothing.
		host.AddClip("Reload", 0, "Base Layer.Reload", "Base Layer.Idle", 1, "OnReloadFinished");
		host.AddClip("Jump", 0, "Base Layer.JumpStart", "Base Layer.Idle", 0.2f, null);
		host.AddClip("DoubleJump", 0, "Base Layer.DoubleJump", "Base Layer.Idle", 0.2f, null);

		p.projectile = Snowball();
		// ammoSlots has one entry per unit of ammo, so its length and maxAmmo are both 5.
		p.maxAmmo = 5;
		p.maxHealth = health;
		p.ammoSlots = new GUITexture[5];
		// The ammo slots sit at x 600, 630, 660, 690 and 720.
		for (int i = 0; i < 5; i++) p.ammoSlots[i] = Gui(Object("AmmoSlot", Vector3.zero), 600 + i * 30, 0);
		p.healthSlots = new GUITexture[health];
		// There is one health slot per point of health. Town(10) lays out ten of them, from x 0 to
		// 270.
		for (int i = 0; i < health; i++) p.healthSlots[i] = Gui(Object("HealthSlot", Vector3.zero), i * 30, 0);
		p.ammoAvailable = Color.white;
		// The unavailable colours are the same hues at 0.2 alpha.
		p.ammoNotAvailable = new Color(1, 1, 1, 0.2f);
		p.healthAvailable = Color.red;
		p.healthNotAvailable = new Color(1, 0, 0, 0.2f);
		p.throwForce = 10;
		p.counterThrowForce = 10;
		p.elfLeftFootstepAudioSource = Sound(go, 0.2f);
		p.elfRightFootstepAudioSource = Sound(go, 0.2f);
		p.tookDamageAudioSource = Sound(go, 0.5f);
		p.normalRunSpeed = 6;
		p.powerupRunSpeed = 10;
		p.speedPowerupParticleSystem = go.AddComponent<ParticleSystem>();
		p.speedPowerupParticleSystem.playOnAwake = false;
		p.speedPickupAudioSource = Sound(go, 0.5f);
		p.healthPickupParticleSystem = go.AddComponent<ParticleSystem>();
		p.healthPickupAudioSource = Sound(go, 0.5f);
		p.outOfSnowballsAudioSource = Sound(go, 0.5f);
		p.aimLayerMask = NotPlayer;
		// After a hit the player is immune for 1 s, blinking with a 0.2 s period.
		p.immuneTimeAfterHit = 1;
		p.immuneBlinkTime = 0.2f;
		return p;
	}

	/// <summary>A health bar above an enemy: hidden while full or empty.</summary>
	static GameObject HealthBar (GameObject parent) {
		// The bar is placed 2.5 above the enemy's origin. Its Renderer supplies the material whose
		// colour can be set.
		GameObject bar = Child(parent, "HealthBar", new Vector3(0, 2.5f, 0));
		bar.AddComponent<Renderer>();
		return bar;
	}

	public static AstarPath Graph () {
		AstarPath graph = Object("A*", Vector3.zero).AddComponent<AstarPath>();
		// With the default nodeSize of 1 and a center at zero, node centres run from -29.5 to 29.5
		// on x and z. The value for x = 0 is (0 + 0.5 - 30) * 1.
		graph.width = graph.depth = 60;
		// Scan runs in AstarPath.Start, on the first frame, so obstacles built after this call in
		// the same setup are still marked.
		graph.obstacleMask = 1 << ObstacleLayer;
		return graph;
	}

	public static GameObject Obstacle (Vector3 position, float radius) {
		GameObject go = Object("Rock", position, ObstacleLayer);
		// Scan marks a node unwalkable when its horizontal distance from this centre is less than
		// the radius. For Town's rock at (0, 0, 10) with radius 2, the node at (0.5, 0, 9.5) is
		// 0.71 away and is blocked.
		Collider<SphereCollider>(go, radius);
		return go;
	}

	public static ZombieElf ZombieElf (Vector3 position) {
		GameObject go = Object("ZombieElf", position, EnemyLayer);
		Collider<CharacterController>(go, 0.5f);
		// The elf's forward speed is 4, while its sideways and backward speeds stay at the default
		// 6. CharacterMotor picks the speed by whichever local axis dominates the input.
		go.AddComponent<CharacterMotor>().movement.maxForwardSpeed = 4;
		go.AddComponent<Seeker>();
		ZombieElf elf = go.AddComponent<ZombieElf>();
		elf.healthBar = HealthBar(go);
		elf.healthBarMaxX = 2;
		elf.damage = 1;
		GameObject model = Child(go, "ZombieElfModel", Vector3.zero);
		elf.zombieElfModel = model.AddComponent<Animator>();
		model.AddComponent<ForwardElfEvents>().receiver = go;
		ModelHost host = model.AddComponent<ModelHost>();
		host.footsteps = true;
		// The elf's attack reuses the Throw state on the base layer and sends OnSpawnSnowball
		// after 0.5 s.
		host.AddClip("Attack", 0, "Base Layer.Throw", "Base Layer.Idle", 0.5f, "OnSpawnSnowball");
		elf.meleeAttackRange = 2;
		elf.meleeAttackStartRange = 1.5f;
		// Aggro starts at 10 and is lost beyond 15. Program backs away until the distance passes
		// aggroLoseRange.
		elf.aggroRange = 10;
		elf.aggroLoseRange = 15;
		elf.elfLeftFootstepAudioSource = Sound(go, 0.2f);
		elf.elfRightFootstepAudioSource = Sound(go, 0.2f);
		elf.hitAudioSource = Sound(go, 0.3f);
		elf.respawnTime = 5;
		return elf;
	}

	/// <summary>Santa in his sled, high above the town, with his flying waypoints, presents and mines.</summary>
	public static Santa Santa (Vector3 position) {
		GameObject go = Object("Santa", position, EnemyLayer);
		Collider<CharacterController>(go, 0.5f);
		go.AddComponent<CharacterMotor>();
		go.AddComponent<Seeker>();
		Santa santa = go.AddComponent<Santa>();
		// All three phases start with 20 health.
		santa.healthSantaInSled = santa.healthSantaRunningAroundTown = santa.healthSantaChasingPlayer = 20;
		santa.healthBar = HealthBar(go);
		santa.healthBarMaxX = 3;

		santa.santaPresentPrefab = Present();
		santa.santaPresentMinePrefab = Mine();
		santa.throwPresentsInSledCooldown = 3;
		santa.throwPresentsRunningAroundTownCooldown = 3;
		santa.placePresentMinesCooldown = 2;

		GameObject model = Child(go, "SantaModel", Vector3.zero);
		santa.santaModel = model.AddComponent<Animator>();
		model.AddComponent<ForwardSantaEvents>().receiver = go;
		ModelHost host = model.AddComponent<ModelHost>();
		// This host has no footsteps. Throw sends OnThrowPresent after 0.3 s on layer 1, and
		// Attack sends OnMeleeAttack after 0.5 s on the base layer.
		host.AddClip("Throw", 1, "UpperBodyLayer.Throw", "UpperBodyLayer.Idle", 0.3f, "OnThrowPresent");
		host.AddClip("Attack", 0, "Base Layer.MeleeAttack", "Base Layer.Idle", 0.5f, "OnMeleeAttack");

		// Child gives the sled Santa's EnemyLayer, the layer that presents ignore. The kinematic
		// body without gravity leaves its motion to the scripts.
		GameObject sled = Child(go, "Sled", new Vector3(0, -1.5f, 0));
		Collider<SphereCollider>(sled, 1);
		Rigidbody body = sled.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		sled.AddComponent<SantaSled>().santa = santa;
		Child(sled, "Reindeer", new Vector3(0, 0, 3));
		// Program aims at sledModel while Santa is in his sled.
		santa.sledModel = sled;

		santa.sledSpeed = santa.sledSpeedInIntro = 10;
		santa.santaSpeedRunningAroundTown = 5;
		santa.santaSpeedChasingPlayer = 4;
		// Presents are tested only against obstacles.
		santa.presentThrowingLayerMask = 1 << ObstacleLayer;
		santa.santaFlyingWaypoints = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			// The four waypoints, for i = 0 to 3, are (-15, 12, -15), (15, 12, -15), (-15, 12, 15)
			// and (15, 12, 15).
			santa.santaFlyingWaypoints[i] = Object("SantaWaypoint", new Vector3(i % 2 == 0 ? -15 : 15, 12, i < 2 ? -15 : 15));
			santa.santaFlyingWaypoints[i].AddComponent<SantaWaypoint>();
		}
		// There are no ground waypoints, and the field is an empty array rather than null.
		santa.santaGroundWaypoints = new GameObject[0];
		santa.santaChangePhaseAudioSource = Sound(go, 1);
		santa.santaDeathAudioSource = Sound(go, 1);
		santa.santaMeleeAttackAudioSource = Sound(go, 0.5f);
		santa.santaThrowPresentAudioSource = Sound(go, 0.5f);
		santa.meleeAttackStartRange = 1.5f;
		santa.meleeAttackRange = 2;
		return santa;
	}

	public static T Pickup<T> (Vector3 position) where T : MonoBehaviour, new() {
		// The pickup is named after its component type and has a trigger sphere of radius 0.5.
		GameObject go = Object(typeof(T).Name, position);
		Collider<SphereCollider>(go, 0.5f, true);
		return go.AddComponent<T>();
	}

	/// <summary>The title screen: the camera flying through its pan points, the music, and the start and quit buttons.</summary>
	public static CameraPan Title () {
		GameObject music = Object("BackgroundMusic", Vector3.zero);
		// A 120 s clip keeps the music reporting isPlaying for two minutes after Play.
		Sound(music, 120);
		music.AddComponent<BackgroundMusic>();
		Button<LoadSceneOnButtonClicked>("Start", 100, 200).GetComponent<LoadSceneOnButtonClicked>().sceneName = "Level";
		Button<CloseGameOnButtonClicked>("Quit", 100, 100);
		GameObject camera = Object("TitleCamera", Vector3.zero);
		// This camera also carries the MainCamera tag, so Camera.main can return it until the
		// scene is ended.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		CameraPan pan = camera.AddComponent<CameraPan>();
		pan.panPoints = new Transform[4];
		// For i = 0 to 3 the points are (0, 10, 0), (20, 10, 0), (20, 10, 20) and (0, 10, 20),
		// which go round a square at height 10.
		for (int i = 0; i < 4; i++) pan.panPoints[i] = Object("PanPoint", new Vector3(i == 1 || i == 2 ? 20 : 0, 10, i < 2 ? 0 : 20)).transform;
		pan.speed = 8;
		pan.slerpTimeMovement = 0.1f;
		pan.slerpTimeRotation = 0.1f;
		pan.zRotFactor = 2;
		return pan;
	}

	/// <summary>The town's terrain: the stand-in takes its collider as the ground at height 0.</summary>
	public static TerrainCollider Terrain () { return Object("Terrain", Vector3.zero).AddComponent<TerrainCollider>(); }

	/// <summary>The whole level: its terrain, the player, an elf behind a rock, Santa, pickups and the graph they path on.</summary>
	public static Player Town (int health = 3) {
		Terrain();
		// The graph is built before the rock, but it only scans at Start, so the rock is still
		// marked.
		Graph();
		Obstacle(new Vector3(0, 0, 10), 2);
		Player player = Player(Vector3.zero, health);
		// The elf at z = 16 has the rock at z = 10 between it and the player at the origin. It is
		// 16 away, beyond its aggro range of 10.
		ZombieElf(new Vector3(0, 0, 16));
		Santa(new Vector3(0, 20, -25));
		Pickup<HealthPickup>(new Vector3(5, 0, 0));
		Pickup<SpeedPowerup>(new Vector3(-5, 0, 0));
		return player;
	}
}
