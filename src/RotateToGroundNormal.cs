using UnityEngine;

/// <summary>
/// Casts down each frame, turns the object to the ground's normal and records what the ground is.
/// </summary>
public class RotateToGroundNormal : MonoBehaviour
{
	public enum TagsUnderAI { None, Ground, Building }
	
	public TagsUnderAI CurTagUnderAI { get; private set; }
	
	public LayerMask GroundLayerMask;
	// The ray starts this far above the object, so ground at its feet is found.
	public float RayStartHeight = 1f;
	public float RayDistance = 5f;
	
	void Update()
	{
		RaycastHit Hit;
		
		if (Physics.Raycast(transform.position + Vector3.up * RayStartHeight, -Vector3.up, out Hit, RayDistance, GroundLayerMask))
		{
			transform.rotation = Quaternion.FromToRotation(transform.up, Hit.normal) * transform.rotation;
			CurTagUnderAI = Hit.collider.gameObject.CompareTag("Building") ? TagsUnderAI.Building : TagsUnderAI.Ground;
		}
		else
			CurTagUnderAI = TagsUnderAI.None;
	}
}
