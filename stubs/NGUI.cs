// Stand-in for the NGUI plug-in's widgets that the game uses: labels with text, widgets with an alpha
// and an anchor target, the UI root's pixel size adjustment and the draggable camera. Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public float alpha = 1f;
	/// <summary>The widget is anchored at this target's position plus the offset.</summary>
	public Transform AnchorTarget;
	public Vector3 AnchorOffset;

	public void ResetAndUpdateAnchors()
	{
		if (AnchorTarget != null)
			transform.position = AnchorTarget.position + AnchorOffset;
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UIRoot : MonoBehaviour
{
	public float pixelSizeAdjustment = 1f;
}

public class UIDraggableCamera : MonoBehaviour { }
