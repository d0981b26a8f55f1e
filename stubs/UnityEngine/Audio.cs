// Stand-in for Unity's AudioSource and AudioClip: play state only, no sound.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public bool isReadyToPlay { get { return true; } }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float panLevel = 1f;
		public bool loop;
		public bool playOnAwake = true;
		/// <summary>
		/// Stays true until Stop or Pause, while Unity clears it when a non-looping clip ends.
		/// </summary>
		public bool isPlaying { get; private set; }
		public float time { get; set; }

		public void Play()
		{
			isPlaying = clip != null;
			time = 0f;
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
}
