using UnityEngine;

public class BloodScreenManager : MonoBehaviour
{
	public static BloodScreenManager Instance;
	
	public UIWidget BloodOverlay;
	// Alpha lost per second, so at 1 a hit fades out in one second.
	public float FadeSpeed = 1f;
	
	void Awake()
	{
		Instance = this;
	}
	
	public void BloodScreenHit()
	{
		BloodOverlay.alpha = 1f;
	}
	
	public void ClearScreen()
	{
		BloodOverlay.alpha = 0f;
	}
	
	void Update()
	{
		BloodOverlay.alpha = Mathf.Clamp01(BloodOverlay.alpha - Time.deltaTime * FadeSpeed);
	}
}
