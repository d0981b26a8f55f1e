// Stand-in for Unity's AudioSource, AudioClip and AudioListener: play state only, no sound.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
		public bool isReadyToPlay { get { return true; } }
		public int channels { get { return 1; } }
		public int frequency { get { return 44100; } }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public float panLevel = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public bool ignoreListenerVolume;
		public int priority = 128;
		public bool isPlaying { get; private set; }
		public float time { get; set; }

		public void Play()
		{
			isPlaying = clip != null;
			time = 0f;
		}

		public void Play(ulong delay)
		{
			Play();
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			isPlaying |= clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		internal override void OnStateChanged(bool on)
		{
			if (on && playOnAwake)
				Play();
			else if (!on)
				Stop();
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
