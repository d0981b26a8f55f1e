using System.Collections;
using UnityEngine;

/// <summary>
/// Shows the image at url on the UITexture of this object; the download starts when the object is
/// enabled and the texture is not loaded yet.
/// </summary>
public class DownloadTexture : MonoBehaviour
{
	public string url;

	/// <summary>
	/// Set once the download has ended, also when it failed, so nobody waits on it for ever.
	/// </summary>
	public bool isLoadedTexture { get; set; }

	void OnEnable()
	{
		if (!isLoadedTexture)
		{
			StartCoroutine(DownloadURLTexture());
		}
	}

	public IEnumerator DownloadURLTexture()
	{
		WWW www = new WWW(url);
		yield return www;

		if (www.error != null)
		{
			Debug.LogError("DownloadTexture " + url + " : " + www.error);
		}
		else
		{
			UITexture texture = GetComponent<UITexture>();
			if (texture != null)
			{
				texture.mainTexture = www.texture;
			}
		}
		isLoadedTexture = true;
	}
}
