/*
 * Runs the Santa boss as four phases, Intro, SantaInSled, SantaRunningAroundTown and
 * SantaChasingPlayer, each with its own health pool. BeginPhase refills health and starts the
 * phase's coroutines; DoDamage moves to the next phase whenever Dead becomes true and, after the
 * chase, shows the success screen. The first two phases fly the transform straight at flying
 * waypoints, and the last two steer the CharacterMotor along paths the Seeker delivers to
 * OnPathCompleted. Throws and melee only raise Animator flags, while OnThrowPresent and
 * OnMeleeAttack do the spawning and damage.
 */
using UnityEngine;
using System.Collections;
using Pathfinding;
using System.Collections.Generic;
using System;

public class Santa : DamageableObject
{
    #region Variables

    #region Phases
    /// <summary>
    /// Read by Update and by each coroutine's loop check, so changing it ends the previous phase's
    /// coroutines at their next check.
    /// </summary>
    public SantaPhase _santaPhase;   

    public static Santa instance;

    /// <summary>
    /// Pool sizes for each phase; the intro pool is fixed at 1 in GetHealthForPhase.
    /// </summary>
    public float healthSantaInSled;
    public float healthSantaRunningAroundTown;
    public float healthSantaChasingPlayer;

    public GameObject healthBar;
    /// <summary>
    /// The bar's x scale at full health.
    /// </summary>
    public float healthBarMaxX;

    public GameObject santaPresentPrefab;    
    public GameObject santaPresentMinePrefab;

    public float throwPresentsInSledCooldown;

    public float throwPresentsRunningAroundTownCooldown;

    public float placePresentMinesCooldown;

    public Animator santaModel;
    public GameObject sledModel;

    #region Intro    
    /// <summary>
    /// Flight destination in Intro and SantaInSled; replaced once Santa is within one unit of it.
    /// </summary>
    public Vector3 targetPoint;
    public Vector3 velocity;
    /// <summary>
    /// Turned toward the target each frame and added straight to the position, bypassing the
    /// CharacterMotor.
    /// </summary>
    private Vector3 sledVelocity;

    public float sledSpeed;
    public float sledSpeedInIntro;
    #endregion

    #region Running Around Town
    public float santaSpeedRunningAroundTown;
    #endregion

    #region ChasingPlayer
    public float santaSpeedChasingPlayer;
    #endregion
    #endregion

    #region Pathfinding    
    private Seeker _seeker;
    private CharacterMotor _characterMotor;

    /// <summary>
    /// The Distance from nextWaypoint when the agent should traverse to the next nextWaypoint
    /// </summary>
    public float nextWaypointDistance = 0.1f;
    /// <summary>
    /// Index into _path.vectorPath of the waypoint being steered to; _path is null between a
    /// finished path and the next result.
    /// </summary>
    private int _currentWaypoint = 0;
    private Path _path;

    /// <summary>
    /// True from Repath until OnPathCompleted, so Repathing never stacks requests.
    /// </summary>
    private bool requestingPath = false;

    public LayerMask presentThrowingLayerMask;

    //factor between 0 and 1
    /// <summary>
    /// The factor by which the player tries to slerp to its target rotation (depending on Time.deltaTime).
    /// </summary>
    public float slerpTime = 0.1f;

    /// <summary>
    /// Time (Sec) on which a new path is calculated.
    /// </summary>
    public float repathTime = 1f;

    /// <summary>
    /// Lead time for throws is distance / present speed, times movementPredictionFactor, capped at
    /// maxMovementPredictionTime.
    /// </summary>
    public float maxMovementPredictionTime = 1.5f;
    public float movementPredictionFactor = 0.7f;

    #region Phase: RunningAroundTown
    public GameObject[] santaFlyingWaypoints;
    public GameObject[] santaGroundWaypoints;
    /// <summary>
    /// Index into santaFlyingWaypoints; GetRandomTargetPoint steps it before each use.
    /// </summary>
    private int counter;
    #endregion
    #endregion

    #region Sounds        
    public AudioSource santaChangePhaseAudioSource;
    public AudioSource santaDeathAudioSource;

    public AudioSource santaMeleeAttackAudioSource;

    public AudioSource santaThrowPresentAudioSource;
    #endregion
    private bool _throw = false;
    private bool _attack = false;
    /// <summary>
    /// Direction chosen by a throw coroutine and used by OnThrowPresent when the present spawns.
    /// </summary>
    private Vector3 launchVelocity;

    #region Attacking

    /// <summary>
    /// Within meleeAttackStartRange the attack animation and sound start; the hit lands only if the
    /// player is still within meleeAttackRange when OnMeleeAttack runs.
    /// </summary>
    public float meleeAttackStartRange;
    public float meleeAttackRange;

    #endregion
    #endregion

    #region Unity Functions
    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        _seeker = GetComponent<Seeker>();
        _characterMotor = GetComponent<CharacterMotor>();

        // Set before BeginPhase, so any path result is routed to OnPathCompleted.
        _seeker.pathCallback = OnPathCompleted;

        BeginPhase(SantaPhase.Intro);
    }

    private void Update()
    {
        santaModel.SetFloat("Speed", _characterMotor.movement.velocity.magnitude);
        santaModel.SetBool("Dead", Dead);
        
        // The attack flag stays true until the base layer is in MeleeAttack, so one approach
        // starts one swing.
        if (santaModel.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.MeleeAttack"))
        {
            Debug.Log("Attack played");
            _attack = false;
        }
        santaModel.SetBool("Attack", _attack);

        if (santaModel.GetCurrentAnimatorStateInfo(1).IsName("UpperBodyLayer.Throw"))
        {
            _throw = false;
        }
        santaModel.SetBool("Throw", _throw);

        if (!Dead)
        {
            switch (_santaPhase)
            {
                case SantaPhase.Intro:
                    santaModel.transform.localRotation = Quaternion.identity;
                    
                    Vector3 dif = targetPoint - transform.position;
                    // Each frame the velocity slerps a slerpTime fraction toward full speed at the
                    // target, which gives the sled a curved approach instead of a sharp turn.
                    sledVelocity = Vector3.Slerp(sledVelocity, dif.normalized * sledSpeedInIntro, slerpTime);
                    transform.position += sledVelocity * Time.deltaTime;

                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Utility.OnlyYRotation(sledVelocity).normalized), slerpTime);

                    // Reaching the first waypoint ends the intro even without any damage.
                    if (Vector3.Distance(transform.position, targetPoint) < 1f)
                    {
                        BeginPhase(SantaPhase.SantaInSled);
                    }
                    break;

                case SantaPhase.SantaInSled:
                    dif = targetPoint - transform.position;
                    sledVelocity = Vector3.Slerp(sledVelocity, dif.normalized * sledSpeed, slerpTime);
                    transform.position += sledVelocity * Time.deltaTime;
                    
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Utility.OnlyYRotation(sledVelocity).normalized), slerpTime);

                    if (Vector3.Distance(transform.position, targetPoint) < 1f)
                    {
                        targetPoint = GetRandomTargetPoint();
                    }

                    // The model turns toward the player, with the direction passed through
                    // Utility.OnlyYRotation, while the root keeps its flight heading.
                    santaModel.transform.rotation = Quaternion.Slerp(santaModel.transform.rotation, Quaternion.LookRotation(Utility.OnlyYRotation(Player.instance.transform.position - santaModel.transform.position)), slerpTime);
                    break;

                case SantaPhase.SantaRunningAroundTown:
                    // Set every frame, so the two ground phases each keep their own speed.
                    SetSpeed(santaSpeedRunningAroundTown);

                    santaModel.transform.localRotation = Quaternion.identity;

                    DoMovement();                    
                    break;

                case SantaPhase.SantaChasingPlayer:
                    SetSpeed(santaSpeedChasingPlayer);

                    santaModel.transform.localRotation = Quaternion.identity;

                    DoMovement();

                    //melee attack: play sound and animation any time
                    if (Vector3.Distance(transform.position, Player.instance.transform.position) < meleeAttackStartRange)
                    {
                        if (!santaMeleeAttackAudioSource.isPlaying)
                        {
                            santaMeleeAttackAudioSource.Play();
                        }

                        _attack = true;
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Stops the motor's input; the phase switch above is skipped entirely.
            _characterMotor.inputMoveDirection = Vector3.zero;
            _characterMotor.inputJump = false;
                        
        }
    }

    private void SetSpeed(float speed)
    {
        // One value for all three directions, as in Player.SetSpeed.
        _characterMotor.movement.maxForwardSpeed = speed;
        _characterMotor.movement.maxSidewaysSpeed = speed;
        _characterMotor.movement.maxBackwardsSpeed = speed;
    }

    /// <summary>
    /// Sets the moveDirection according to the path.
    /// </summary>
    private void DoMovement()
    {
        // Does nothing until a path has arrived, so Santa keeps his last input while a request is
        // pending.
        if (_path != null && _currentWaypoint < _path.vectorPath.Count)
        {            
            Vector3 dif = Utility.OnlyYRotation(_path.vectorPath[_currentWaypoint]) - Utility.OnlyYRotation(transform.position);
            //get next valid waypoint
            while (dif.magnitude < nextWaypointDistance)
            {
                _currentWaypoint++;
                if (_currentWaypoint >= _path.vectorPath.Count)
                {
                    // The path is used up: drop it and ask for a new one, which in
                    // SantaRunningAroundTown is the only time a path is requested.
                    _path = null;
                    Repath();
                    return;
                }

                dif = Utility.OnlyYRotation(_path.vectorPath[_currentWaypoint]) - Utility.OnlyYRotation(transform.position);
            }

            _characterMotor.inputMoveDirection = dif.normalized;
            // dif is at least nextWaypointDistance long here, so LookRotation gets a non-zero
            // vector whenever that distance is positive.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dif), slerpTime);            
        }
    }

    #region Phase Intro & Sled
    private IEnumerator ThrowPresentsInSledCoroutine()
    {
        while (_santaPhase == SantaPhase.SantaInSled)
        {
            yield return new WaitForSeconds(throwPresentsInSledCooldown);
            // The phase can change during the wait, so it is checked again before aiming.
            if (_santaPhase != SantaPhase.SantaInSled)
            {
                yield break;
            }
            
            // Reset so the loop below keeps trying until a throw is found.
            launchVelocity = Vector3.zero;
            do
            {                
                Vector3 dif = Player.instance.transform.position - transform.position;
                // Throws only with a clear line to the player through presentThrowingLayerMask.
                if (!Physics.Raycast(transform.position, dif.normalized, dif.magnitude, presentThrowingLayerMask))
                {
                    // At 30 units the flight time is 30 / 15 = 2 s; times 0.7 that is 1.4 s, under
                    // the 1.5 cap, so the aim point is the player's position plus 1.4 s of his
                    // velocity.
                    float time = (Player.instance.transform.position - transform.position).magnitude / SantaPresent.SANTA_PRESENT_VELOCITY;
                    time *= movementPredictionFactor;
                    time = Mathf.Clamp(time, 0, maxMovementPredictionTime);
                    Vector3 vel = Player.instance.GetComponent<CharacterMotor>().movement.velocity;
                    Vector3 targetPredicted = Player.instance.transform.position + vel * time;
                    // A zero result means no arc reaches the predicted point at this speed.
                    launchVelocity = GetLaunchVector(transform.position, targetPredicted, SantaPresent.SANTA_PRESENT_VELOCITY, 9.81f);

                    if (launchVelocity != Vector3.zero)
                    {
                        // The voice line plays on about one throw in ten.
                        if (UnityEngine.Random.Range(0f, 1f) < 0.1f)
                        {
                            santaThrowPresentAudioSource.Play();
                        }

                        _throw = true;
                    }
                }

                // Tries again next frame until a clear, reachable shot is found, then waits for
                // the next cooldown.
                yield return new WaitForEndOfFrame();
            }
            while (launchVelocity == Vector3.zero);
        }
    }

    private void OnThrowPresent()
    {
        // Spawned one unit above Santa facing the chosen direction; SantaPresent gives it its
        // speed along that facing.
        Instantiate(santaPresentPrefab, transform.position + Vector3.up, Quaternion.LookRotation(launchVelocity));        
    }

    private void OnMeleeAttack()
    {
        // Damage is 1 per hit, and Player.DoDamage drops it during the player's immunity.
        if (Vector3.Distance(Player.instance.transform.position, transform.position) < meleeAttackRange)
        {
            Player.instance.DoDamage(1f);
        }
    }
    #endregion

    #region Phase Running Around Town
    /// <summary>
    /// Same aiming as in the sled; once a reachable arc is found the throw animation is started.
    /// </summary>
    private IEnumerator ThrowPresentsRunningAroundTownCoroutine()
    {
        while (_santaPhase == SantaPhase.SantaRunningAroundTown)
        {
            yield return new WaitForSeconds(throwPresentsRunningAroundTownCooldown);
            if (_santaPhase != SantaPhase.SantaRunningAroundTown)
            {
                yield break;
            }

            launchVelocity = Vector3.zero;
            do
            {
                Vector3 dif = Player.instance.transform.position - transform.position;
                if (!Physics.Raycast(transform.position, dif.normalized, dif.magnitude, presentThrowingLayerMask))
                {
                    float time = (Player.instance.transform.position - transform.position).magnitude / SantaPresent.SANTA_PRESENT_VELOCITY;
                    time *= movementPredictionFactor;
                    time = Mathf.Clamp(time, 0, maxMovementPredictionTime);
                    Vector3 vel = Player.instance.GetComponent<CharacterMotor>().movement.velocity;
                    Vector3 targetPredicted = Player.instance.transform.position + vel * time;
                    launchVelocity = GetLaunchVector(transform.position, targetPredicted, SantaPresent.SANTA_PRESENT_VELOCITY, 9.81f);

                    if (launchVelocity != Vector3.zero)
                    {
                        // Unlike the sled throw, no voice line plays here.
                        _throw = true;
                    }
                }

                yield return new WaitForEndOfFrame();
            }
            while (launchVelocity == Vector3.zero);
        }
    }


    private IEnumerator PlaceMinesCoroutine()
    {
        while (_santaPhase == SantaPhase.SantaRunningAroundTown)
        {
            yield return new WaitForSeconds(placePresentMinesCooldown);
            if (_santaPhase != SantaPhase.SantaRunningAroundTown)
            {
                yield break;
            }
            // Placed one unit behind Santa, facing his heading.
            Instantiate(santaPresentMinePrefab, transform.position - transform.forward, transform.rotation);
        }
    }
    #endregion
            
    #region Pathfinding
    /// <summary>
    /// Only SantaChasingPlayer starts it; it stops at the first check after the phase changes or
    /// Santa is Dead.
    /// </summary>
    private IEnumerator Repathing()
    {
        while (true)
        {
            if (_santaPhase != SantaPhase.SantaChasingPlayer || Dead)
            {
                yield break;
            }

            if (!requestingPath)
            {
                // Skipped while a request is pending, so a slow path result delays the next
                // request by a whole repathTime.
                Repath();
            }
            yield return new WaitForSeconds(repathTime);
        }
    }

    /// <summary>
    /// Starts the pathfinding.
    /// </summary>
    private void Repath()
    {
        requestingPath = true;
        switch (_santaPhase)
        {
            case SantaPhase.SantaRunningAroundTown:
                // Both call the same waypoint cycle used in flight, so ground paths lead to the
                // flying waypoints' positions.
                _seeker.StartPath(transform.position, GetRandomWaypoint());
                break;
            case SantaPhase.SantaChasingPlayer:
                _seeker.StartPath(transform.position, Player.instance.transform.position);
                break;
        }
    }
    #endregion    

    #region IDamageable
    public override void DoDamage(float damage)
    {
        // No phase guard: damage in any phase subtracts from that phase's pool.
        health -= damage;
        UpdateHealthBar();

        if (Dead)
        {
            // Each pool that runs out starts the next phase with a fresh pool; only the last one
            // ends the fight.
            switch (_santaPhase)
            {
                case SantaPhase.Intro:
                    BeginPhase(SantaPhase.SantaInSled);
                    break;
                case SantaPhase.SantaInSled:
                    BeginPhase(SantaPhase.SantaRunningAroundTown);
                    break;
                case SantaPhase.SantaRunningAroundTown:
                    BeginPhase(SantaPhase.SantaChasingPlayer);
                    break;
                case SantaPhase.SantaChasingPlayer:
                    // Frees the cursor and stops the player's control before the success screen
                    // appears.
                    Player.instance.EnterGUIMode();
                    santaDeathAudioSource.Play();

                    StartCoroutine(ShowSuccessScreenCoroutine());
                    break;
            }            
        }
    }

    private void UpdateHealthBar()
    {
        Vector3 scale = healthBar.transform.localScale;
        // With a pool of 20 and health 5, progress is 0.25, the bar is a quarter of healthBarMaxX
        // wide and a quarter of the way from red to green.
        float progress = health / GetHealthForPhase(_santaPhase);
        scale.x = progress * healthBarMaxX;
        // Hidden when empty and also when full, so the bar appears only after the first hit of
        // each phase.
        if (scale.x <= 0 || health >= GetHealthForPhase(_santaPhase))
        {
            healthBar.SetActive(false);
        }
        else
        {
            healthBar.SetActive(true);
            healthBar.transform.localScale = scale;
            healthBar.renderer.material.SetColor("_IlluminColor", Color.Lerp(Color.red, Color.green, progress));
        }
    }

    private float GetHealthForPhase(SantaPhase phase)
    {
        switch (phase)
        {
            case SantaPhase.Intro:
                // The intro has a one-point pool; any phase not listed gives 0.
                return 1f;
            case SantaPhase.SantaInSled:
                return healthSantaInSled;
            case SantaPhase.SantaRunningAroundTown:
                return healthSantaRunningAroundTown;
            case SantaPhase.SantaChasingPlayer:
                return healthSantaChasingPlayer;
        }

        return 0f;
    }
    #endregion

    #region Secondary Functions

    private void BeginPhase(SantaPhase nextPhase)
    {
        _santaPhase = nextPhase;

        // Refilled before the phase's setup, so UpdateHealthBar sees a full pool and hides the
        // bar.
        health = GetHealthForPhase(_santaPhase);
        UpdateHealthBar();

        switch (nextPhase)
        {
            case SantaPhase.Intro:
                // The intro always heads for the first flying waypoint; the cycle in
                // GetRandomTargetPoint continues from there.
                targetPoint = santaFlyingWaypoints[0].transform.position;
                                
                // Zero gravity for the motor in both flying phases, since the transform is moved
                // by hand.
                _characterMotor.movement.gravity = 0;
                break;
            case SantaPhase.SantaInSled:
                StartCoroutine(ThrowPresentsInSledCoroutine());
                targetPoint = GetRandomTargetPoint();
                _characterMotor.movement.gravity = 0;
                break;
            case SantaPhase.SantaRunningAroundTown:
                santaChangePhaseAudioSource.Play();

                StartCoroutine(PlaceMinesCoroutine());
                StartCoroutine(ThrowPresentsRunningAroundTownCoroutine());

                // The sled is detached, made a falling physics body and its first child hidden,
                // while Santa drops onto the ground under gravity 10.
                sledModel.transform.parent = null;
                sledModel.rigidbody.useGravity = true;
                sledModel.rigidbody.isKinematic = false;
                sledModel.transform.GetChild(0).gameObject.SetActive(false);

                _characterMotor.movement.gravity = 10f;                

                // The first path is asked for now; later ones come only when DoMovement uses a
                // path up.
                Repath();
                break;
            case SantaPhase.SantaChasingPlayer:
                santaChangePhaseAudioSource.Play();
                Repath();
                
                // requestingPath is already true from Repath, so the first Repathing tick skips
                // and the next request comes after repathTime.
                StartCoroutine(Repathing());                
                break;
        }
    }
    
    /// <summary>
    /// Pathfinding is completed, set the parameters.
    /// </summary>
    /// <param name="p"></param>
    private void OnPathCompleted(Path p)
    {
        if (!p.error)
        {
            _path = p;

            //find the node closest to the agent            
            float closestDistance = float.PositiveInfinity;
            // Index 0 is never chosen. With distances 0, 0.05, 2 and 5 for indices 0 to 3 and
            // nextWaypointDistance 0.1, index 2 wins as the nearest one beyond the threshold.
            int nextIndex = 1;

            for (int i = 1; i < _path.vectorPath.Count; i++)
            {
                float distance = Vector3.Distance(transform.position, _path.vectorPath[i]);
                if (distance > nextWaypointDistance && distance < closestDistance)
                {
                    closestDistance = distance;
                    nextIndex = i;
                }
            }
            _currentWaypoint = nextIndex;
            requestingPath = false;
        }
        else
        {
            // Cleared on failure too, so Repathing can try again on its next tick.
            requestingPath = false;
            Debug.Log("Error in Pathfinding");
        }
    }

    private Vector3 GetRandomWaypoint()
    {
        return GetRandomTargetPoint();
    }
    
    #region Intro & Sled
    private Vector3 GetRandomTargetPoint()
    {
        // Cycles rather than picks at random: with three waypoints, calls after the intro return
        // indices 1, 2, 0, 1 and so on.
        counter++;
        if (counter >= santaFlyingWaypoints.Length)
            counter = 0;

        return santaFlyingWaypoints[counter].transform.position;
    }

    /// <summary>
    /// Solves the projectile-angle formula tan θ = (v² ∓ √(v⁴ − g(g·x² + 2y·v²))) / (g·x) for
    /// horizontal distance x and height y. At speed 15 and g 9.81, a level target 20 units away
    /// gives √12131 ≈ 110.1 and tan θ ≈ (225 − 110.1) / 196.2 ≈ 0.586, so θ ≈ 30.4°.
    /// </summary>
    private Vector3 GetLaunchVector(Vector3 source, Vector3 target, float speed, float gravity)
    {
        Vector3 diff = target - source;

        float speedSqr = speed * speed;
        float speed4 = speedSqr * speedSqr;

        float y = diff.y;
        float g = gravity;
        float xz = Utility.OnlyYRotation(diff).magnitude;
        float xzSqr = xz * xz;

        float angle = Mathf.Atan((speedSqr - Mathf.Sqrt(speed4 - g * (g * xzSqr + 2f * y * speedSqr))) / (g * xz));
        // angle != angle is true only for NaN, which Sqrt returns when the root is negative: a
        // level target 30 units away is past the 22.9-unit reach at speed 15; the next line tries
        // the other root.
        if (angle != angle)
        {
            angle = Mathf.Atan((speedSqr + Mathf.Sqrt(speed4 - g * (g * xzSqr + 2f * y * speedSqr))) / (g * xz));
        }
        if (angle == angle)
        {
            angle *= Mathf.Rad2Deg;
            Vector3 diffNormalized = Utility.OnlyYRotation(diff).normalized;
            // Mixes the horizontal direction and up with weights 90 − |angle| and angle in
            // degrees, then normalizes: 30.4° gives weights 59.6 and 30.4.
            Vector3 launchVector = (diffNormalized * (90f - Mathf.Abs(angle)) + Vector3.up * angle).normalized;
            return launchVector.normalized;
        }
        // Zero means no shot; the throw coroutines take it as a signal to retry next frame.
        return Vector3.zero;
    }
    #endregion

    #region GUI
    private IEnumerator ShowSuccessScreenCoroutine()
    {
        // Unlike the death message, the time is shown unrounded.
        SuccessScreen.instance.notification.text = "Congratulations!\nYour time: " + Time.timeSinceLevelLoad + " seconds";
        yield return new WaitForSeconds(SuccessScreen.instance.delay);
        SuccessScreen.instance.ShowSuccessScreen();
    }
    #endregion

    #endregion
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        // Yellow shows where the attack starts and red where it still hits, matching the two
        // checks in Update and OnMeleeAttack.
        Gizmos.DrawWireSphere(transform.position, meleeAttackStartRange);

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, meleeAttackRange);
    }
    #endregion    
}
