/*
 * Drives the player character each frame. Update reads the cross-platform axes and the on-screen
 * joystick, turns the character toward the camera-relative stick direction and builds up
 * CurrentSpeed. It also raycasts for ground and switches between walking, sliding and swimming,
 * and FixedUpdate turns that speed and swim height into Rigidbody moves. Jump, TryPickup, TryPunch
 * and TryInteract are entry points that check the flags Update keeps, such as JumpReady, Grounded
 * and Swimming. Health is counted in shards, three per heart, and SetHealth redraws the heart UI
 * from PlayerHealth, CurrentHearts and the collected shard count. Most actions are ignored once
 * PlayerHealth reaches zero or CanMove is false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Controller for Player Character. Handels movement, jumping, interaction etc.
/// </summary>
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Points at the most recently awakened controller; it is assigned in Awake, so it is null
    /// before then.
    /// </summary>
    public static PlayerController Instance;

    /// <summary>
    /// Check to allow player to slide.
    /// </summary>
    public bool CanSlide = false;
    /// <summary>
    /// Check for ground
    /// </summary>
    public bool Grounded = false;
    /// <summary>
    /// Check if player may jump.
    /// </summary>
    public bool JumpReady = false;
    /// <summary>
    /// Becomes true after more than half a second in the air while CanAirJump is set, and is used
    /// up by one mid-air jump.
    /// </summary>
    public bool AirJumpReady = false;
    /// <summary>
    /// Tracks whether the sliding state is on; SetSliding only changes it while CanSlide is true,
    /// but Update also clears it directly whenever the player is not grounded.
    /// </summary>
    public bool Sliding = false;
    public bool Swimming = false;
    public bool Carrying = false;
    /// <summary>
    /// Set while inside a trigger tagged Water; Swimming also needs the water plane to be at or
    /// above the player.
    /// </summary>
    public bool IsInWater = false;
    /// <summary>
    /// Results of the downward and upward raycasts; GroundAbove is only refreshed while swimming.
    /// </summary>
    public bool GroundBelow = false;
    public bool GroundAbove = false;

    /// <summary>
    /// Materials used by the player capsule collider to allow sliding
    /// and prevent sliding.
    /// </summary>
    public PhysicMaterial PM_Movement;
    public PhysicMaterial PM_Sliding;

    /// <summary>
    /// Connect UI Joystick for input
    /// </summary>
    public Joystick MovementJoystick;

    /// <summary>
    /// Connect later created animator for animations (Mecanim)
    /// </summary>
    public Animator CharacterAnimator;

    /// <summary>
    /// Connect GameObject with all parts for Pet here.
    /// </summary>
    public GameObject Pet;

    /// <summary>
    /// Parent for a carried object, whose local position and rotation are zeroed to snap it here.
    /// </summary>
    public Transform CarryItemPosition;
    /// <summary>
    /// Spawn point for jump and landing particles.
    /// </summary>
    public Transform LowestPoint;
    /// <summary>
    /// Spawn point for hit particles when an enemy is struck.
    /// </summary>
    public Transform DamagePoint;

    /// <summary>
    /// Connect heart gameobjects here for playerhealth UI.
    /// Use one parent gameobject, this script will automatically
    /// find the heart child with the fitting number, the rest will
    /// be turned off.
    /// </summary>
    public GameObject[] HeartParts;
    /// <summary>
    /// Connect gameobjects here that represent the empty hearts in
    /// progress to unlock new hearts.
    /// </summary>
    public GameObject[] HeartBackgrounds;

    /// <summary>
    /// Connect player heart objects.
    /// </summary>
    public PlayerHeart[] Hearts;

    /// <summary>
    /// Connect layer for which interactables can be detected by a RayCast.
    /// </summary>
    public LayerMask InteractionRaycast;

    /// <summary>
    /// Connect ParticleSystem that represents breathing bubbles.
    /// </summary>
    public ParticleSystem BreathingBubbles;

    /// <summary>
    /// Important! Used in FixedUpdate as a multiplier for acceleration
    /// </summary>
    public float MaxSpeed = 3f;
    /// <summary>
    /// Will get added to the current speed to accelerate, remove it to reduce speed.
    /// </summary>
    public float Acceleration = 1f;

    /// <summary>
    /// How fast the character turns to see the direction when you push the joystick.
    /// </summary>
    public float RotationSpeed = 3.5f;

    /// <summary>
    /// Force applied when jumping via AddForce().
    /// </summary>
    public float JumpForce = 1f;

    /// <summary>
    /// Lets the air-jump timer run. Landing sets it, and an air jump, entering water or swimming
    /// away from the surface clears it, which limits the player to one air jump per time off the
    /// ground.
    /// </summary>
    private bool CanAirJump = false;

    /// <summary>
    /// At which point you will slide.
    /// </summary>
    public float SlideAngle = 40f;

    /// <summary>
    /// Damage done by each attack to an enemy.
    /// </summary>
    public int PunchDamage = 2;
    /// <summary>
    /// Player health, because of Z information not displayed in UI.
    /// </summary>
    public int PlayerHealth = 5;
    /// <summary>
    /// Health restored by ResetPlayer; it is fixed in Awake from the saved heart count, so later
    /// changes to CurrentHearts don't alter it.
    /// </summary>
    private int PlayerHealthOriginal;
    /// <summary>
    /// Basicly the players lives, determines how many heart objects you
    /// will see in UI and how many times you can die.
    /// </summary>
    public int CurrentHearts = 1;
    /// <summary>
    /// Upper bound on hearts; SetHealth caps PlayerHealth at MaxHearts * 3 shards.
    /// </summary>
    public int MaxHearts = 9;
    /// <summary>
    /// Lock player if need be, will be called by interactions.
    /// </summary>
    public bool CanMove = true;
    /// <summary>
    /// Cached in Start; null until then.
    /// </summary>
    [HideInInspector]
    public Transform Tr;

    /// <summary>
    /// Object chosen by TryPickup; it is set before the Carry coroutine attaches it and nulled when
    /// dropped.
    /// </summary>
    private Transform CarryingObjectTransform;


    /// <summary>
    /// Cached in Start; OnTriggerExit checks it for null.
    /// </summary>
    [HideInInspector]
    public Rigidbody Rb;
    /// <summary>
    /// Its physics material is swapped between PM_Movement and PM_Sliding, and its height sets the
    /// length of the ground and ceiling rays.
    /// </summary>
    private CapsuleCollider MainCollider;
    /// <summary>
    /// Slope in degrees under the player from the last ground raycast; the slide check in Update
    /// reads the previous frame's value because the raycast runs after it.
    /// </summary>
    private float GroundAngle;
    /// <summary>
    /// Seconds spent airborne since the last landing, counted only while CanAirJump is true.
    /// </summary>
    private float AirJumpTimer = 0f;

    /// <summary>
    /// Set speed high enough to increase water bouncyness.
    /// </summary>
    private float buoyancy = 5f;

    /// <summary>
    /// Height at the end of the previous Update, compared with the current height to tell whether
    /// the player is moving down a slope.
    /// </summary>
    private float OldHeight;

    /// <summary>
    /// Forward speed: Acceleration is added each frame the stick is held and taken away each frame
    /// it is not, clamped between zero and the stick-scaled MaxSpeed.
    /// </summary>
    private float CurrentSpeed;
    /// <summary>
    /// World height of the water surface, taken from the highest vertex of the water mesh when its
    /// trigger is entered.
    /// </summary>
    private float SwimmingSurfaceHeight = 0f;
    /// <summary>
    /// Target height that FixedUpdate eases the body toward while swimming; the SwimmingHeight axis
    /// moves it.
    /// </summary>
    private float SwimmingHeight = 0f;

    /// <summary>
    /// Camera-relative stick direction flattened to the ground plane, used only to pick the facing
    /// angle.
    /// </summary>
    private Vector3 _moveDir = Vector3.zero;

    /// <summary>
    /// Time spent grounded while not JumpReady; once it passes 0.25 s the player may jump again.
    /// </summary>
    private float JumpTimer = 0f;

    private void Awake()
    {
        Instance = this;
        // Saved heart count, 3 when none is stored; health is three shards per heart, so 3 hearts
        // give 9.
        CurrentHearts = PlayerPrefs.GetInt("CurrentHearts", 3);
        PlayerHealthOriginal = CurrentHearts * 3;
        PlayerHealth = PlayerHealthOriginal;
    }

    // Use this for initialization
    void Start()
    {
        // Caches components and starts on the non-sliding material; SetHealth then draws the
        // hearts for the health set in Awake.
        Tr = transform;
        Rb = GetComponent<Rigidbody>();
        MainCollider = GetComponent<CapsuleCollider>();
        MainCollider.material = PM_Movement;
        OldHeight = Tr.position.y;
        SetHealth();
    }

    public void SetSliding(bool SET)
    {
        // Does nothing while CanSlide is false, so neither the flag nor the material changes.
        if (!CanSlide) return;


        Sliding = SET;
        if (SET)
        {
            MainCollider.material = PM_Sliding;
        }
        else
        {
            MainCollider.material = PM_Movement;
        }
    }

    /// <summary>
    /// Check for CarryObject in range and pickup.
    /// </summary>
    public void TryPickup()
    {
        // When already carrying, the same call drops the object, so one button toggles pickup.
        if (PlayerHealth <= 0 || !CanMove) return;
        if (Carrying)
        {
            //Drop Object
            DropCarriedObject();
        }
        else
        {
            //Find Carry Objects
            Collider[] hitColliders = Physics.OverlapSphere(Tr.position, 1f);
            // Checks colliders within 1 unit in array order and takes the first one tagged
            // CarryObject that lies ahead.
            for (int i = 0; i < hitColliders.Length; i++)
            {
                if (hitColliders[i].CompareTag("CarryObject"))
                {
                    var dir = Tr.TransformDirection(Vector3.forward);
                    Vector3 dirToObject = hitColliders[i].transform.position - Tr.position;
                    // dirToObject is not normalized, so the dot product is distance times the
                    // cosine of the angle. An object 0.8 straight ahead gives 0.8 and passes, one
                    // 0.8 away at 60 degrees gives 0.4 and is skipped, and any object closer than
                    // 0.5 fails even straight ahead.
                    if (Vector3.Dot(dir, dirToObject) > 0.5f)
                    {
                        Debug.Log("Pick up Object");
                        Carrying = true;
                        CharacterAnimator.SetBool("Carrying", Carrying);
                        CharacterAnimator.SetTrigger("PickUp");
                        CarryingObjectTransform = hitColliders[i].transform;
                        // The object is attached only after the coroutine's delay; Carrying is
                        // already true, so a second call in that window drops it instead.
                        StartCoroutine(Carry());
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// After one second, snaps the chosen object into CarryItemPosition and makes it kinematic with
    /// its collider off, so it follows the player without physics. If the object was dropped during
    /// the wait the reference is null and nothing is attached.
    /// </summary>
    IEnumerator Carry()
    {
        yield return new WaitForSeconds(1f);
        if (CarryingObjectTransform != null)
        {
            CarryingObjectTransform.parent = CarryItemPosition;
            CarryingObjectTransform.localPosition = Vector3.zero;
            CarryingObjectTransform.localEulerAngles = Vector3.zero;
            CarryingObjectTransform.GetComponent<Collider>().enabled = false;
            CarryingObjectTransform.GetComponent<Rigidbody>().useGravity = false;
            CarryingObjectTransform.GetComponent<Rigidbody>().isKinematic = true;

            UIHandler.Instance.Infotext.text = string.Empty;
        }
    }
    /// <summary>
    /// Drop CarryingObject
    /// </summary>
    public void DropCarriedObject(bool Throw = false)
    {
        // Returns without touching Carrying when nothing is held, which is why ResetPlayer clears
        // Carrying itself.
        if (CarryingObjectTransform == null) return;
        Carrying = false;
        CharacterAnimator.SetBool("Carrying", Carrying);
        CarryingObjectTransform.parent = null;
        CarryingObjectTransform.GetComponent<Collider>().enabled = true;
        CarryingObjectTransform.GetComponent<Rigidbody>().useGravity = true;
        CarryingObjectTransform.GetComponent<Rigidbody>().isKinematic = false;
        if (Throw)
        {
            // A throw pushes the object away from the player's position with force 500 within
            // radius 3 and no upward modifier.
            CarryingObjectTransform.GetComponent<Rigidbody>().AddExplosionForce(500, Tr.position, 3f, 0);
        }
        CarryingObjectTransform = null;
    }

    /// <summary>
    /// Trigger Punch Animation.
    /// </summary>
    public void TryPunch()
    {
        if (PlayerHealth <= 0 || !CanMove) return;
        AudioManager.Instance.Play_FX_PlayerAttack();
        // Random.Range with integer bounds excludes the maximum, so this fires Punch_1 or Punch_2.
        CharacterAnimator.SetTrigger("Punch_" + Random.Range(1, 3));
        // While carrying, the punch becomes a throw and no damage check runs.
        if (Carrying)
        {
            DropCarriedObject(true);
        }
        else
        {
            StartCoroutine(Punch());
        }
    }

    /// <summary>
    /// Waits 0.3 s, then damages at most one enemy: the first collider within 2 units tagged Ai
    /// whose AiController can take damage and whose centre lies in front of the player, anywhere
    /// within 90 degrees of its facing. The hit also knocks the enemy back and shakes the camera.
    /// </summary>
    IEnumerator Punch()
    {
        yield return new WaitForSeconds(0.3f);
        Collider[] hitColliders = Physics.OverlapSphere(Tr.position, 2f);
        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].CompareTag("Ai"))
            {
                AiController AC = hitColliders[i].GetComponent<AiController>();
                if (AC != null && AC.CanTakeDamage)
                {
                    var dir = Tr.TransformDirection(Vector3.forward);
                    Vector3 dirToEnemy = hitColliders[i].transform.position - Tr.position;
                    if (Vector3.Dot(dir, dirToEnemy) > 0f)
                    {
                        EZCameraShake.CameraShaker.Instance.Shake(EZCameraShake.CameraShakePresets.Bump);
                        AC.Damage(PunchDamage);
                        hitColliders[i].GetComponent<Rigidbody>().AddExplosionForce(500, Tr.position, 3f, 1);
                        ParticleHandler.Instance.SpawnParticles(ParticleHandler.PS.Hits, DamagePoint.position);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts the current interaction if one is available and not already active.
    /// </summary>
    public void TryInteract()
    {
        if (PlayerHealth <= 0 || !CanMove) return;
        // Only starts an interaction that DialogHandler holds as current and that isn't running
        // yet.
        if (DialogHandler.Instance.CurrentInteraction != null && !DialogHandler.Instance.CurrentInteraction.InteractionActive)
        {
            DialogHandler.Instance.CurrentInteraction.StartInteraction();
        }
    }

    /// <summary>
    /// If JumpReady is true player will jump when touching the ground.
    /// </summary>
    public void Jump()
    {
        if (Carrying || PlayerHealth <= 0 || !CanMove) return;
        // Both branches zero vertical velocity before adding JumpForce * 2 as a velocity change,
        // so a jump leaves at the same upward speed (2 with JumpForce 1) whatever the earlier fall
        // speed.
        if (JumpReady)
        {
            JumpReady = false;
            Rb.useGravity = true;
            Rb.velocity = new Vector3(Rb.velocity.x, 0, Rb.velocity.z);
            Rb.AddForce(Vector3.up * JumpForce * 2, ForceMode.VelocityChange);
            CharacterAnimator.SetTrigger("Jump");
            ParticleHandler.Instance.SpawnParticles(ParticleHandler.PS.JumpAndLand, LowestPoint.position);
            AudioManager.Instance.Play_FX_PlayerDamage();
        }
        else if (((!Grounded && !Swimming) && AirJumpReady) && !JumpReady)
        {
            // Air jump, only when airborne, not swimming and AirJumpReady; clearing CanAirJump
            // stops the timer from granting another one before landing.
            AirJumpReady = false;
            CanAirJump = false;
            Rb.useGravity = true;
            Rb.velocity = new Vector3(Rb.velocity.x, 0, Rb.velocity.z);
            Rb.AddForce(Vector3.up * JumpForce * 2, ForceMode.VelocityChange);
            CharacterAnimator.SetTrigger("Jump");
            ParticleHandler.Instance.SpawnParticles(ParticleHandler.PS.JumpAndLand, LowestPoint.position);
            AudioManager.Instance.Play_FX_PlayerDamage();
        }
    }

    /// <summary>
    /// Order matters: movement and the slide check use GroundAngle and flags from the previous
    /// frame's raycasts, then ground, water and swim states are refreshed, the animator is fed and
    /// the jump cooldown is advanced.
    /// </summary>
    void Update()
    {
        float H = CrossPlatformInputManager.GetAxis("Horizontal");
        float V = CrossPlatformInputManager.GetAxis("Vertical");
        // Vertical swim input, applied only while Swimming.
        float S = CrossPlatformInputManager.GetAxis("SwimmingHeight");

        var movement = new Vector3(H, 0, V);

        // Response curve for the horizontal axis, 0.001 * 1500^|H| plus H/2. Full tilt gives 1.5 +
        // 0.5 = 2, and H = 0.5 gives about 0.04 + 0.25 = 0.29, so small deflections turn gently
        // and full ones strongly; H = 0 keeps the raw zero.
        float stickCurve = 0.001f * Mathf.Pow(1500, Mathf.Abs(H));

        if (H > 0)
        {
            movement = new Vector3(stickCurve + (H / 2), 0, V);
        }
        else if (H < 0)
        {
            movement = new Vector3(-(stickCurve + Mathf.Abs(H / 2)), 0, V);
        }

        // Converted through the camera so pushing up means away from the camera, then flattened;
        // it is not renormalized because only its angle is used.
        _moveDir = Camera.main.transform.TransformDirection(movement);
        _moveDir.y = 0;

        // MovementJoystick.Power, not the axes, decides whether the player accelerates.
        if (MovementJoystick.Power > 0 && PlayerHealth > 0 && CanMove)
        {
            CameraMovement.Instance.MouseDown = false;
            // Atan2(-x, z) about the negative Y axis gives the yaw whose forward matches _moveDir;
            // RotateTowards limits turning to RotationSpeed * 100 degrees per second, 350 with the
            // default.
            float AngleOfRotation = Mathf.Atan2(-_moveDir.x, _moveDir.z);
            AngleOfRotation *= Mathf.Rad2Deg;
            var Rotation = Quaternion.AngleAxis(AngleOfRotation, new Vector3(0, -1f, 0));
            Tr.rotation = Quaternion.RotateTowards(Tr.rotation, Rotation, RotationSpeed * 100f * Time.deltaTime);
            if (!Sliding)
            {

                if (Grounded || (Grounded == false || Swimming))
                {
                    // Acceleration is added once per frame and is not scaled by time.
                    CurrentSpeed += Acceleration;
                }

            }
        }
        else
        {
            CurrentSpeed -= Acceleration;
        }

        // Sliding starts on a slope steeper than SlideAngle when moving slower than 3 or losing
        // height since the last frame.
        if (GroundAngle > SlideAngle && CanSlide && !Swimming)
        {
            if (Tr.position.y > OldHeight)
            {

            }
            if (Rb.velocity.magnitude < 3f || Tr.position.y < OldHeight)
            {
                if (!Sliding) SetSliding(true);
            }
        }

        // Caps speed at MaxSpeed scaled by stick power, so MaxSpeed 3 at Power 0.5 caps at 1.5;
        // the second branch only applies if Power exceeds 1.
        if (MovementJoystick.Power != 0f)
        {
            if (CurrentSpeed > (MaxSpeed * MovementJoystick.Power))
            {
                CurrentSpeed = MaxSpeed * MovementJoystick.Power;
            }
            else if (CurrentSpeed > MaxSpeed)
            {
                CurrentSpeed = MaxSpeed;
            }
        }

        // Speed never goes negative, so releasing the stick only slows the player to a stop.
        if (CurrentSpeed <= 0)
        {
            CurrentSpeed = 0;
        }





        RaycastHit hit;
        // The ground probe reaches 0.3 beyond half the collider height below the transform's
        // position.
        if (Physics.Raycast(Tr.position, -Vector3.up, out hit, ((MainCollider.height / 2f) + 0.3f)))
        {
            // While swimming, a hit still updates GroundBelow and the slope but doesn't count as
            // grounded.
            if (!Swimming)
            {
                Grounded = true;
                AudioManager.Instance.Play_Ambience(AudioManager.Ambiences.Forest);
                // Landing rearms the air jump and its timer and restores the movement material.
                CanAirJump = true;
                AirJumpTimer = 0;
                AirJumpReady = false;
                if (MainCollider.material != PM_Movement)
                {
                    MainCollider.material = PM_Movement;
                }
                if (!UIHandler.Instance.UI_ActionControls.activeSelf)
                {
                    UIHandler.Instance.SetControls_Action();
                }
            }
            GroundBelow = true;
            GroundAngle = Vector3.Angle(Vector3.up, hit.normal);
            // The exit threshold is lower than the entry one: with SlideAngle 40, sliding starts
            // above 40 degrees and ends below 24, so the state doesn't flicker on slopes near the
            // limit.
            if (GroundAngle < (SlideAngle * 0.6f))
            {
                if (Sliding) SetSliding(false);
            }
        }
        else
        {
            Grounded = false;
            GroundBelow = false;
            // In the air the low-friction sliding material is used.
            if (MainCollider.material != PM_Sliding)
            {
                MainCollider.material = PM_Sliding;
            }
            // AirJumpReady becomes true after more than 0.5 s airborne since the last landing.
            if (CanAirJump)
            {
                AirJumpTimer += Time.deltaTime;
                if (AirJumpTimer > 0.5f)
                {
                    AirJumpReady = true;
                }
            }
        }

        // Clears Sliding directly and leaves the material to the ground branch.
        if (!Grounded)
        {
            Sliding = false;
        }

        if (IsInWater)
        {

            // Being inside the water trigger is not enough; the player swims only while the water
            // plane from CameraEffects is at or above the player's position.
            if (CameraEffects.Instance.TargetWaterPlane.position.y >= Tr.position.y)
            {
                // First frame of swimming: drop any held object, stop sliding and jumping, stop
                // all motion and pick a starting depth from the vertical entry speed.
                if (!Swimming)
                {
                    DropCarriedObject();
                    SetSliding(false);
                    Grounded = false;
                    Swimming = true;
                    JumpReady = false;
                    CanAirJump = false;
                    CurrentSpeed = 0;
                    var oldV = Rb.velocity.y;
                    Rb.velocity = Vector3.zero;
                    // Swim depth after entering depends on fall speed: oldV -3 sinks 1 unit,
                    // anything faster than 6 is clamped to 2 units below the entry point.
                    if (Mathf.Abs(oldV / 3) > 2)
                    {
                        SwimmingHeight = Rb.position.y - 2;
                    }
                    else
                    {
                        SwimmingHeight = Rb.position.y - Mathf.Abs(oldV / 3);
                    }
                    if (!UIHandler.Instance.UI_SwimmingControls.activeSelf)
                    {
                        UIHandler.Instance.SetControls_Swimming();
                    }
                }
                Swimming = true;
                // Gravity stays off while swimming; FixedUpdate sets the height instead.
                Rb.useGravity = false;
            }
            else
            {
                // Above the plane but still inside the trigger, normal gravity returns.
                Swimming = false;
                Rb.useGravity = true;
            }



        }
        else
        {
            // Outside water, Swimming is cleared and the bubbles are stopped.
            Swimming = false;
            if (BreathingBubbles.isPlaying)
            {
                BreathingBubbles.Stop();
            }
        }


        if (Swimming)
        {
            //check ground above
            if (Physics.Raycast(Tr.position, Vector3.up, out hit, ((MainCollider.height / 2f) + 0.3f)))
            {
                GroundAbove = true;
            }
            else
            {
                GroundAbove = false;
            }

            // A ceiling blocks upward swim input.
            if (GroundAbove && S > 0)
            {
                S = 0;
            }

            // Swim input moves the target 5 units per second at full axis.
            SwimmingHeight += S * Time.deltaTime * 5;

            // With ground below, downward input is undone by adding back the same step, so the
            // target can't sink into the floor.
            if (GroundBelow && S < 0)
            {
                SwimmingHeight -= S * Time.deltaTime * 5;
            }


            // The target is kept at least 0.1 under the surface.
            if (SwimmingHeight > SwimmingSurfaceHeight - 0.1f)
            {
                SwimmingHeight = SwimmingSurfaceHeight - 0.1f;
            }

            if (!GroundAbove)
            {
                // Without a ceiling the target drifts slowly toward the surface, closing deltaTime
                // / 20 of the gap each frame.
                SwimmingHeight = Mathf.Lerp(SwimmingHeight, SwimmingSurfaceHeight, Time.deltaTime / 20);
            }

            // More than 1 unit below the surface counts as underwater for bubbles and ambience.
            if (SwimmingHeight < (SwimmingSurfaceHeight - 1f))
            {
                if (!BreathingBubbles.isPlaying)
                {
                    BreathingBubbles.Play();
                }
                AudioManager.Instance.Play_Ambience(AudioManager.Ambiences.Underwater);
            }
            else
            {
                if (BreathingBubbles.isPlaying)
                {
                    BreathingBubbles.Stop();
                }
                AudioManager.Instance.Play_Ambience(AudioManager.Ambiences.Forest);
            }

            // Jumping out is allowed only within 0.25 of the surface height.
            if (Mathf.Abs(Tr.position.y - SwimmingSurfaceHeight) < 0.25f)
            {
                JumpReady = true;
                if (!UIHandler.Instance.UI_SwimmingJump.activeSelf)
                {
                    UIHandler.Instance.ShowUI(UIHandler.Instance.UI_SwimmingJump);
                }
            }
            else
            {
                if (UIHandler.Instance.UI_SwimmingJump.activeSelf)
                {
                    UIHandler.Instance.HideUI(UIHandler.Instance.UI_SwimmingJump);
                }
                JumpReady = false;
                CanAirJump = false;
            }
            if (MainCollider.material != PM_Movement)
            {
                MainCollider.material = PM_Movement;
            }
        }




        // Stored last so the next frame's slide check can compare heights.
        OldHeight = Tr.position.y;
        // The animator receives speed as a fraction of MaxSpeed.
        CharacterAnimator.SetFloat("Movement", CurrentSpeed / MaxSpeed);
        CharacterAnimator.SetBool("Grounded", Grounded);
        CharacterAnimator.SetBool("Swimming", Swimming);
        CharacterAnimator.SetBool("Sliding", Sliding);




        // Check Interactables
        if (DialogHandler.Instance.CurrentInteraction != null && !DialogHandler.Instance.CurrentInteraction.InteractionActive && PlayerHealth > 0 && CanMove && !UIHandler.Instance.UI_QuestMenu.activeSelf)
        {
            // A left click on the object DialogHandler holds as current also starts it, but only
            // within 10 units along the camera ray, on InteractionRaycast layers and while the
            // quest menu is closed.
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit Hit;
                if (Physics.Raycast(ray, out Hit, 10f, InteractionRaycast))
                {
                    if (Hit.transform.CompareTag("Interactable"))
                    {
                        Interaction I = Hit.transform.GetComponent<Interaction>();
                        if (I == DialogHandler.Instance.CurrentInteraction)
                        {
                            DialogHandler.Instance.CurrentInteraction.StartInteraction();
                        }
                    }
                }
            }
        }

        // Jump cooldown: JumpReady returns after more than 0.25 s of grounded time added up while
        // not ready.
        if (!JumpReady)
        {
            if (Grounded)
            {
                JumpTimer += Time.deltaTime;
                if (JumpTimer > 0.25f)
                {
                    JumpTimer = 0;
                    JumpReady = true;
                }
            }
        }
    }

    /// <summary>
    /// Pause, death and CanMove freeze all motion here. The forward step is CurrentSpeed times
    /// stick power along the facing, so power scales both the speed cap and the step: MaxSpeed 3 at
    /// power 0.5 moves 0.75 units per second.
    /// </summary>
    private void FixedUpdate()
    {
        if (GameManager.Instance.Paused || PlayerHealth <= 0 || !CanMove) return;
        Rb.MovePosition(Rb.position + Tr.forward * (CurrentSpeed * MovementJoystick.Power) * Time.deltaTime);
        // Swimming drops horizontal velocity and eases the height toward SwimmingHeight, closing
        // deltaTime * buoyancy of the remaining gap each step.
        if (Swimming)
        {
            Rb.velocity = new Vector3(0, Rb.velocity.y, 0);
            Rb.MovePosition(Vector3.Lerp(Rb.position, new Vector3(Rb.position.x, SwimmingHeight, Rb.position.z), Time.deltaTime * buoyancy));
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Water"))
        {
            Debug.Log("Enter Water");
            // The splash plays only when entering from outside, not when another water trigger is
            // entered while still flagged as in water.
            if (!IsInWater)
            {
                AudioManager.Instance.Play_FX_WaterSplash();
            }
            IsInWater = true;
            // The surface height is taken again from the mesh of each water trigger entered.
            SwimmingSurfaceHeight = getHeighestVertice(other.transform);
        }

        // Each tutorial checkpoint is matched by object name and switched off when touched, so it
        // fires once; none run after the tutorial is finished.
        if (!GameManager.Instance.TutorialFinished)
        {
            if (other.name == "Checkpoint_Dialog")
            {
                other.gameObject.SetActive(false);
                TutorialHandler.Instance.Checkpoint_Dialog();
            }

            if (other.name == "Checkpoint_Coins")
            {
                other.gameObject.SetActive(false);
                TutorialHandler.Instance.Checkpoint_Coins();
            }

            if (other.name == "Checkpoint_Swim")
            {
                other.gameObject.SetActive(false);
                TutorialHandler.Instance.Checkpoint_Swim();
            }

            if (other.name == "Checkpoint_Jump")
            {
                other.gameObject.SetActive(false);
                TutorialHandler.Instance.Checkpoint_Jump();
            }

            if (other.name == "Checkpoint_SwimJump")
            {
                other.gameObject.SetActive(false);
                TutorialHandler.Instance.Checkpoint_SwimJump();
            }

            if (other.name == "Checkpoint_DoubleJump")
            {
                other.gameObject.SetActive(false);
                TutorialHandler.Instance.Checkpoint_DoubleJump();
            }

            if (other.name == "Checkpoint_Attack")
            {
                other.gameObject.SetActive(false);
                TutorialHandler.Instance.Checkpoint_Attack();
            }

            if (other.name == "Checkpoint_AttackQuest")
            {
                other.gameObject.SetActive(false);
                TutorialHandler.Instance.Checkpoint_AttackQuest();
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Water"))
        {
            // Leaving water restores gravity; Rb is null until Start runs.
            IsInWater = false;
            if (Rb != null)
            {
                Rb.useGravity = true;
            }
            Debug.Log("Use gravity false");
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Impact thresholds stack on relative speed: above 3 plays a sound, above 5 adds landing
        // particles, above 6 shakes the camera and damages an Ai that was hit, so a speed of 7
        // triggers all three.
        if (collision.relativeVelocity.magnitude > 3)
        {
            AudioManager.Instance.Play_FX_GroundImpact();
        }

        if (collision.relativeVelocity.magnitude > 5)
        {
            ParticleHandler.Instance.SpawnParticles(ParticleHandler.PS.JumpAndLand, LowestPoint.position);
        }






        if (collision.relativeVelocity.magnitude > 6f)
        {
            EZCameraShake.CameraShaker.Instance.Shake(EZCameraShake.CameraShakePresets.Bump);
            if (collision.transform.CompareTag("Ai"))
            {
                AiController AC = collision.transform.GetComponent<AiController>();
                if (AC != null && AC.CanTakeDamage)
                {
                    // Landing hard on an enemy deals the same damage and knockback as a punch.
                    AC.Damage(PunchDamage);
                    AC.GetComponent<Rigidbody>().AddExplosionForce(500, Tr.position, 3f, 1);
                    ParticleHandler.Instance.SpawnParticles(ParticleHandler.PS.Hits, DamagePoint.position);
                }
            }
        }
    }

    /// <summary>
    /// Returns the world height of the water mesh's highest point. World up is turned into the
    /// mesh's local space, each vertex is measured along it from the local origin, and the winner
    /// is transformed back, so a rotated mesh still gives its true top. An empty mesh leaves MostUp
    /// at the origin and returns the transform's own height. The object needs a MeshFilter.
    /// </summary>
    float getHeighestVertice(Transform Tra)
    {
        Vector3 LocalUp = Tra.InverseTransformDirection(Vector3.up).normalized;
        Plane Pla = new Plane(LocalUp, Vector3.zero);
        Vector3[] MeshVertices = Tra.GetComponent<MeshFilter>().sharedMesh.vertices;
        Vector3 MostUp = Vector3.zero;
        float DistMostUp = Mathf.NegativeInfinity;
        for (int i = 0; i < MeshVertices.Length; ++i)
        {
            float TmpDist = Pla.GetDistanceToPoint(MeshVertices[i]);
            if (TmpDist > DistMostUp)
            {
                DistMostUp = TmpDist;
                MostUp = MeshVertices[i];
            }
        }
        MostUp = Tra.TransformPoint(MostUp);
        return MostUp.y;
    }

    /// <summary>
    /// Redraws hearts from PlayerHealth, three shards per heart. It caps health at MaxHearts * 3,
    /// shows the empty frame for each unlocked heart, hides every shard, then lights PlayerHealth
    /// shards in order: health 7 fills hearts 0 and 1 and the first shard of heart 2.
    /// </summary>
    public void SetHealth()
    {
        if (PlayerHealth > (MaxHearts * 3))
        {
            PlayerHealth = (MaxHearts * 3);
        }

        for (int i = 0; i < Hearts.Length; i++)
        {
            if (i >= CurrentHearts)
            {
                Hearts[i].EmptyHeart.SetActive(false);
            }
            else
            {
                Hearts[i].EmptyHeart.SetActive(true);
            }
            // EmptyHeartShards is indexed with the HeartShards count, so each heart needs at least
            // as many of them.
            for (int j = 0; j < Hearts[i].HeartShards.Length; j++)
            {
                Hearts[i].HeartShards[j].SetActive(false);
                Hearts[i].EmptyHeartShards[j].SetActive(false);
            }
        }

        int Part = 0;
        int Shard = 0;

        for (int i = 0; i < PlayerHealth; i++)
        {
            Hearts[Part].HeartShards[Shard].SetActive(true);
            Shard++;
            if (Shard > 2)
            {
                Shard = 0;
                Part++;
            }
        }


        // The first locked heart, at index CurrentHearts, shows collected heart shards as progress
        // toward unlocking it.
        if (CurrentHearts < MaxHearts && GameManager.Instance.HeartShards > 0)
        {
            for (int i = 0; i < Hearts[CurrentHearts].EmptyHeartShards.Length; i++)
            {
                if (i < GameManager.Instance.HeartShards)
                {
                    Hearts[CurrentHearts].EmptyHeartShards[i].SetActive(true);
                }
                else
                {
                    Hearts[CurrentHearts].EmptyHeartShards[i].SetActive(false);
                }
            }
        }



        // Pet visibility follows the unlock flag on every redraw.
        if (GameManager.Instance.PetUnlocked)
        {
            Pet.SetActive(true);
        }
        else
        {
            Pet.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the player to the starting health and clears movement, swimming and carrying state;
    /// setting isKinematic to false undoes the freeze applied on death.
    /// </summary>
    public void ResetPlayer()
    {
        PlayerHealth = PlayerHealthOriginal;
        SetHealth();
        CharacterAnimator.SetTrigger("Reset");
        Grounded = false;
        JumpReady = false;
        AirJumpReady = false;
        Sliding = false;
        Swimming = false;
        DropCarriedObject();
        Carrying = false;
        CanMove = true;
        CanAirJump = false;
        GroundBelow = false;
        GroundAbove = false;
        AirJumpTimer = 0f;
        OldHeight = 0;
        CurrentSpeed = 0;
        SwimmingSurfaceHeight = 0f;
        SwimmingHeight = 0f;
        Rb.isKinematic = false;
    }

    /// <summary>
    /// Ignored while an interaction is running, after death or while CanMove is false. Amount is
    /// added to PlayerHealth, so a negative value removes shards, and SetHealth then caps and
    /// redraws.
    /// </summary>
    public void Damage(int Amount)
    {
        if (DialogHandler.Instance.CurrentInteraction != null && DialogHandler.Instance.CurrentInteraction.InteractionActive)
        {
            return;
        }
        if (PlayerHealth > 0 && CanMove)
        {
            AudioManager.Instance.Play_Music(AudioManager.Music.Combat);
            AudioManager.Instance.Play_FX_PlayerDamage();
            EZCameraShake.CameraShaker.Instance.Shake(EZCameraShake.CameraShakePresets.Bump);

            PlayerHealth += Amount;
            SetHealth();
            // At zero or below: death animation, body frozen and a game-over dialog; if analytics
            // is available and a quest is active, a failed-quest event is sent.
            if (PlayerHealth <= 0)
            {
                CharacterAnimator.SetTrigger("Death");
                Rb.isKinematic = true;
                AudioManager.Instance.Play_FX_NegativeTune();
                DialogHandler.Instance.OpenDialog("Game Over", "Watch a video to continue?", GameManager.Instance.Pop_WatchToContinue, GameManager.Instance.Pop_TapToRestart,true, null, UIHandler.Instance.Img_Alpha0);
                /// Analytics -----------------------
                if (Strobotnik.GUA.Analytics.gua != null)
                {
                    if (QuestHandler.Instance.CurrentQuest != null)
                    {
                        Strobotnik.GUA.Analytics.gua.sendEventHit("Quests", QuestHandler.Instance.CurrentQuest.QuestName.ToString(), "Failed: Died", 1);
                    }
                }
                /// End Analytics -------------------
            }
        }
    }
}

/// <summary>
/// One UI heart: its empty frame, the shards lit by health and the shards shown as unlock progress.
/// SetHealth expects three shards per heart.
/// </summary>
public class PlayerHeart : MonoBehaviour
{
    public GameObject EmptyHeart;
    public GameObject[] HeartShards;
    public GameObject[] EmptyHeartShards;
}
