/*
 * Queues the clip named by ReqAnimation on this object's Animation whenever T is pressed.
 */
using UnityEngine;

public class DebugTestAnimations : MonoBehaviour
{
    public string ReqAnimation = "T-pose";

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.T))
        {
            animation.PlayQueued(ReqAnimation);
        }
    }
}
