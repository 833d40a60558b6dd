/*
 * Drives the playable elf: each frame it turns axis and button input into CharacterMotor commands
 * relative to the camera, runs the hit-immunity blink and speed-powerup timers, and feeds bool and
 * float parameters to the Animator. Throw, reload and jump requests sit in flags that stay true
 * until the Animator reports the matching state, so each request plays its animation once. A click
 * spends ammo at once, but the snowball appears only when OnSpawnSnowball runs, and
 * OnReloadFinished refills the ammo. A hit with a source position knocks the player back through
 * _throwDirection, which FixedUpdate applies and decays, and the static instance lets other
 * objects reach the player.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
    #region Singleton
    /// <summary>
    /// Set in Awake, so the last Player to wake is the one every other script reaches.
    /// </summary>
    public static Player instance;
    #endregion

    #region Variables
    private CharacterMotor _characterMotor;
    private CharacterController _characterController;

    public SkinnedMeshRenderer elfMesh;
    public Animator animator;

    /// <summary>
    /// Request flags copied to Animator bools every frame and cleared once the Animator is in the
    /// matching state.
    /// </summary>
    private bool _throw;
    private bool _reload;
    private bool _jump;
    private bool _doubleJump;

    private MouseOrbit _mouseOrbit;
    
    //The Prefab of the Snowball to spawn when throwing
    public GameObject projectile;

    public int ammo;
    public int maxAmmo;
    /// <summary>
    /// Slot i shows ammoAvailable while i &lt; ammo; Start only logs when maxAmmo and the slot
    /// count differ.
    /// </summary>
    public GUITexture[] ammoSlots;
    public Color ammoAvailable;
    public Color ammoNotAvailable;

    public float health;
    public float maxHealth;
    /// <summary>
    /// Lit the same way as the ammo slots, comparing each slot index with the float health.
    /// </summary>
    public GUITexture[] healthSlots;
    public Color healthAvailable;
    public Color healthNotAvailable;

    /// <summary>
    /// The direction the player is thrown towards, when hit.
    /// </summary>
    private Vector3 _throwDirection;
    /// <summary>
    /// throwForce scales the knockback set in Throw; counterThrowForce is how many units per second
    /// FixedUpdate takes off it.
    /// </summary>
    public float throwForce;
    public float counterThrowForce;

    public AudioSource elfLeftFootstepAudioSource;
    public AudioSource elfRightFootstepAudioSource;
    public AudioSource tookDamageAudioSource;

    /// <summary>
    /// Counts down in Update; while it is positive the motor runs at powerupRunSpeed and the trail
    /// particles emit.
    /// </summary>
    private float speedPowerupTimer = 0f;
    public float normalRunSpeed;
    public float powerupRunSpeed;
    public ParticleSystem speedPowerupParticleSystem;
    public AudioSource speedPickupAudioSource;

    public ParticleSystem healthPickupParticleSystem;
    public AudioSource healthPickupAudioSource;

    public AudioSource outOfSnowballsAudioSource;

    public LayerMask aimLayerMask;

    

    private bool Dead
    {
        // DoDamage clamps health at 0, so a lethal hit lands exactly on zero.
        get { return health <= 0; }
    }    

    public bool IsFullHealth
    {
        get { return health >= maxHealth; }
    }

    /// <summary>
    /// The factor by which the player tries to slerp to the rotation.
    /// </summary>
    public float slerpTime = 0.1f;

    public float aimingMaxDistance = 40f;

    public float immuneTimeAfterHit;
    /// <summary>
    /// Restarted from immuneTimeAfterHit on each accepted hit; while positive, damage is ignored
    /// and the mesh blinks with period immuneBlinkTime.
    /// </summary>
    private float _immuneTimer;
    public float immuneBlinkTime;

    /// <summary>
    /// While true, Update reads no input and the motor gets zero movement and no jump.
    /// </summary>
    public bool inMenu = false;
    #endregion

    #region Unity Functions
    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        _characterMotor = GetComponent<CharacterMotor>();
        _characterController = GetComponent<CharacterController>();

        _mouseOrbit = Camera.main.GetComponent<MouseOrbit>();

        // Locks the cursor and enables camera orbit and motor control when the player spawns.
        LeaveGUIMode();

        // Only logged: the GUI loops go by the slot arrays, so a maximum above the slot count is
        // never fully shown.
        if (maxAmmo != ammoSlots.Length)
        {
            Debug.Log("Max Ammo != ammoSlots.Length in Player.cs");
        }
        if (maxHealth != healthSlots.Length)
        {
            Debug.Log("Max Health != healthSlots.Length in Player.cs");
        }

        health = maxHealth;

        UpdateHealthGUI();

        ammo = maxAmmo;
        UpdateAmmoGUI();
    }

    private void Update()
    {
        if (!Dead && !inMenu)
        {
            // The input vector is rotated by the camera rotation after Utility.OnlyYRotation and
            // normalized, so a diagonal (1,0,1) becomes about (0.707,0,0.707) and is no faster
            // than a straight move.
            _characterMotor.inputMoveDirection = Utility.OnlyYRotation(Camera.main.transform.rotation) * new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")).normalized;
            _characterMotor.inputJump = Input.GetButton("Jump");

            //immunity
            _immuneTimer -= Time.deltaTime;
            if (_immuneTimer > 0)
            {
                // Red in the lower half of each blink period: with immuneBlinkTime 0.2, a timer of
                // 0.75 gives 0.15 > 0.1 (white) and 0.65 gives 0.05 (red).
                if (_immuneTimer % immuneBlinkTime > immuneBlinkTime / 2)
                {
                    SetBlink(false);
                }
                else
                {
                    SetBlink(true);
                }
            }
            else
            {
                SetBlink(false);
            }

            speedPowerupTimer -= Time.deltaTime;
            // The speed is set every frame, so the limits fall back to normalRunSpeed on the frame
            // the timer runs out.
            if (speedPowerupTimer > 0)
            {
                SetSpeed(powerupRunSpeed);
                speedPowerupParticleSystem.enableEmission = true;
            }
            else
            {
                SetSpeed(normalRunSpeed);
                speedPowerupParticleSystem.enableEmission = false;
            }

            // Escape is read only outside the menu, because this whole block is skipped while
            // inMenu is true.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                ToggleMainMenu();
            }

            
            if (Input.GetMouseButtonDown(0))
            {
                // Clicks while the upper-body layer is in Throw are dropped, so ammo cannot be
                // spent faster than one per throw.
                if (!animator.GetCurrentAnimatorStateInfo(1).IsName("UpperBodyLayer.Throw"))
                {
                    //enough snowballs
                    if (ammo > 0)
                    {
                        // Ammo drops on the click; the snowball itself is spawned later by
                        // OnSpawnSnowball.
                        _throw = true;

                        ammo--;
                        UpdateAmmoGUI();
                    }
                    //no snowballs
                    else
                    {
                        if (!outOfSnowballsAudioSource.isPlaying)
                        {
                            outOfSnowballsAudioSource.Play();
                        }
                    }
                }
            }

            // A full magazine ignores the key, and Reload drops the request if the elf is
            // airborne.
            if (Input.GetButtonDown("Reload") && ammo < maxAmmo)
            {
                Reload();
            }

            // While the base layer plays Reload, movement and jump input set above are overwritten
            // with zero, so the elf stands still until OnReloadFinished refills.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Reload"))
            {
                _reload = false;
                _characterMotor.inputMoveDirection = Vector3.zero;
                _characterMotor.inputJump = false;
            }
            animator.SetBool("Reload", _reload);

            if (animator.GetCurrentAnimatorStateInfo(1).IsName("UpperBodyLayer.Throw"))
            {
                _throw = false;
            }
            animator.SetBool("Throw", _throw);


            animator.SetBool("Grounded", _characterMotor.grounded);
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.JumpStart"))
            {
                _jump = false;
            }
            animator.SetBool("Jump", _jump);
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.DoubleJump"))
            {
                _doubleJump = false;
            }
            animator.SetBool("DoubleJump", _doubleJump);


            // Local-space velocity is divided by the motor's speed limits, which SetSpeed set
            // above, so the blend parameters are fractions of full speed.
            Vector3 localVelocity = transform.InverseTransformDirection(_characterMotor.movement.velocity);
            animator.SetFloat("HorizontalSpeed", localVelocity.x / _characterMotor.movement.maxForwardSpeed);
            animator.SetFloat("VerticalSpeed", localVelocity.z / _characterMotor.movement.maxSidewaysSpeed);


            // On the ground the elf turns toward the camera's facing; in the air it turns toward
            // its horizontal travel, skipped when that is zero because LookRotation needs a
            // non-zero vector.
            if (_characterMotor.grounded)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, Utility.OnlyYRotation(Camera.main.transform.rotation), slerpTime);
            }
            else
            {
                Vector3 horizontalVelocity = Utility.OnlyYRotation(_characterMotor.movement.velocity);
                if (horizontalVelocity != Vector3.zero)
                {
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(horizontalVelocity.normalized), slerpTime);
                }
            }
        }
        else
        {
            // Dead or in the menu: no movement or jump input, and any red tint from a blink is
            // cleared.
            _characterMotor.inputMoveDirection = Vector3.zero;
            _characterMotor.inputJump = false;
            SetBlink(false);
        }
        // Sent outside the branch, so the death animation starts even while the menu is open.
        animator.SetBool("Dead", Dead);
        
        
        
    }

    public void ToggleMainMenu()
    {
        // Pausing with timeScale 0 does not stop Update, which is why input is also cut through
        // inMenu.
        inMenu = !inMenu;
        Menu.instance.SetVisibility(inMenu);        
        if (inMenu)
        {
            EnterGUIMode();

            Time.timeScale = 0f;
        }
        else
        {
            LeaveGUIMode();

            Time.timeScale = 1f;
        }
    }

    private void OnDestroy()
    {
        // Restores normal time, so destroying the player while paused does not leave the scene
        // frozen.
        Time.timeScale = 1f;
    }

    private void SetBlink(bool blink)
    {
        // Reading .material gives this renderer its own material instance, so only this elf is
        // tinted.
        elfMesh.material.color = blink ? Color.red : Color.white;
    }

    private void FixedUpdate()
    {
        if (!Dead)
        {
            // The knockback shrinks linearly toward zero and moves the controller on top of the
            // motor's own motion. With throwForce 10 the push starts at about 7.6, and with
            // counterThrowForce 5 and a 0.02 s step it loses 0.1 per step.
            _throwDirection = Vector3.MoveTowards(_throwDirection, Vector3.zero, counterThrowForce * Time.fixedDeltaTime);

            _characterController.Move(_throwDirection * Time.fixedDeltaTime);

            // Once the push is under half of throwForce (5 in the example) and the elf is
            // grounded, the rest is cut to zero at once.
            if (_throwDirection.magnitude < throwForce / 2f && _characterMotor.grounded)
            {
                _throwDirection = Vector3.zero;
            }
        }
    }

    private void OnLeftFootDown()
    {
        if (!elfLeftFootstepAudioSource.isPlaying)
        {
            elfLeftFootstepAudioSource.Play();
        }
    }

    private void OnRightFootDown()
    {
        if (!elfRightFootstepAudioSource.isPlaying)
        {
            elfRightFootstepAudioSource.Play();
        }
    }

    /// <summary>
    /// Throws the player in a direction.
    /// </summary>
    public void Throw(Vector3 direction)
    {
        // 30% along the normalized result of Utility.OnlyYRotation(direction) and 70% straight up,
        // times throwForce: with throwForce 10 that is 3 sideways and 7 up.
        _throwDirection = (Utility.OnlyYRotation(direction).normalized * 0.3f + Vector3.up * 0.7f) * throwForce;
    }

    /// <summary>
    /// One value for forward, sideways and backwards limits, so strafing and backing up are as fast
    /// as running forward.
    /// </summary>
    private void SetSpeed(float speed)
    {
        _characterMotor.movement.maxForwardSpeed = speed;
        _characterMotor.movement.maxSidewaysSpeed = speed;
        _characterMotor.movement.maxBackwardsSpeed = speed;
    }
        
    #region Animations
    private void OnJump()
    {      
        // Update clears this once the base layer enters JumpStart.
        _jump = true;
    }

    private void OnDoubleJump()
    {
        _doubleJump = true;
    }

    private void Reload()
    {
        // An airborne reload is dropped, not queued.
        if (_characterMotor.grounded)
        {
            _reload = true;
        }
    }

    private void OnReloadFinished()
    {
        // Refills to maxAmmo in one step, however many were spent.
        ammo = maxAmmo;
        UpdateAmmoGUI();
    }

    /// <summary>
    /// Aims from the camera: if the ray hits within aimingMaxDistance, the ball heads from the player
    /// toward that point, else along the camera forward.
    /// </summary>
    private void OnSpawnSnowball()
    {
        Quaternion cameraPointingRotation;
        RaycastHit hit;
        //aiming at stuff
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, aimingMaxDistance, aimLayerMask))
        {
            // Player and camera stand apart, so the ball goes from the player to the point under
            // the crosshair; aiming along the camera ray from the player would miss it.
            cameraPointingRotation = Quaternion.LookRotation((hit.point - transform.position).normalized);
        }       
        //aiming at air
        else
        {
            cameraPointingRotation = Quaternion.LookRotation(Camera.main.transform.forward);
        }

        // Spawned at the player's pivot with no speed set here; the projectile moves itself.
        Instantiate(projectile, transform.position, cameraPointingRotation);
    } 
    #endregion

    #region Unity Functions

    #region GUI

    private void UpdateAmmoGUI()
    {
        for (int i = 0; i < ammoSlots.Length; i++)
        {
            // With ammo 3 and five slots, slots 0 to 2 are available and 3 to 4 are not.
            if (i < ammo)
            {
                ammoSlots[i].color = ammoAvailable;
            }
            else
            {
                ammoSlots[i].color = ammoNotAvailable;
            }
        }
    }

    private void UpdateHealthGUI()
    {
        for (int i = 0; i < healthSlots.Length; i++)
        {
            // health is a float: at 2.5, slots 0, 1 and 2 are lit, since 2 < 2.5.
            if (i < health)
            {
                healthSlots[i].color = healthAvailable;
            }
            else
            {
                healthSlots[i].color = healthNotAvailable;
            }
        }
    }
    #endregion

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Runs when the controller's Move touches a collider; only SantaMine-tagged colliders are
        // looked up for a mine to explode.
        if (hit.collider.tag == "SantaMine")
        {
            hit.collider.GetComponent<SantaPresentMine>().Explode();
        }
    }
    #endregion

    #region Pickups & Health Stuff
    /// <summary>
    /// Damages the Player and throws the player away.
    /// </summary>
    public void DoDamage(float damage, Vector3 position)
    {
        // Also guards the knockback, so a hit during immunity neither pushes nor hurts; the vector
        // from the source to the player pushes away from the source.
        if (_immuneTimer <= 0)
        {
            Throw(transform.position - position);

            DoDamage(damage);
        }
    }
    public void DoDamage(float damage)
    {
        if (_immuneTimer <= 0)
        {
            if (!tookDamageAudioSource.isPlaying)
            {
                tookDamageAudioSource.Play();
            }
            health -= damage;
            // Clamped to 0..maxHealth, so negative damage heals only up to the maximum.
            health = Mathf.Clamp(health, 0, maxHealth);

            // Restarts on every accepted hit, the lethal one included.
            _immuneTimer = immuneTimeAfterHit;

            UpdateHealthGUI();

            if (Dead)
            {
                // Frees the cursor and stops control at once; the death screen follows after
                // DeathScreen.instance.delay.
                EnterGUIMode();

                StartCoroutine(ShowDeathScreenCoroutine());                
            }
        }
    }

    public void ActivatePowerup()
    {
        // Heals exactly one point, capped at maxHealth; at full health the sound and particles
        // still play.
        health += 1f;
        health = Mathf.Clamp(health, 0, maxHealth);
        UpdateHealthGUI();

        healthPickupAudioSource.Play();

        healthPickupParticleSystem.Play();
    }

    public void ActivateSpeedPowerup(float time)
    {
        // Overwrites rather than adds, so a second pickup resets the remaining time to the new
        // duration.
        speedPowerupTimer = time;
        speedPickupAudioSource.Play();
    }
    #endregion

    /// <summary>
    /// Disables player camera control to control the GUI.
    /// </summary>
    public void EnterGUIMode()
    {
        // Frees the cursor and stops both camera orbit and motor control; LeaveGUIMode undoes all
        // three.
        Screen.lockCursor = false;
        _mouseOrbit.enabled = false;
        _characterMotor.canControl = false;
    }

    public void LeaveGUIMode()
    {
        Screen.lockCursor = true;
        _mouseOrbit.enabled = true;        
        _characterMotor.canControl = true;
    }
    
    private IEnumerator ShowDeathScreenCoroutine()
    {
        // Truncates to one decimal: 63.47 s becomes 634 / 10 = 63.4.
        DeathScreen.instance.deadMessage.text = "You survived " + ((int)(Time.timeSinceLevelLoad * 10) / 10f) + " seconds.\nElf Town was destroyed by Santa Claws!";
        yield return new WaitForSeconds(DeathScreen.instance.delay);
        DeathScreen.instance.ShowDeathScreen();
    }
    #endregion    
}
