using UnityEngine;

public class RampController : MonoBehaviour {
    public bool IsFullyOpen { get; private set; }
    public bool IsFullyClosed { get; private set; }

    public MeshFilter SelfMesh;
    public float TimeToRaiseLower = 3f;


    public float FullOpenAngle;
    public float FullClosedAngle = -75f;
    bool IsOpening, IsClosing;

    public float InitialAngle;
    float CurAngle;

    public bool TestMode;

    float ObjZSize, ObjYSize;

    bool RampFullyOpenOverride = false;

    public LayerMask GroundLayerMask;

    void Awake()
    {
        Vector3 Size = SelfMesh.sharedMesh.bounds.size;
        ObjZSize = Size.z;
        ObjYSize = Size.y;
        CurAngle = InitialAngle;
    }

    public void SetRampState(bool WantedOpen)
    {
        IsOpening = WantedOpen;
        IsClosing = !WantedOpen;

        if (!WantedOpen)
            RampFullyOpenOverride = false;
    }

    public void StopRamp()
    {
        IsOpening = IsClosing = false;
    }

    void FixedUpdate()
    {
        // Up closes the ramp, Down opens it, Space halts it.
        if (TestMode)
        {
            if (Input.GetKeyDown(KeyCode.UpArrow))
                SetRampState(false);

            if (Input.GetKeyDown(KeyCode.DownArrow))
                SetRampState(true);

            if (Input.GetKeyDown(KeyCode.Space))
                StopRamp();
        }

        // The override latches once the ramp tip touches ground, so the ramp counts as open from
        // then on even short of FullOpenAngle, until it is asked to close.
        IsFullyOpen = CurAngle >= FullOpenAngle || RampFullyOpenOverride ? true : false;
        IsFullyClosed = CurAngle <= FullClosedAngle ? true : false;

        if ((IsOpening && !IsFullyOpen) || (IsClosing && !IsFullyClosed))
        {
            // TimeToRaiseLower acts as degrees per second: at 3, swinging from -75 to 0 takes 25
            // seconds.
            CurAngle += (IsOpening ? Time.deltaTime : -Time.deltaTime) * TimeToRaiseLower;
            CurAngle = Mathf.Clamp(CurAngle, FullClosedAngle, FullOpenAngle);
            transform.localEulerAngles = new Vector3(CurAngle, 0, 0);

            // Casts downward from the ramp's far end while opening. A ground hit stops the motion
            // at whatever angle it has reached.
            if (IsOpening && Physics.Raycast(transform.position + transform.forward * ObjZSize * transform.lossyScale.z, -transform.up, ObjYSize * transform.lossyScale.z, GroundLayerMask))
            {
                StopRamp();
                RampFullyOpenOverride = true;
            }
        }
        else
        {
            StopRamp();
        }
    }
}
