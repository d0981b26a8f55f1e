/*
 * Fills an AudioSource's clip from an asset bundle whenever the object is enabled, but only when
 * Root reports asset bundles in use and both names and the source are set.
 */
using UnityEngine;

public class XSAudioBundleData : MonoBehaviour {
	/// <summary>
	/// Asset name looked up inside bundleName; it hides the inherited Object.name.
	/// </summary>
	public string name;
	public string bundleName;
	public AudioSource audioSource;
	
	//====================================================================================
	// Initialize
	//====================================================================================
	protected virtual void InitializeAtLoad()
	{
		if( Root.Instance != null && Root.Instance.buildSettings.useAssetBundle && !string.IsNullOrEmpty(bundleName) && !string.IsNullOrEmpty(name) && audioSource != null)
		{
			if(audioSource.clip == null)
			{
				audioSource.clip = XSAssetBundleManager.Instance.GetAsset(bundleName, name, typeof(AudioClip), XSAssetBundle.Type.Audio) as AudioClip;
				// Only the XSAudio_BGM bundle uses the BGM volume ratio; every other bundle uses
				// the FX ratio.
				audioSource.volume = (bundleName == "XSAudio_BGM")? SettingPrefs.Instance.BGMRatio : SettingPrefs.Instance.FXRatio;
			}
			else	//리로드가 필요할경우?
			{
				// If a clip is already set, only a bundle reference is requested and the volume is
				// left as it was.
				XSAssetBundleManager.Instance.GetAssetBundleRef(bundleName, XSAssetBundle.Type.Audio);
			}
			// Playback is started here for playOnAwake sources, so a clip assigned above still
			// plays.
			if(audioSource.playOnAwake && audioSource.isPlaying == false)
				audioSource.Play();
		}
	}
	
	//====================================================================================
	// MonoBehaviour Functions
	//====================================================================================
	void OnEnable()
	{
		InitializeAtLoad();
	}
}
