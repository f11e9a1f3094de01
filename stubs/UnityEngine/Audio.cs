// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener): nothing is played; a source counts as playing
// for its clip's length (game time, Time.time) after Play.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
	public enum AudioVelocityUpdateMode { Auto = 0, Fixed = 1, Dynamic = 2 }

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, float length) { return new AudioClip { name = name, length = length }; }
	}

	public class AudioSource : Behaviour
	{
		AudioClip playing;
		float startTime;
		bool started;

		AudioClip theClip;
		public AudioClip clip { get { return theClip; } set { if (value != theClip) started = false; theClip = value; } }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		public AudioVelocityUpdateMode velocityUpdateMode { get; set; }

		public void Play()
		{
			if (clip == null) { started = false; return; }
			playing = clip;
			startTime = Time.time;
			started = true;
		}

		public void Stop() { started = false; }
		/// <summary>
		/// Both PlayOneShot overloads do nothing here and leave isPlaying and time untouched,
		/// whereas Unity plays the clip once over whatever the source is playing.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		public bool isPlaying
		{
			get { return started && playing != null && (loop || Time.time - startTime < playing.length); }
		}

		// seconds into the playing clip
		public float time
		{
			get
			{
				if (!isPlaying) return 0f;
				float t = Time.time - startTime;
				return loop && playing.length > 0f ? t % playing.length : t;
			}
			set { if (started) startTime = Time.time - value; }
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}
}
