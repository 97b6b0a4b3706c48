/*
 * Drives one ship: Awake snaps it onto the Water nav mesh and enables the agent, Start aims it at
 * a shore point taken from its lane X, and it waits ShipID × 10 seconds before its first move. It
 * sails until the agent reports arrival, then stops, opens both ramps and slowly turns toward -Z
 * until both ramps report fully open, at which point the agent is disabled. Leaving the arrived
 * state closes the ramps again.
 */
using UnityEngine;

public class ShipHandler : MonoBehaviour {
    public bool IsShipMoving { get; private set; }
    public bool HasReachedDestination { get; private set; }

    public NavMeshAgent SelfNavAgent;

    public RampController MainRampController, SmallRampController;

    public int ShipID { get; set; }

    public Transform ExitPosition;
    Vector3 CachedExitPosition;

    public Rigidbody SelfRigidbody;

    float TimeSinceSpawn;
    bool HasShipInitialMove;

	void Awake () {
        FixNavPosition();
	}

    void Start()
    {
        NavMeshHit Hit = new NavMeshHit();

        // ShipID must be set before Start, since it picks the lane. Samples Water within 500 units
        // of the lane X at Y -100, Z -1100, then that area's nearest edge, and targets 25 units
        // further along +Z.
        if (NavMesh.SamplePosition(new Vector3(ShipDestinationManager.Instance.GetXCoord(ShipID), -100f, -1100f), out Hit, 500f, 1 << NavMesh.GetNavMeshLayerFromName("Water")))
        {
            if (NavMesh.FindClosestEdge(Hit.position, out Hit, 1 << NavMesh.GetNavMeshLayerFromName("Water")))
            {
                SetDestination(Hit.position + Vector3.forward * 25f);
            }
            else
                Debug.Log("Failed to find water edge!");
        }
        else
            Debug.Log("Failed to set ship destination!");
    }

    /// <summary>
    /// Samples the Default layer within 5000 units of ExitPosition and caches the hit; on failure
    /// it returns the earlier cache, which is Vector3.zero if never set.
    /// </summary>
    Vector3 IslandExitPosition()
    {
        NavMeshHit Hit = new NavMeshHit();

        if (NavMesh.SamplePosition(ExitPosition.position, out Hit, 5000f, 1 << NavMesh.GetNavMeshLayerFromName("Default")))
        {
            CachedExitPosition = Hit.position;
        }
        else
            Debug.Log("Could not set island exit position!");

        return CachedExitPosition;
    }

    public Vector3 GetExitPosition()
    {
        // Vector3.zero stands for not yet cached, so an exit point lying at the origin is sampled
        // again on each call.
        if (CachedExitPosition != Vector3.zero)
            return CachedExitPosition;
        return IslandExitPosition();
    }

    void FixNavPosition()
    {
        NavMeshHit Hit = new NavMeshHit();
        //FIX NAV POSITION
        if (NavMesh.SamplePosition(transform.position, out Hit, 500f, 1 << NavMesh.GetNavMeshLayerFromName("Water")))
        {
            transform.position = Hit.position + new Vector3(0, SelfNavAgent.baseOffset/2f, 0);
        }

        // The agent is enabled whether or not a Water point was found.
        SelfNavAgent.enabled = true;
    }

    /// <summary>
    /// True only when both the main and the small ramp report IsFullyOpen.
    /// </summary>
    public bool AreRampsFullyOpen()
    {
        bool Fully = true;

        if (!MainRampController.IsFullyOpen)
            Fully = false;
        if (!SmallRampController.IsFullyOpen)
            Fully = false;

        return Fully;
    }

    public void SetDestination(Vector3 Destination)
    {
        SelfNavAgent.SetDestination(Destination);

        ResumeShip();
    }

    /// <summary>
    /// Stopping always opens both ramps, and ResumeShip always closes them, so ramp state follows
    /// ship motion.
    /// </summary>
    public void StopShip()
    {
        MainRampController.SetRampState(true);
        SmallRampController.SetRampState(true);
        SelfNavAgent.Stop();

        IsShipMoving = false;
    }

    public void ResumeShip()
    {
        MainRampController.SetRampState(false);
        SmallRampController.SetRampState(false);
        SelfNavAgent.Resume();

        IsShipMoving = true;
    }

    /// <summary>
    /// Time is counted only until the first departure.
    /// </summary>
    void Update()
    {
        if (!HasShipInitialMove)
        {
            TimeSinceSpawn += Time.deltaTime;
        }
    }
	
    void FixedUpdate() {
        if (!SelfNavAgent.isActiveAndEnabled)
            return;

        if (!HasShipInitialMove)
        {
            // Ship 0 leaves at once and ship 2 after 20 s; until then the agent is held still.
            if (TimeSinceSpawn < ShipID * 10f)
            {
                SelfNavAgent.Stop();
                IsShipMoving = false;
            }
            else
            {
                SelfNavAgent.Resume();
                IsShipMoving = true;
                HasShipInitialMove = true;
            }
        }

        // This branch also runs during the initial wait. Once both ramps are open the agent is
        // disabled, so the check at the top returns early on every later step and the ship stays
        // put.
        if (!IsShipMoving)
        {
            if (!AreRampsFullyOpen())
            {
                // The Slerp factor is the step time divided by 7, so each physics step covers only
                // a small share of the remaining turn toward -Z.
                SelfRigidbody.MoveRotation(Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(-Vector3.forward), Time.deltaTime / 7f));
            }
            else
            {
                SelfNavAgent.enabled = false;
            }

            return;
        }
        
        // Check if we've reached the destination
        if (!SelfNavAgent.pathPending && SelfNavAgent.remainingDistance <= SelfNavAgent.stoppingDistance
            && (SelfNavAgent.hasPath || SelfNavAgent.velocity.sqrMagnitude == 0f))
        {
            // Once arrived, StopShip clears IsShipMoving, so later steps take the stopped branch
            // above and this test is not rerun.
            HasReachedDestination = true;
            StopShip();
        }
        else
        {
            HasReachedDestination = false;
            // Called on every moving step, so the ramps are told to close each time.
            ResumeShip();
        }
    }
}
