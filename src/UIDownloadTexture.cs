/*
 * Loads an image from a URL into this object's UITexture and broadcasts the loaded texture; a
 * request made while the object is disabled waits until OnEnable.
 */
using UnityEngine;
using System.Collections;

public class UIDownloadTexture : MonoBehaviour 
{
	bool bEnable = false;
	bool bUse = false;
	string strUrl = string.Empty;

	public void OnEnable()
	{
		bEnable = true;

		if (bUse)
		{
			bUse = false;
			StartCoroutine(DownloadURLTexture());
		}
	}

	public void OnDisable()
	{
		bEnable = false;
		bUse = false;
		strUrl = string.Empty;
	}
	
	public void DownloadTexture(string url)
	{
		// A repeat of the current URL, or an empty one, is ignored.
		if(strUrl == url || url == string.Empty) return;
		
		strUrl = url;

		if(!bEnable)
		{
			// While the object is disabled, the request is only remembered; OnEnable starts it.
			bUse = true;
			return;
		}

		// An earlier download still under way is dropped, so it can't overwrite this one.
		StopAllCoroutines();
		StartCoroutine(DownloadURLTexture());
	}
	
	IEnumerator DownloadURLTexture()
	{
		WWW www = new WWW(strUrl);
		yield return www;
		
		Texture2D mTex = www.texture;
		
		if(mTex != null)
		{
			UITexture ut = GetComponent<UITexture>();
			if(ut != null)
			{
				if(ut.material == null)
				{
					ut.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				}
				
				// Hiding the object runs OnDisable, which clears strUrl, so the URL is saved here
				// and restored after the object is shown again.
				string loadedUrl = strUrl;
				ut.gameObject.SetActive(false);
				
				ut.material.mainTexture = mTex;
				
				ut.gameObject.SetActive(true);
				strUrl = loadedUrl;
			}

			// Sent with the request's URL whether or not a UITexture was found, and needs no
			// listener.
			Messenger<string, Texture2D>.Broadcast("CompleteDownloadTexture", www.url, mTex, MessengerMode.DONT_REQUIRE_LISTENER);
		}
		else
		{
			Debug.LogError("[DownloadTexture] error : mTex is null!");
		}
		
		www.Dispose();
		www = null;
	}

}
