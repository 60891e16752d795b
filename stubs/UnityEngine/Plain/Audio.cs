// Stand-in for the Unity engine (not rebuilt): sound is plain here; sources keep their clip and settings, and
// "playing" lasts the clip's length in game time.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 44100;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		float m_StartedAt = -1f;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public bool isPlaying
		{
			get { return m_StartedAt >= 0f && (loop || (clip != null && Time.time - m_StartedAt < clip.length)); }
		}
		public void Play() { m_StartedAt = Time.time; }
		public void Play(ulong delay) { Play(); }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_StartedAt = -1f; }
		/// <summary>
		/// Pause is the same as Stop here and the play position is lost; Unity keeps it so the
		/// sound can go on.
		/// </summary>
		public void Pause() { m_StartedAt = -1f; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}
}
