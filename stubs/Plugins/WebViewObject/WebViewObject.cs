// Stand-in for the web view plug-in: keeps the page, margins and visibility it is given; nothing is drawn.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string url;
	public bool visibility;
	public int left, top, right, bottom;
	public string userAgent;

	public void Init(Action<string> cb, bool transparent, string ua, Action<string> err, Action<string> ld, bool enableWKWebView)
	{
		userAgent = ua;
	}

	public void LoadURL(string url)
	{
		this.url = url;
		Debug.Log("[webview] " + name + " loads " + url);
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
	}

	public void SetVisibility(bool v)
	{
		visibility = v;
	}
}
