using UnityEngine;

[System.Serializable]
public class CoverData
{
	public Transform CoverTransform;
	public bool CoverInUse;
}
