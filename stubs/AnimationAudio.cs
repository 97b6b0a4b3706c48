// Stand-in for Unity's legacy Animation and its audio (UnityEngine): clips have a length and play in
// game time at their speed; a sound plays for its clip's length over its pitch. Nothing is heard or seen.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public string name;
		public float length;
		public float speed = 1f;
		public float time;
	}

	public class Animation : Behaviour
	{
		public WrapMode wrapMode;
		List<AnimationState> States = new List<AnimationState>();
		List<string> Queued = new List<string>();
		AnimationState Current;

		/// <summary>The scene's part: adds a clip under a name.</summary>
		public void AddClip(AnimationClip clip, string newName)
		{
			States.Add(new AnimationState { name = newName, length = clip.length });
		}

		public AnimationState this[string name] { get { return States.Find(s => s.name == name); } }

		public bool isPlaying { get { return Current != null; } }

		public bool IsPlaying(string name) { return Current != null && Current.name == name; }

		/// <summary>Starts the clip from its beginning; false when there is no clip of that name.</summary>
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
				return false;
			Queued.Clear();
			Current = state;
			state.time = 0;
			return true;
		}

		/// <summary>Plays the clip once the current one has ended, or now when none plays.</summary>
		public void PlayQueued(string animation)
		{
			if (Current == null)
				Play(animation);
			else
				Queued.Add(animation);
		}

		public void Stop()
		{
			Current = null;
			Queued.Clear();
		}

		internal override void Tick()
		{
			if (Current == null)
				return;
			Current.time += Time.deltaTime * Current.speed;
			if (Current.time < Current.length)
				return;
			if (wrapMode == WrapMode.Loop)
			{
				Current.time %= Current.length;
				return;
			}
			Current = null;
			if (Queued.Count > 0)
			{
				string next = Queued[0];
				Queued.RemoveAt(0);
				List<string> rest = new List<string>(Queued);
				Play(next);
				Queued.AddRange(rest);
			}
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		float StartTime = float.NegativeInfinity;

		public void Play() { StartTime = Time.time; }

		public bool isPlaying { get { return clip != null && (Time.time - StartTime) * Mathf.Abs(pitch) < clip.length; } }
	}
}
