using System;
using System.Collections;

using UnityEngine;

/// <summary>
/// The static web view is shared by every instance, and each Awake creates another one and replaces
/// the reference.
/// </summary>
public class UIFanSite : FSM<UIBootCamp.State>
{        
	static WebViewObject m_webViewObject;

	public enum State { Idle, }

	int top = 0;
	int buttom = 0;
	int right = 0;
	int left = 0;

	// 웹브라우저에서 스크립트로 보낸 메시지
	private static Action<string> ajb;

	IEnumerator OnState_Idle()
	{   
		while( IsNotChangedState )
		{ 
			yield return null;
		}
	}
	void Awake()
	{		
		base.Awake();		

		// Height/width ratio, which grows with taller screens; the top and bottom margins scale
		// with it, so they grow faster than screen height.
		float deviceHeightBasedD16w9 = 0;
		deviceHeightBasedD16w9 = (float)Screen.height / (float)Screen.width;

		right = left = (int)(Screen.width * 0.1171f);
		// Example: on 1080x1920 the ratio is 0.5625, so top is (int)(1080 * 0.5625 * 0.4938),
		// which is 299.
		top = (int)(Screen.height * deviceHeightBasedD16w9 * 0.4938f);  
		buttom = (int)(Screen.height * deviceHeightBasedD16w9 * 0.1975);

		// WebView 생성
		m_webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
		// Unity Scene 좌표체계튼 WebView영역은 위치 변경 하지 마세요. 
		// WebView 영역을 반드시 변경할 경우 Init 시 청크사이즈를 지정하고 EvaluateJS(string js) 함수를 사용하여 WebView 내부의 글씨와 HTML Element의 좌표를 JS로 변경해야 합니다. 
		m_webViewObject.transform.localPosition = Vector3.zero;
		m_webViewObject.transform.localScale = Vector3.one;
		// GameObject 이름
		m_webViewObject.name = "WebView";
		// WebView 초기화 및 웹브라우저로 받을 메시지 정의
		m_webViewObject.Init(
				(msg) =>
				{
					Debug.Log(string.Format("callfromjs [{0}]", msg));
				},
				false,
				"Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53",
				null,
				null,
				false);		
		// WebView 여백(좌,우,위,아래) GameObject의 크기 조절
		m_webViewObject.SetMargins(left, top, right, buttom);
	}

	void OnEnable()
	{
		StartFSM();
		
		if(m_webViewObject != null)
		{
			// Reloads the URL on every enable, so the page resets each time the screen opens.
			m_webViewObject.LoadURL(NetworkManager.Instance.ServerProperty.FanSiteUrl);
			m_webViewObject.SetVisibility(true);
		}		
	}

	void OnDisable()
	{
		if(m_webViewObject != null)
		{
			m_webViewObject.SetVisibility(false);
		}
		EndFSM();
	}
}
