// Stand-in for the muzzle-flash asset's vp_MuzzleFlash: Shoot shows the flash for a moment.
using UnityEngine;

public class vp_MuzzleFlash : MonoBehaviour
{
	public float FlashTime = 0.05f;
	float TimeLeft;

	public bool IsShowing { get { return TimeLeft > 0; } }

	public void Shoot()
	{
		TimeLeft = FlashTime;
	}

	void Update()
	{
		TimeLeft -= Time.deltaTime;
	}
}
