/*
 * Drives one enemy: it wanders around its spawn point, chases and strikes the player, and dies or
 * respawns when damaged. Update advances several timers each frame and picks a target position,
 * either from GetNewWaypoint or, while Attacking, from the player's position. It then always walks
 * forward along its facing and turns toward that target, so steering comes only from rotation.
 * Damage can switch on Attacking, and on death either schedules Respawn, which calls Reset, or
 * marks the attached QuestObject finished.
 */
using UnityEngine;
using System.Collections;

public class AiController : MonoBehaviour
{
    public float MovementSpeed = 2;
    public float RotationSpeed = 2;
    public float RespawnTime = 5;
    public float AttackRange = 3;
    public float ReactRange = 7;
    public float ReturnRange = 12;
    public float AttackReadyTime = 1;

    public bool DoesRetaliate;
    public bool IsAggressive;
    public bool CanTakeDamage = true;
    public int AttackDamage;

    public int Health = 5;

    public ParticleHandler.PS ParticlesOnDestroy;

    public AudioClip[] Sounds;

    public Animator AnimatorOveride;

    private Transform Tr;
    private Rigidbody Rb;
    private Vector3 StartPosition;
    private Vector3 TargetPosition;
    private float Timer;
    private float RandomFloat;
    private float AttackTimer;
    private float DistanceToPlayer;
    private float AggresiveTimer;
    private float AttackReadyRandomFloat;
    private float PlaySoundTimer;
    private int WaypointsMade;
    private int StartingHealth;
    private bool BackToStartPosition;
    private bool AttackReady;

    public bool Attacking;
    private Animator Ani;
    private QuestObject QO;
    private AudioSource AS;


    // Use this for initialization
    private void Start()
    {
        // Float overload of Random.Range, so with AttackReadyTime 1 this is between 2 and 3
        // seconds; it serves both as the attack cooldown and as part of the idle sound interval.
        AttackReadyRandomFloat = AttackReadyTime + UnityEngine.Random.Range(AttackReadyTime, AttackReadyTime * 2);
        Tr = transform;
        AS = GetComponent<AudioSource>();
        Rb = GetComponent<Rigidbody>();
        if (AnimatorOveride != null)
        {
            Ani = AnimatorOveride;
        }
        else
        {
            Ani = GetComponent<Animator>();
        }
        QO = GetComponent<QuestObject>();
        StartPosition = Tr.position;
        StartingHealth = Health;
        // Integer overload with an exclusive upper bound, so this is -1 or 0, making the wander
        // interval in Update 3 or 4 seconds.
        RandomFloat = UnityEngine.Random.Range(-1, 1);
        GetNewWaypoint();
    }

    // Update is called once per frame
    private void Update()
    {
        // Runs before the pause check, so idle sounds keep playing while paused; with the cooldown
        // value between 2 and 3 this fires every 3.5 to 4.5 seconds.
        PlaySoundTimer += Time.deltaTime;
        if (PlaySoundTimer > 1.5f + AttackReadyRandomFloat)
        {
            PlaySoundTimer = 0;
            AS.PlayOneShot(Sounds[UnityEngine.Random.Range(0, Sounds.Length)]);
        }
        if (GameManager.Instance.Paused)
        {
            return;
        }
        Timer += Time.deltaTime;
        if (IsAggressive)
        {
            AggresiveTimer += Time.deltaTime;
            // Distance to the player is sampled only once per second rather than every frame.
            if (AggresiveTimer > 1)
            {
                AggresiveTimer = 0;
                if (Vector3.Distance(PlayerController.Instance.Tr.position, Tr.position) < ReactRange)
                {
                    Attacking = true;
                }
            }
        }
        if (Attacking == true)
        {
            AttackTimer += Time.deltaTime;
            // AttackReady stays true once set, so the enemy strikes as soon as it next comes
            // within AttackRange.
            if (AttackTimer > AttackReadyRandomFloat)
            {
                AttackReady = true;
            }
            TargetPosition = PlayerController.Instance.Tr.position;
            DistanceToPlayer = Vector3.Distance(TargetPosition, Tr.position);
            // Leaving ReturnRange drops the chase and forces the next waypoint to be the start
            // position.
            if (DistanceToPlayer > ReturnRange)
            {
                Attacking = false;
                GetNewWaypoint(true);
            }
            if (DistanceToPlayer < AttackRange && AttackReady == true)
            {
                AttackReady = false;
                AttackTimer = 0;
                Attack();
            }
        }
        else
        {
            // Wandering: a fresh side or backward waypoint roughly every 3 to 4 seconds, until
            // GetNewWaypoint switches to heading home.
            if (BackToStartPosition == false && Timer > 4 + RandomFloat)
            {
                Timer = 0;
                GetNewWaypoint();
            }
            // Heading home: checks once per second whether the enemy is within 1 unit of its
            // start, then resumes wandering.
            if (BackToStartPosition == true && Timer > 1)
            {
                Timer = 0;
                if (Vector3.Distance(Tr.position, StartPosition) < 1)
                {
                    BackToStartPosition = false;
                    GetNewWaypoint();
                }
            }
        }
        // Movement is always along the current facing; while chasing it stops within 2 units of
        // the player. DistanceToPlayer is only refreshed while Attacking.
        if ((Attacking == true && DistanceToPlayer > 2) || Attacking == false)
        {
            Rb.MovePosition(Rb.position + Tr.forward * MovementSpeed * Time.deltaTime);
        }
        // Height difference is dropped so the enemy only yaws; the turn rate is RotationSpeed
        // times 10 degrees per second, e.g. 20 for the default of 2.
        var lookPos = TargetPosition - Tr.position;
        lookPos.y = 0;
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(lookPos), Time.deltaTime * (RotationSpeed * 10));
    }

    /// <summary>
    /// Picks a point 4 units to the right, left or behind relative to the current facing, never
    /// ahead. On every fifth call (counter above 4) or when BackToStart is set, it targets
    /// StartPosition instead and resets the counter.
    /// </summary>
    private void GetNewWaypoint(bool BackToStart = false)
    {
        int RandomInt = UnityEngine.Random.Range(0, 3);
        if (RandomInt == 0)
        {
            TargetPosition = Tr.position + Tr.right * 4;
        }
        if (RandomInt == 1)
        {
            TargetPosition = Tr.position + -Tr.right * 4;
        }
        if (RandomInt == 2)
        {
            TargetPosition = Tr.position + -Tr.forward * 4;
        }
        WaypointsMade++;
        if (WaypointsMade > 4 || BackToStart == true)
        {
            WaypointsMade = 0;
            BackToStartPosition = true;
            TargetPosition = StartPosition;
        }
    }

    public void Damage(int Amount)
    {
        if (CanTakeDamage == false)
        {
            return;
        }
        AudioManager.Instance.Play_Music(AudioManager.Music.Combat);
        AudioManager.Instance.Play_FX_EnemyDamage();
        // Retaliating clears the homeward state and both timers so the chase and the attack
        // cooldown start fresh.
        if (DoesRetaliate == true)
        {
            Attacking = true;
            BackToStartPosition = false;
            Timer = 0;
            AttackTimer = 0;
        }
        Health -= Amount;
        if (Health <= 0)
        {
            AudioManager.Instance.Play_FX_SubtleExplosion();
            gameObject.SetActive(false);
            ParticleHandler.Instance.SpawnParticles(ParticlesOnDestroy, Tr.position);
            // This object is now inactive, so the respawn coroutine runs on the player instead;
            // quest enemies are not respawned here.
            if (QO == null)
            {
                PlayerController.Instance.StartCoroutine(Respawn());
            }
            // Quest enemies count toward completion; once every quest object is finished the quest
            // ends.
            if (QuestHandler.Instance.CurrentQuest != null && QO != null)
            {
                QO.Finished = true;
                UIHandler.Instance.Scaler_QuestObjects.SinglePulse();
                UIHandler.Instance.SetValuables();
                if (QuestHandler.Instance.CurrentQuest.AllFinished(QuestHandler.Instance.CurrentQuest.QuestObjects))
                {
                    QuestHandler.Instance.FinishQuest();
                }
            }
			if (GameManager.Instance.TutorialFinished == false)
			{
				TutorialHandler.Instance.EnemiesDefeated++;
			}
        }
    }

    private IEnumerator Respawn()
    {
        yield return new WaitForSeconds(RespawnTime);
        Reset();
    }

    /// <summary>
    /// Restores the spawn state and reactivates the object; AreaHandler calls this for quest
    /// enemies when their quest area opens.
    /// </summary>
    public void Reset()
    {
        Tr.position = StartPosition;
        GetNewWaypoint();
        Attacking = false;
        Health = StartingHealth;
        gameObject.SetActive(true);
        AggresiveTimer = 0;
        AttackTimer = 0;
    }

    public void Attack()
    {
        Ani.SetTrigger("Attack");
        // Hit radius is fixed at 3 and independent of AttackRange.
        Collider[] Cols = Physics.OverlapSphere(Tr.position, 3);
        for (int i = 0; i < Cols.Length; i++)
        {
            if (Cols[i].CompareTag("Player"))
            {
                PlayerController Pc = Cols[i].GetComponent<PlayerController>();
                if (Pc.CanMove == true)
                {
                    Vector3 forward = Tr.TransformDirection(Vector3.forward);
                    Vector3 toOther = Cols[i].transform.position - Tr.position;
                    // toOther is not normalised, so this passes when the player lies more than 0.5
                    // units ahead along the enemy's facing, not within a fixed angle.
                    if (Vector3.Dot(forward, toOther) > 0.5f)
                    {

                        Cols[i].GetComponent<PlayerController>().Damage(AttackDamage);
                        Cols[i].GetComponent<Rigidbody>().AddExplosionForce(500, Tr.position, 3, 0);
                        ParticleHandler.Instance.SpawnParticles(ParticleHandler.PS.Hits, Cols[i].transform.position);
                        // Only the first qualifying player collider is hit.
                        break;
                    }
                }
            }
        }
    }
}
