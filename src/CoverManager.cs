/*
 * Keeps a scene-wide list of cover points, each marked in use or free, and addresses them by their
 * list index. Instance is assigned in Awake, so other scripts can use it only after that. An index
 * from GetNearestCover is what GetTransformByID and SetCoverUseState take; both reject an
 * out-of-range index or a null entry by logging it.
 */
using UnityEngine;

public class CoverManager : MonoBehaviour
{
    public static CoverManager Instance;
    public System.Collections.Generic.List<CoverData> CoverInfo = new System.Collections.Generic.List<CoverData>();
    
    void Awake()
    {
        Instance = this;
    }

    public int GetNearestCover(Vector3 Position, bool RequireForward = true)
    {
        int ClosestCoverIndex = -1;
        float CurClosestDistance = -1;

        for (int i = 0; i < CoverInfo.Count; i++)
        {
            if (!CoverInfo[i].CoverInUse)
            {
                float distance = Vector3.Distance(Position, CoverInfo[i].CoverTransform.position);
                // Cover counts as forward when it is nearer the player than Position is: with the
                // player at the origin, Position 10 away and cover 6 away, it qualifies.
                bool ForwardOfPlayer = Vector3.Distance(CoverInfo[i].CoverTransform.position, PlayerManager.Instance.PlayerPosition) < Vector3.Distance(Position, PlayerManager.Instance.PlayerPosition) ? true : false;

                // The first qualifying cover is taken outright through the negative index check;
                // -1 is returned when no free cover qualifies.
                if ((ForwardOfPlayer || !RequireForward) && (ClosestCoverIndex < 0 || distance < CurClosestDistance))
                {
                    ClosestCoverIndex = i;
                    CurClosestDistance = distance;
                }
            }
        }

        return ClosestCoverIndex;
    }
    
    public Transform GetTransformByID(int ID)
    {
        if (ID >= 0 && ID < CoverInfo.Count && CoverInfo[ID] != null)
        {
            return CoverInfo[ID].CoverTransform;
        }

        Debug.Log("GetTransformByID - Cover ID " + ID + " was invalid!");
        return null;
    }

    public void SetCoverUseState(int ID, bool IsInUse)
    {
        if (ID >= 0 && ID < CoverInfo.Count && CoverInfo[ID] != null)
        {
            CoverInfo[ID].CoverInUse = IsInUse;
        }
        else
        {
            Debug.Log("SetCoverUseState - Cover ID " + ID + " was invalid!");
        }
    }
}
