using UnityEngine;

/// <summary>
/// Plays the screens' music by name when "PlaySound"/"StopSound" is broadcast: each name is the
/// clip "Sound/BGM/<name>" on a looping AudioSource of its own under this object.
/// "RefreshVolume" sets the music volume; effects take the FX volume where they play.
/// </summary>
public class SoundController : MonoBehaviour
{
	public enum SoundType
	{
		BGM,
		FX,
	}

	void OnEnable()
	{
		Messenger<string>.AddListener("PlaySound", PlaySound);
		Messenger<string>.AddListener("StopSound", StopSound);
		Messenger<SoundType, float>.AddListener("RefreshVolume", RefreshVolume);
	}

	void OnDisable()
	{
		Messenger<string>.RemoveListener("PlaySound", PlaySound);
		Messenger<string>.RemoveListener("StopSound", StopSound);
		Messenger<SoundType, float>.RemoveListener("RefreshVolume", RefreshVolume);
	}

	void PlaySound(string soundName)
	{
		Transform target = transform.Find(soundName);
		AudioSource source;
		if (target != null)
		{
			source = target.GetComponent<AudioSource>();
		}
		else
		{
			GameObject go = new GameObject(soundName);
			go.transform.parent = transform;
			source = go.AddComponent<AudioSource>();
			source.clip = Resources.Load("Sound/BGM/" + soundName, typeof(AudioClip)) as AudioClip;
			source.loop = true;
		}
		source.volume = SettingPrefs.Instance.BGMRatio;
		source.Play();
	}

	void StopSound(string soundName)
	{
		Transform target = transform.Find(soundName);
		if (target != null)
		{
			target.GetComponent<AudioSource>().Stop();
		}
	}

	void RefreshVolume(SoundType type, float ratio)
	{
		if (type != SoundType.BGM)
			return;

		foreach (AudioSource source in GetComponentsInChildren<AudioSource>(true))
		{
			source.volume = ratio;
		}
	}
}
