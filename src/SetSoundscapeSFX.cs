/*
 * Crossfades the ambient track to match the current game mode. Callers reach the instance through
 * Instance and call UpdateSFXSoundscape, which runs a coroutine that lowers the volume to silence,
 * calls SwitchAudio to pick the clip (and position) for GamemodeManager's current mode, then
 * raises the volume to full.
 */
using UnityEngine;
using System.Collections;

public class SetSoundscapeSFX : MonoBehaviour
{
	public static SetSoundscapeSFX Instance;
	
	public AudioSource SelfSource;
	
	public AudioClip MenuSFX;
	
	public AudioClip SoldierModeSFX;
	public AudioClip ZombieModeSFX;
	public AudioClip BeachModeSFX;

	public Transform SoliderModeTransform;
	public Transform ZombieModeTransform;
	public Transform BeachModeTransform;

	void Awake()
	{
		Instance = this;
	}
	
	public void UpdateSFXSoundscape()
	{
		// A fade still running is stopped, and the new one goes on from its volume.
		StopAllCoroutines();
		StartCoroutine(FadeSwitchAudio());
	}
	
	/// <summary>
	/// Fades out within about one second, swaps the clip at silence, then fades back in over about
	/// another second.
	/// </summary>
	IEnumerator FadeSwitchAudio()
	{
		float VolumeSet = SelfSource.volume;
		// Volume falls by one per second of frame time, so from full volume the fade takes about
		// one second, and from 0.4 about 0.4 s.
		while (VolumeSet > 0f)
		{
			VolumeSet = Mathf.Clamp(VolumeSet - Time.deltaTime, 0f, 1f);
			SelfSource.volume = VolumeSet;
			yield return null;
		}
		
		SwitchAudio();
		
		// The fade-in always ends at volume 1, whatever the volume was before the fade began.
		while (VolumeSet < 1f)
		{
			VolumeSet = Mathf.Clamp(VolumeSet + Time.deltaTime, 0f, 1f);
			SelfSource.volume = VolumeSet;
			yield return null;
		}
	}
	
	void SwitchAudio()
	{
		// A mode without a case leaves clip and position unchanged. Play restarts only when the
		// clip changes, so switching to the same mode keeps the track running where it was.
		switch (GamemodeManager.Instance.CurrentMode)
		{
			case GamemodeManager.Modes.None:
				if (SelfSource.clip != MenuSFX)
				{
					SelfSource.clip = MenuSFX;
					SelfSource.Play();
				}
				break;
			case GamemodeManager.Modes.Soldier:
				transform.position = SoliderModeTransform.position;
				if (SelfSource.clip != SoldierModeSFX)
				{
					SelfSource.clip = SoldierModeSFX;
					SelfSource.Play();
				}
				break;
			case GamemodeManager.Modes.Zombie:
				transform.position = ZombieModeTransform.position;
				if (SelfSource.clip != ZombieModeSFX)
				{
					SelfSource.clip = ZombieModeSFX;
					SelfSource.Play();
				}
				break;
			case GamemodeManager.Modes.Beach:
				transform.position = BeachModeTransform.position;
				if (SelfSource.clip != BeachModeSFX)
				{
					SelfSource.clip = BeachModeSFX;
					SelfSource.Play();
				}
				break;
		}
	}
}
