/*
 * Enemy that idles until the player is within aggroRange, then chases along Seeker paths until the
 * player is beyond aggroLoseRange. While chasing, a coroutine requests a path every repathTime
 * seconds unless one is pending; OnPathCompleted stores it and picks a starting waypoint that
 * DoMovement steps through. Damage forces chasing; once Dead, the controller and motor stay off
 * until a countdown restores full health.
 */
using UnityEngine;
using System.Collections;
using Pathfinding;

public class ZombieElf : DamageableObject {

	public GameObject	healthBar;
	public float		healthBarMaxX;
	public float maxHealth = 100f;
	public float 		damage;
	public Animator zombieElfModel;
	public float nextWaypointDistance = 0.1f;
	public float slerpTime = 0.1f;
	public float repathTime = 1f;

	private Seeker _seeker;
	private CharacterMotor _characterMotor;
	private int _currentWaypoint;
	private Path _path;
	/// <summary>
	/// Set by Repath and cleared by OnPathCompleted on success or error.
	/// </summary>
	private bool requestingPath;

	public float meleeAttackRange;
	public float meleeAttackStartRange;
	public float aggroRange;
	public float aggroLoseRange;

	public AudioSource elfLeftFootstepAudioSource;
	public AudioSource elfRightFootstepAudioSource;
	public AudioSource hitAudioSource;

	/// <summary>
	/// Set within meleeAttackStartRange and sent to the Animator as Attack each frame.
	/// </summary>
	private bool _attack;

	public float		respawnTime;
	private float		_respawnTimer;

	private ZombieElfPhase _zombieElfPhase;

	private void Start () {
		health = maxHealth;
		UpdateHealthBar();

		_seeker = GetComponent<Seeker>();
		_characterMotor = GetComponent<CharacterMotor>();

		_seeker.pathCallback = OnPathCompleted;
		BeginPhase(ZombieElfPhase.Idle);
		StartCoroutine(Repathing());
	}

	private void Update () {
        if(!Dead) {
		    zombieElfModel.SetFloat("Speed", _characterMotor.movement.velocity.magnitude);
	    	float distToPlayer = Vector3.Distance(Player.instance.transform.position, transform.position);
		    switch(_zombieElfPhase) {
		    case ZombieElfPhase.Idle:
			    // With aggroRange 10 and aggroLoseRange 15, a player at 12 keeps chasing but wakes
			    // no idle elf.
			    if(distToPlayer < aggroRange) {
				    BeginPhase(ZombieElfPhase.Chasing);
			    }
			    break;
		    case ZombieElfPhase.Chasing:
			    if(distToPlayer > aggroLoseRange) {
				    BeginPhase(ZombieElfPhase.Idle);
				    break;
			    }
			    if(distToPlayer < meleeAttackStartRange) {
				    _attack = true;
			    }
			    DoMovement();
			    break;
		    }
		    // While Throw plays the flag is forced false, so a new attack starts only after the
		    // throw.
		    if(zombieElfModel.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Throw")) {
			    _attack = false;
		    }
		    zombieElfModel.SetBool("Attack", _attack);
	    } else {
            // While dead only this countdown runs; at zero, health, phase, controller and motor
            // are restored.
            _respawnTimer -= Time.deltaTime;
            if(_respawnTimer <= 0f) {
                health = maxHealth;
                BeginPhase(ZombieElfPhase.Idle);
                GetComponent<CharacterController>().enabled = true;
                _characterMotor.enabled = true;
                UpdateHealthBar();
            }
        }
        zombieElfModel.SetBool("Dead", Dead);
	}

	private void BeginPhase (ZombieElfPhase nextPhase) {
		_zombieElfPhase = nextPhase;
		// Entering Idle stops the elf; Chasing needs no setup since Update and the coroutine act
		// on the phase.
		switch (nextPhase) {
		case ZombieElfPhase.Idle:
			_characterMotor.inputMoveDirection = Vector3.zero;
			break;
		case ZombieElfPhase.Chasing:
			break;
		}
	}

	private void DoMovement () {
		if(_path != null && _currentWaypoint < _path.vectorPath.Count) {
			// Height is ignored: both points are flattened to y zero before subtracting.
			Vector3 dif = Utility.OnlyYRotation(_path.vectorPath[_currentWaypoint]) - Utility.OnlyYRotation(transform.position);
			// Skips waypoints already within nextWaypointDistance; with 0.1, points 0.05 and 0.08
			// away are both passed in one frame.
			while(dif.magnitude < nextWaypointDistance) {
				_currentWaypoint++;
				if(_currentWaypoint >= _path.vectorPath.Count) {
					_path = null;
					Repath();
					return;
				}
				dif = Utility.OnlyYRotation(_path.vectorPath[_currentWaypoint]) - Utility.OnlyYRotation(transform.position);
			}
			_characterMotor.inputMoveDirection = dif.normalized;
			// Slerp with slerpTime 0.1 turns a tenth of the remaining angle per frame toward the
			// flattened direction.
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dif), slerpTime);
		}
	}

	private IEnumerator Repathing () {
		while(true) {
			if(!requestingPath && _zombieElfPhase == ZombieElfPhase.Chasing) {
				Repath();
			}
			yield return new WaitForSeconds(repathTime);
		}
	}

	private void Repath () {
		requestingPath = true;
		_seeker.StartPath(transform.position, Player.instance.transform.position);
	}

	public override void DoDamage (float damage) {
		health -= damage;
		UpdateHealthBar();
		BeginPhase(ZombieElfPhase.Chasing);
        if(Dead) {
            _respawnTimer = respawnTime;
            GetComponent<CharacterController>().enabled = false;
            _characterMotor.enabled = false;
        }
	}

	private void UpdateHealthBar () {
		Vector3 healthBarScale = healthBar.transform.localScale;
		// Health 25 of 100 with healthBarMaxX 2 gives width 0.5; colour blends red to green by the
		// same fraction.
		float healthPerc = health / maxHealth;
		healthBarScale.x = healthPerc * healthBarMaxX;
		// Hidden at full health or when width falls to zero or below, so overkill never sets a
		// negative scale.
		if(healthBarScale.x <= 0f || health >= maxHealth) {
			healthBar.SetActive(false);
		} else {
			healthBar.SetActive(true);
			healthBar.transform.localScale = healthBarScale;
			healthBar.renderer.material.SetColor("_IlluminColor", Color.Lerp(Color.red, Color.green, healthPerc));
		}
	}

	private void OnPathCompleted (Path p) {
		if(!p.error) {
			_path = p;
			float closestDistance = float.PositiveInfinity;
			int bestIndex = 1;
			// Starts at the nearest point beyond nextWaypointDistance by full 3D distance; index 0
			// is never picked and 1 is the fallback.
			for(int i = 1; i < _path.vectorPath.Count; i++) {
				float dist = Vector3.Distance(transform.position, _path.vectorPath[i]);
				if(dist > nextWaypointDistance && dist < closestDistance) {
					closestDistance = dist;
					bestIndex = i;
				}
			}
			_currentWaypoint = bestIndex;
			requestingPath = false;
		} else {
			requestingPath = false;
			Debug.Log("Error in Pathfinding");
		}
	}

	private void OnDrawGizmos () {
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, meleeAttackRange);
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, meleeAttackStartRange);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(transform.position, aggroRange);
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, aggroLoseRange);
	}

	private void OnSpawnSnowball () {
		// Damage lands only within meleeAttackRange; a playing hit sound is not restarted.
		if(Vector3.Distance(Player.instance.transform.position, transform.position) < meleeAttackRange) {
			Player.instance.DoDamage(damage);
			if(!hitAudioSource.isPlaying) {
				hitAudioSource.Play();
			}
		}
	}

	private void OnLeftFootDown () {
		if(!elfLeftFootstepAudioSource.isPlaying) {
			elfLeftFootstepAudioSource.Play();
		}
	}

	private void OnRightFootDown () {
		if(!elfRightFootstepAudioSource.isPlaying) {
			elfRightFootstepAudioSource.Play();
		}
	}

}
