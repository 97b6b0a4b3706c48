using UnityEngine;

public class PlayerMovementController : MonoBehaviour
{
	public static PlayerMovementController Instance;
	
	void Awake()
	{
		Instance = this;
	}
	
	public void SetSpawn(Vector3 Position, Quaternion Rotation)
	{
		transform.position = Position;
		transform.rotation = Rotation;
	}
}
