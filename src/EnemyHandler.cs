/*
 * Drives one enemy soldier through a per-frame state machine (Idle, SuspectsPlayer, SeenPlayer,
 * Dead). The state machine steers a NavMeshAgent and requests clips, and a small animation queue
 * decides which clip plays next. States change by plain assignment; SoldierAIUpdate notices the
 * difference from PreviousState on the next frame and runs OnStateChanged for the entry actions.
 * Clip completion is found by polling isPlaying. OnAnimationCompleted and OnAnimationStarted then
 * apply side effects such as ammo use, stamina changes, gunfire and damage to the player. Stamina
 * from 0 to 1 decides running and the walk cooldown, and on death the child rigidbodies become
 * dynamic for ten seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// One queue entry: the clip name and whether it replays when it is the only entry left.
/// </summary>
public class AnimationQueueProperties
{
    public string AnimationName;
    public bool Loop;
    public AnimationQueueProperties(string inAnimationName, bool inLoop = true)
    {
        AnimationName = inAnimationName;
        Loop = inLoop;
    }
}

public class EnemyHandler : MonoBehaviour
{
    public enum AIState { SeenPlayer, SuspectsPlayer, Idle, Dead };

    /// <summary>
    /// Turns on when stamina reaches 0 and off only when it refills to 1; while on, Idle stands
    /// still and SeenPlayer stops moving.
    /// </summary>
    private bool WalkCooldownActive = false;

    // Soldier
    public vp_MuzzleFlash MuzzleFlash;
    public AudioSource SelfAudioSource;
    public AudioSource SelfGunAudioSource;
    private Rigidbody[] ChildRigidbodies;
    public Transform HeadTransform;
    public NavMeshAgent SelfAgent;
    public AudioClip AIGunFire;
    public AudioClip AIGunReload;
    /// <summary>
    /// Distance to the player at Start, used in OnAnimationStarted to scale hit chance by how much
    /// closer the player now is.
    /// </summary>
    private float AISpawnDistance;
    /// <summary>
    /// Name of the queue head as of the last OnAnimationStarted; set to empty when the queue runs
    /// out.
    /// </summary>
    private string ActiveAnimation;
    /// <summary>
    /// Index 0 is the clip playing or last played; later entries wait their turn.
    /// </summary>
    private List<AnimationQueueProperties> AnimationQueue = new List<AnimationQueueProperties>();
    public Animation SelfAnimation;
    public float AIViewDistance = 1500;
    public Rigidbody SelfRigidbody;
    /// <summary>
    /// Starts at the first enum value, SeenPlayer, so Start calls OnStateChanged directly to apply
    /// Idle once.
    /// </summary>
    private AIState PreviousState;
    public LayerMask LineOfSightLayerMask;
    /// <summary>
    /// Vector3.zero means no destination has been assigned, so a patrol point exactly at the world
    /// origin reads as none.
    /// </summary>
    private Vector3 CurrentPatrolDestination = Vector3.zero;
    /// <summary>
    /// Sent with every patrol-point request and cleared when LevelDataManager answers with
    /// Vector3.zero.
    /// </summary>
    private List<Vector3> VisitedPatrolPoints = new List<Vector3>();
    public RotateToGroundNormal SelfRotateToGroundNormal;
    public Transform GroundAlignmentTransform;
    public AIState CurrentState { get; private set; }
    private float MovementStamina = 1;
    /// <summary>
    /// Seconds left in SuspectsPlayer before falling back to Idle.
    /// </summary>
    private float SuspectTime;
    /// <summary>
    /// Seconds spent in SeenPlayer without sight; at 6 the agent is sent toward the player.
    /// </summary>
    private float TimeSinceLastPatrolSeenPlayer;
    /// <summary>
    /// True while heading toward the player after losing sight, so that regaining sight asks for a
    /// fresh patrol point.
    /// </summary>
    private bool IsMovingPatrolPointSeenPlayer;
    private int AmmoPerClip = 30;
    private int RemainingAmmo = 30;
    private float CurTimeInProne;
    private bool IsAIProne;
    private bool NoSightAnimState;
    /// <summary>
    /// Starts at 1 so the first frames in SeenPlayer pass the one-second gate; standing up from
    /// prone resets it to 0.
    /// </summary>
    private float LastProneTime = 1;
    public bool DebugMode = false;
    /// <summary>
    /// Sight is reported lost only after 10 failed rays in a row, and one successful ray restores
    /// it at once.
    /// </summary>
    private bool StoredLineOfSight = false;
    private int TotalFalseLineOfSight = 0;
    public int SelfEnemyID { get; private set; }
    private bool HasShotNearAI = false;

    void DebugLog(string Message, int SoldierID)
    {
        if (DebugMode)
            Debug.Log("(ID: " + SoldierID + ") " + Message);
    }

    void Awake()
    {
        // Clips play once and stop, so isPlaying going false marks completion; looping is done by
        // replaying from the queue.
        SelfAnimation.wrapMode = WrapMode.Once;
        ChildRigidbodies = GetComponentsInChildren<Rigidbody>();
        // Kinematic bodies without gravity let the animation drive the skeleton until death turns
        // the ragdoll on.
        SetRigidbodyState(false);
        CurrentState = AIState.Idle;
    }

    void Start()
    {
        AISpawnDistance = Vector3.Distance(transform.position, PlayerManager.Instance.PlayerPosition);
        // The ID is this handler's index in EnemyManager.Enemies, so it must be registered there
        // before Start runs or the ID becomes -1.
        SelfEnemyID = EnemyManager.Instance.GetEnemyHandlerID(this);
        DebugLog("Soldier ready!", SelfEnemyID);
        OnStateChanged();
    }
    
    /// <summary>
    /// Enabling starts a coroutine that makes the bodies kinematic again ten seconds later, and
    /// each enable starts its own.
    /// </summary>
    public void SetRigidbodyState(bool Enabled)
    {
        DebugLog("Rigidbody " + (Enabled ? "enabled" : "disabled"), SelfEnemyID);
        foreach (Rigidbody CurRigidbody in ChildRigidbodies)
        {
            CurRigidbody.useGravity = Enabled;
            CurRigidbody.isKinematic = !Enabled;
        }

        if (Enabled)
        {
            StartCoroutine(DisableRigidbodies());
        }
    }

    IEnumerator DisableRigidbodies()
    {
        yield return new WaitForSeconds(10);
        SetRigidbodyState(false);
    }

    public void PlayTaunt(AudioClip TauntSFX)
    {
        // Taunts are voiced only while the soldier is engaging the player.
        if (CurrentState != AIState.SeenPlayer)
            return;

        SelfAudioSource.clip = TauntSFX;
        SelfAudioSource.Play();
    }

    public void PlayGunSFX(AudioClip GunSFX)
    {
        if (CurrentState == AIState.Dead)
            return;

        SelfGunAudioSource.clip = GunSFX;
        SelfGunAudioSource.Play();
    }

    /// <summary>
    /// Without override, the clip is appended unless its name is already anywhere in the queue.
    /// With override, it is skipped only if it is already the sole entry, so a call every frame
    /// does not restart it. Otherwise the queue is cleared and OnAnimationCompleted starts the clip
    /// at once, which also applies the completion effects of the clip that was cut off.
    /// </summary>
    public void SetAnimation(string AnimationName, bool Loop = true, bool OverrideQueue = false)
    {
        if (IsAnimationScheduled(AnimationName, OverrideQueue))
        {
            return;
        }

        if (OverrideQueue)
        {
            AnimationQueue.Clear();
        }

        AnimationQueue.Add(new AnimationQueueProperties(AnimationName, Loop));

        if (OverrideQueue)
        {
            OnAnimationCompleted();
        }
    }

    public bool IsPlayingAnimation(string AnimationName)
    {
        // Compares against the queue head as of the last start, not against the Animation
        // component's own state.
        return ActiveAnimation == AnimationName;
    }

    /// <summary>
    /// With OnlyTrueIfAlone, true only when the queue holds exactly one entry and it matches;
    /// otherwise true when any entry matches. An empty queue gives false.
    /// </summary>
    public bool IsAnimationScheduled(string AnimationName, bool OnlyTrueIfAlone)
    {
        bool Found = false;
        
        if (OnlyTrueIfAlone && AnimationQueue.Count > 1)
        {
            return false;
        }

        foreach (AnimationQueueProperties CurAnim in AnimationQueue)
        {
            if (AnimationName == CurAnim.AnimationName)
            {
                Found = true;
                break;
            }
        }

        return Found;
    }

    /// <summary>
    /// Effects are applied first for ActiveAnimation, the clip that just ended, and then the queue
    /// advances. A one-shot clip that is the sole entry and has already played is not replayed, so
    /// this method and OnAnimationStarted keep running for it every frame.
    /// </summary>
    private void OnAnimationCompleted()
    {
        DebugLog(ActiveAnimation + " animation finished", SelfEnemyID);

        switch (ActiveAnimation)
        {
            case "Crouch(firing_1)":
            case "Standing firing 1":
                // Each completed or interrupted firing clip uses one round. After 30, a reload is
                // appended behind the firing entry and the clip count resets at once.
                RemainingAmmo--;
                if (RemainingAmmo <= 0)
                {
                    SetAnimation("Reload_rifle");
                    PlayGunSFX(AIGunReload);
                    RemainingAmmo = AmmoPerClip;
                }
                break;
            case "Point_forward(gun_down)":
            case "angrily_part1":
            case "angrily_part2":
            case "angrily_part3":
            case "Crouch idle (gun down, knee)":
            case "un-jam":
                // These clips fill time without sight; when one ends, stamina refills to 1, which
                // clears the walk cooldown and lets SoldierAIUpdate choose another.
                if (NoSightAnimState)
                {
                    SetStamina(1);
                    NoSightAnimState = false;
                }
                break;
            case "Walk (gun up)":
            case "Walk backwards (gun up)":
            case "Strafe right (gun up)":
            case "Strafe left (gun up)":
                // Drain is one frame's deltaTime times a random rate, applied once per finished
                // clip: deltaTime 0.02 with a roll of 50 removes 1.0 and empties stamina.
                UpdateStamina(-(Time.deltaTime * (CurrentState == AIState.Idle ? Random.Range(0f, 5f) : Random.Range(10f, 100f))));
                break;
            case "Run (gun up)":
                UpdateStamina(-(Time.deltaTime * Random.Range(15f, 30f)));
                break;
        }

        // With entries waiting, the head is dropped and the next one plays.
        if (AnimationQueue.Count > 1)
        {
            AnimationQueue.RemoveAt(0);
            SelfAnimation.Play(AnimationQueue[0].AnimationName);
        }
        else if (AnimationQueue.Count > 0)
        {
            // A lone entry replays if it loops or if it differs from the clip that just ended, as
            // after an override.
            if (AnimationQueue[0].Loop || ActiveAnimation != AnimationQueue[0].AnimationName)
            {
                SelfAnimation.Play(AnimationQueue[0].AnimationName);
            }
        }

        if (AnimationQueue.Count > 0)
        {
            OnAnimationStarted();
        }
        else
        {
            ActiveAnimation = "";
        }
    }

    /// <summary>
    /// Runs on every advance, including each replay of a looping clip, so each loop of a firing
    /// clip is one shot.
    /// </summary>
    private void OnAnimationStarted()
    {
        if (AnimationQueue.Count <= 0)
            return;

        ActiveAnimation = AnimationQueue[0].AnimationName;

        switch (ActiveAnimation)
        {
            case "Standing firing 1":
            case "Crouch(firing_1)":
            case "Prone(firing_1)":
            case "attack01":
                // A random playback speed per shot varies the fire rate: prone 0.3 to 1, the
                // others 0.5 to 2.
                SelfAnimation[AnimationQueue[0].AnimationName].speed = ActiveAnimation == "Prone(firing_1)" ? Random.Range(0.3f, 1f) : Random.Range(0.5f, 2f);
                RadarManager.Instance.SetBlipAggro(SelfEnemyID);
                float DistanceFromPlayer = Vector3.Distance(transform.position, PlayerManager.Instance.PlayerPosition);

                if (ActiveAnimation != "attack01")
                {
                    if (MuzzleFlash != null)
                        MuzzleFlash.Shoot();
                    PlayGunSFX(AIGunFire);

                    // Hit if a roll in 0..(distance/spawnDistance + 1 - level/15) is at most 0.05
                    // standing or 0.15 prone. At level 5 with the player at spawn distance, the
                    // range is about 1.667, which gives roughly 3% or 9%. Level 0 never hits.
                    if (GamemodeManager.Instance.CurrentLevel != 0 &&
                        Random.Range(0f, (DistanceFromPlayer / AISpawnDistance) + (1f - (GamemodeManager.Instance.CurrentLevel / 15f))) <= (ActiveAnimation == "Prone(firing_1)" ? 0.15f : 0.05f))
                    {
                        StartCoroutine(PlayerManager.Instance.TakeDamageDelay(Random.Range(0.01f, 0.05f), 0.1f));
                    }
                    else
                    {
                        // A miss plays the bullet whistle near the player instead.
                        StartCoroutine(PlayerManager.Instance.PlaySFXDelay(PlayerManager.Instance.BulletWhistleSFX, 0.1f));
                    }
                }
                else
                {
                    // attack01 damages the player immediately, with no hit roll.
                    PlayerManager.Instance.PlayerTakeDamage(Random.Range(0.01f, 0.05f));
                }
                break;
            case "Scared (no gun)":
                // Once the tutorial scare clip starts, the soldier drops back to Idle.
                CurrentState = AIState.Idle;
                break;
            default:
                SelfAnimation[AnimationQueue[0].AnimationName].speed = 1;
                break;
        }
    }

    /// <summary>
    /// Runs once per transition, updating the radar blip before applying the entry actions of the
    /// new state.
    /// </summary>
    private void OnStateChanged()
    {
        DebugLog("State set to " + CurrentState.ToString(), SelfEnemyID);
        RadarManager.Instance.SetBlip(SelfEnemyID, this, CurrentState);

        switch (CurrentState)
        {
            case AIState.Dead:
                // Death lowers the alive count, freezes the animation, disables navigation and
                // hands the body to physics.
                EnemyManager.Instance.EnemyDead();
                SelfAnimation.Stop();
                SelfAgent.enabled = false;
                SetRigidbodyState(true);
                break;
            case AIState.Idle:
                break;
            case AIState.SuspectsPlayer:
                SetAnimation("Scratching_head");
                SuspectTime = 10;
                SelfAgent.Stop();
                break;
            case AIState.SeenPlayer:
                break;
        }

        PreviousState = CurrentState;
    }

    /// <summary>
    /// The guard counts a kill only once; the death handling itself runs in OnStateChanged on the
    /// next Update.
    /// </summary>
    public void KillAI()
    {
        if (CurrentState == AIState.Dead)
            return;

        DebugLog("Soldier has been killed", SelfEnemyID);
        PlayerManager.Instance.AIKilled();
        CurrentState = AIState.Dead;
    }

    public void AlertEnemy()
    {
        // Only raises Idle or SuspectsPlayer to suspicion. Since the state does not change while
        // already suspicious, SuspectTime is not reset.
        if (CurrentState == AIState.Dead || CurrentState == AIState.SeenPlayer)
            return;

        DebugLog("Soldier has been alerted!", SelfEnemyID);
        CurrentState = AIState.SuspectsPlayer;
    }

    public void AlertEnemyFull()
    {
        if (CurrentState == AIState.Dead)
            return;

        DebugLog("Soldier has found the player!", SelfEnemyID);
        CurrentState = AIState.SeenPlayer;
    }

    /// <summary>
    /// A Vector3.zero answer means no point is left, so the visited list is cleared and the request
    /// repeats.
    /// </summary>
    private void OnReachPatrolDestination()
    {
        DebugLog("Reached patrol point!", SelfEnemyID);

        if (!LevelDataManager.Instance.HasLevelPatrolPoints())
            return;

        CurrentPatrolDestination = LevelDataManager.Instance.GetNearestPatrolPoint(transform.position, VisitedPatrolPoints);

        if (CurrentPatrolDestination != Vector3.zero)
        {
            DebugLog("Soldier has been given a new patrol points to walk toward", SelfEnemyID);
            VisitedPatrolPoints.Add(CurrentPatrolDestination);
            SelfAgent.SetDestination(CurrentPatrolDestination);
        }
        else
        {
            DebugLog("Soldier is out of patrol points (active patrol points will now reset)!", SelfEnemyID);
            VisitedPatrolPoints.Clear();
            OnReachPatrolDestination();
        }
    }

    public void Update()
    {
        // While the player follows a bullet, animation is frozen and the whole AI is skipped.
        if (PlayerManager.Instance.IsFollowingBullet)
        {
            SelfAnimation.enabled = false;
        }
        else
        {
            if (CurrentState != AIState.Dead)
                SelfAnimation.enabled = true;

            SoldierAIUpdate();
        }
    }

    private bool IsPlayerInLineOfSight()
    {
        bool HasLineOfSight = false;
        RaycastHit result = new RaycastHit();
        // Aims at a random point 0 to 3 units below the player position, so partial cover can hide
        // the player on some frames.
        Vector3 Direction = (PlayerManager.Instance.PlayerPosition - (Vector3.up * Random.Range(0f, 3f))) - HeadTransform.position;

        if (Physics.Raycast(HeadTransform.position, Direction, out result, AIViewDistance, LineOfSightLayerMask.value))
        {
            if (DebugMode)
            {
                Debug.DrawLine(HeadTransform.position, result.point, Color.red, 1);
            }
            
            // Only a hit on a collider tagged Player counts; any other blocker in the mask means
            // no sight.
            if (result.collider.gameObject.CompareTag("Player"))
                HasLineOfSight = true;
            else
                HasLineOfSight = false;
        }
        else
        {
            HasLineOfSight = false;
        }

        if (!HasLineOfSight)
        {
            TotalFalseLineOfSight++;

            if (TotalFalseLineOfSight >= 10)
            {
                StoredLineOfSight = HasLineOfSight;
            }
        }
        else
        {
            TotalFalseLineOfSight = 0;
            StoredLineOfSight = HasLineOfSight;
        }

        return StoredLineOfSight;
    }

    private void SoldierAIUpdate()
    {
        if (CurrentState != PreviousState)
            OnStateChanged();

        if (!SelfAnimation.isPlaying && CurrentState != AIState.Dead)
            OnAnimationCompleted();

        // An integer in 0..99; the thresholds below read as percentages per frame.
        int RandNoise = Random.Range(0, 100);
        bool IsTutorial = GamemodeManager.Instance.CurrentLevel == 0;

        switch (CurrentState)
        {
            case AIState.Dead:
                // A dead soldier keeps fully alerting every enemy within 30 units each frame.
                EnemyManager.Instance.AlertNearbyEnemies(transform.position, 30, true);
                break;
            case AIState.Idle:
                if (NavWithinStoppingDistance() || NavPathComplete() || !HasGotPatrolDestination())
                {
                    OnReachPatrolDestination();
                }

                if (NavWithinStoppingDistance() || WalkCooldownActive || IsTutorial)
                {
                    // Standing regains 0 to 0.3 stamina per second on 80% of frames.
                    UpdateStamina(RandNoise >= 20 ? Time.deltaTime * Random.Range(0f, 0.3f) : 0);

                    if (!IsTutorial)
                    {
                        SetAnimation("Idle 1 (gun down)", true, true);
                    }
                    else
                    {
                        // The tutorial queues three one-shot clips; names already queued are
                        // ignored, so repeat frames do not pile them up.
                        SetAnimation("Reload_rifle", false);
                        SetAnimation("Standing firing 1", false);
                        SetAnimation("un-jam", false);
                    }

                    SelfAgent.Stop();
                }
                else
                {
                    if (!IsOnBuilding())
                    {
                        SetAnimation("Walk (gun down)", true, true);
                        SelfAgent.Resume();
                    }
                    else
                    {
                        SetAnimation("Idle 1 (gun down)", true, false);
                    }

                    // Walking drains 0 to 0.5 stamina per second on 20% of frames.
                    UpdateStamina(RandNoise >= 80 ? -Time.deltaTime * Random.Range(0f, 0.5f) : 0);
                }
                break;
            case AIState.SuspectsPlayer:
                SuspectTime -= Time.deltaTime;
                if (SuspectTime <= 0)
                    CurrentState = AIState.Idle;

                if (!IsTutorial)
                    transform.LookAt(new Vector3(PlayerManager.Instance.PlayerPosition.x, transform.position.y, PlayerManager.Instance.PlayerPosition.z));

                if (IsPlayerInLineOfSight())
                {
                    CurrentState = AIState.SeenPlayer;
                }
                break;
            case AIState.SeenPlayer:
                if (IsTutorial)
                {
                    if (!HasShotNearAI)
                    {
                        GoogleAnalytics.Instance.LogEvent("Tutorial Events", "Shot near AI");
                        HasShotNearAI = true;
                    }
                    SetAnimation("Scared (no gun)", false, true);
                    break;
                }
                
                // A soldier who sees the player fully alerts every enemy within 8000 units each
                // frame.
                EnemyManager.Instance.AlertNearbyEnemies(transform.position, 8000, true);
                transform.LookAt(new Vector3(PlayerManager.Instance.PlayerPosition.x, transform.position.y, PlayerManager.Instance.PlayerPosition.z));

                if (IsAIProne)
                {
                    CurTimeInProne += Time.deltaTime;

                    if (CurTimeInProne >= 10)
                    {
                        // After 10 seconds prone, the soldier stands on a 2% chance per frame or
                        // as soon as sight is lost.
                        if (RandNoise >= 98 || !IsPlayerInLineOfSight())
                        {
                            SoldierSetProne(false);
                            break;
                        }
                    }

                    SetAnimation("Prone(firing_1)");
                    break;
                }

                // Prone time accumulates on only 40% of frames, so the one-second gate and the
                // 20-second prone threshold take longer in real time.
                LastProneTime += RandNoise >= 60 ? Time.deltaTime : 0;

                if (LastProneTime < 1)
                    break;

                // Going prone needs 20 counted seconds since last standing, a 1% roll and sight of
                // the player.
                if (LastProneTime >= 20 && RandNoise >= 99 && IsPlayerInLineOfSight())
                {
                    SoldierSetProne(true);
                    break;
                }

                if (NavPathComplete() || WalkCooldownActive || !HasGotPatrolDestination())
                {
                    if (IsPlayerInLineOfSight())
                    {
                        UpdateStamina(Time.deltaTime * Random.Range(0f, 0.2f));
                        // A reload is not cut short: firing is queued behind it instead.
                        SetAnimation("Standing firing 1", true, !IsPlayingAnimation("Reload_rifle"));
                    }
                    else if(!NoSightAnimState)
                    {
                        // Split of RandNoise: 0 to 30 and 46 to 60 point (46%), 31 to 45 and 76 to
                        // 99 un-jam (39%), and 61 to 75 crouch (15%).
                        if (RandNoise <= 15)
                        {
                            SetAnimation("Point_forward(gun_down)", false, true);
                        }
                        else if (RandNoise <= 30)
                        {
                            SetAnimation("Point_forward(gun_down)", false, true);
                        }
                        else if (RandNoise <= 45)
                        {
                            SetAnimation("un-jam", false, true);
                        }
                        else if (RandNoise <= 60)
                        {
                            SetAnimation("Point_forward(gun_down)", false, true);
                        }
                        else if (RandNoise <= 75)
                        {
                            SetAnimation("Crouch idle (gun down, knee)", false, true);
                        }
                        else
                        {
                            SetAnimation("un-jam", false, true);
                        }

                        // Blocks another no-sight clip until the current one completes and
                        // OnAnimationCompleted clears the flag.
                        NoSightAnimState = true;
                    }

                    SelfAgent.Stop();
                }
                else
                {
                    // The angle is 0 to 180 and the cross product's y sign makes it signed. With
                    // forward +z and the destination at +x, cross y is -1, giving -90, which is
                    // strafe right.
                    float DestAngle = Vector3.Angle(SelfAgent.destination - transform.position, transform.forward);
                    Vector3 dir = Vector3.Cross(SelfAgent.destination - transform.position, transform.forward);
                    if (dir.y < 0)
                        DestAngle = -DestAngle;

                    // Base speed is 3; running raises it to 10 and needs at least 0.3 stamina.
                    SelfAgent.speed = 3;
                    if (!IsOnBuilding() && !NavPathComplete())
                    {
                        if (DestAngle <= -135)
                        {
                            // The override only starts the clip; with Idle queued behind it, a
                            // second override would restart it every frame.
                            SetAnimation("Walk backwards (gun up)", true, !IsAnimationScheduled("Walk backwards (gun up)", false));
                            SetAnimation("Idle 1 (gun down)", true, false);
                        }
                        // Between -135 and -45
                        else if (DestAngle <= -45)
                        {
                            SetAnimation("Strafe right (gun up)", true, true);
                        }
                        else if (DestAngle <= 45)
                        {
                            if (MovementStamina >= 0.3f)
                            {
                                SetAnimation("Run (gun up)", true, true);
                                SelfAgent.speed = 10;
                            }
                            else
                            {
                                SetAnimation("Walk (gun up)", true, true);
                            }
                        }
                        // Between 45 and 135
                        else if (DestAngle <= 135)
                        {
                            SetAnimation("Strafe left (gun up)", true, true);
                        }
                        else
                        {
                            SetAnimation("Walk backwards (gun up)", true, true);
                        }

                        SelfAgent.Resume();
                    }
                    else
                    {
                        // Standing still on a building or at the end of the path slowly drains
                        // stamina.
                        SetAnimation("Idle 1 (gun down)", true);

                        UpdateStamina(-(Time.deltaTime * Random.Range(0f, 1f)));
                    }

                }

                if (IsPlayerInLineOfSight())
                {
                    if (IsMovingPatrolPointSeenPlayer)
                        OnReachPatrolDestination();

                    IsMovingPatrolPointSeenPlayer = false;
                    TimeSinceLastPatrolSeenPlayer = 0;
                }
                else
                {
                    TimeSinceLastPatrolSeenPlayer += Time.deltaTime;

                    if (TimeSinceLastPatrolSeenPlayer >= 6)
                    {
                        IsMovingPatrolPointSeenPlayer = true;
                        // The target lies 20 units from the player toward this soldier's head and
                        // is recomputed every frame while sight stays lost.
                        SelfAgent.SetDestination(PlayerManager.Instance.PlayerPosition + ((HeadTransform.position - PlayerManager.Instance.PlayerPosition).normalized * 20));
                    }
                }
                break;
        }
    }

    private bool IsOnBuilding()
    {
        return (SelfRotateToGroundNormal.CurTagUnderAI == RotateToGroundNormal.TagsUnderAI.Building);
    }

    private void UpdateStamina(float Amount)
    {
        SetStamina(MovementStamina + Amount);
    }

    private void SetStamina(float Amount)
    {
        MovementStamina = Mathf.Clamp(Amount, 0, 1);
        // Example: at 0 the cooldown turns on and stays on at 0.5; only a refill to 1 turns it
        // off.
        WalkCooldownActive = MovementStamina <= 0 ? true : MovementStamina >= 1 ? false : WalkCooldownActive;
    }

    private bool NavPathComplete()
    {
        // Needs both no path and at most 5 units remaining, unlike NavWithinStoppingDistance,
        // which checks distance alone.
        return !SelfAgent.hasPath && SelfAgent.remainingDistance <= 5f;
    }

    private bool HasGotPatrolDestination()
    {
        return CurrentPatrolDestination != Vector3.zero;
    }

    private bool NavWithinStoppingDistance()
    {
        return SelfAgent.remainingDistance <= 5f;
    }

    /// <summary>
    /// Lying down stops the agent and restarts the prone timer; standing resumes it and restarts
    /// the one-second gate.
    /// </summary>
    private void SoldierSetProne(bool DoProne)
    {
        if (DoProne)
        {
            SetAnimation("Prone(down)", false, true);
            IsAIProne = true;
            CurTimeInProne = 0;
            SelfAgent.Stop();
        }
        else
        {
            SetAnimation("Prone(UP)", false, true);
            IsAIProne = false;
            LastProneTime = 0;
            SelfAgent.Resume();
        }
    }
}
