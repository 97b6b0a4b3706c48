/*
 * Turns UI drag deltas into camera rotation on a Rigidbody. It accumulates Euler angles that start
 * from the camera's rotation when the component is enabled.
 */
using UnityEngine;

public class DragMoveCam : MonoBehaviour
{
    public UIRoot SelfUIRoot;
    public Rigidbody MainCamera;
    private Vector3 CurCamRotation;
    private Vector2 DragStartOffset = Vector2.zero;
    private bool HasDragStarted;
    
    void OnEnable()
    {
        CurCamRotation = MainCamera.transform.rotation.eulerAngles;
    }

    void OnDrag(Vector2 Delta)
    {
        // Vertical drag changes pitch and horizontal drag changes yaw in the opposite sign, both
        // scaled by the UI root's pixel size adjustment.
        CurCamRotation += new Vector3(Delta.y / SelfUIRoot.pixelSizeAdjustment, -Delta.x / SelfUIRoot.pixelSizeAdjustment, 0);
        // Pitch is held between -80 and 35 degrees; yaw is not limited.
        CurCamRotation = new Vector3(Mathf.Clamp(CurCamRotation.x, -80, 35), CurCamRotation.y, CurCamRotation.z);
        MainCamera.MoveRotation(Quaternion.Euler(CurCamRotation));
    }
}
