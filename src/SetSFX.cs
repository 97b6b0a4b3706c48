/*
 * Plays short sound effects through one AudioSource: callers reach it through Instance, pick a
 * clip by enum, and every call restarts the source at the given pitch.
 */
using UnityEngine;

public class SetSFX : MonoBehaviour
{
	public static SetSFX Instance;
	
	public AudioSource SelfSource;
	
	public AudioClip MissionStartDrum;
	public AudioClip Beep;
	
	public enum AudioClips {
		MissionStartDrum,
		Beep
	}
	
	void Awake()
	{
		Instance = this;
	}
	
	public void PlaySFX(AudioClips Clip, float Pitch = 1f)
	{
		// An enum value without a case keeps whatever clip is loaded and replays it.
		switch (Clip)
		{
			case AudioClips.MissionStartDrum:
				if (SelfSource.clip != MissionStartDrum)
					SelfSource.clip = MissionStartDrum;
				break;
 
			case AudioClips.Beep:
				if (SelfSource.clip != Beep)
					SelfSource.clip = Beep;
				break;
		}
		
		SelfSource.pitch = Pitch;
		SelfSource.Play();
	}
}
