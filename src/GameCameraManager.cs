using UnityEngine;

public class GameCameraManager : MonoBehaviour
{
	public static GameCameraManager Instance;
	
	public Camera MainCamera;
	public float NormalFieldOfView = 60f;
	public float AimFieldOfView = 15f;
	
	public bool AimMode { get; private set; }
	
	void Awake()
	{
		Instance = this;
	}
	
	/// <summary>
	/// Aim mode is the scope's zoom of the main camera.
	/// </summary>
	public void SetAimMode(bool Aim)
	{
		AimMode = Aim;
		MainCamera.fieldOfView = Aim ? AimFieldOfView : NormalFieldOfView;
	}
	
	public void ResetCamera()
	{
		SetAimMode(false);
		MainCamera.transform.localPosition = Vector3.zero;
		MainCamera.transform.localRotation = Quaternion.identity;
	}
}
