using System.Collections;
using UnityEngine;

/// <summary>
/// Downloads a text file into mText and then calls callWhenFinished on its receiver (this object
/// when none is set), e.g. Root.InitializeFilter.
/// </summary>
public class DownloadTextFile : MonoBehaviour
{
	public string url;
	public string mText = string.Empty;
	public GameObject eventReceiver;
	public string callWhenFinished;

	public void OnRefresh()
	{
		StartCoroutine(Download());
	}

	IEnumerator Download()
	{
		WWW www = new WWW(url);
		yield return www;

		if (www.error != null)
		{
			Debug.LogError("DownloadTextFile " + url + " : " + www.error);
			yield break;
		}

		mText = www.text;
		if (!string.IsNullOrEmpty(callWhenFinished))
		{
			GameObject receiver = (eventReceiver != null) ? eventReceiver : gameObject;
			receiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
		}
	}
}
