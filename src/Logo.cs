/*
 * Logo splash screen run as a two-state FSM. CI waits until changeSceneTime real-time seconds pass
 * or a logo tap sets the skip flag, then LOAD_INTRO hides ob, loads the "02.Intro" scene and ends
 * the FSM.
 */
using UnityEngine;
using System.Collections;

public class Logo : FSM<Logo.State>
{
	public enum State
	{
		CI,	
		LOAD_INTRO
	}

	public GameObject ob;

	public float changeSceneTime ;
	
	// CI 화면에 표시될 오브젝트들
	public GameObject googleCI;
	public GameObject lorvatiaCI;

	bool bSkipBI = false;

	void Start()
	{
		Debug.Log("Logo::Start()");

		StartFSM();
	}

	IEnumerator OnState_CI ()
	{
		// Builds for other stores swap in the other logo and fix the wait at 6 seconds.
		if( Root.Instance.buildSettings.storeType != BuildSettings.StoreType.GooglePlay)
		{
			googleCI.SetActive(false);
			lorvatiaCI.SetActive(true);
			changeSceneTime = 6;
		}
		// CI 화면에서 로고를 누르거나 시간이 지나면 씬 전환
		float time = Time.realtimeSinceStartup;
		// Real time is used, so the wait ignores Time.timeScale.
		while(bSkipBI == false && Time.realtimeSinceStartup - time < changeSceneTime)
		{
			yield return null;
		}
		ChangeState(State.LOAD_INTRO);
	}

	IEnumerator OnState_LOAD_INTRO ()
	{
		ob.SetActive (false);
		SceneManager.Instance.ChangeScene("02.Intro", false);
		EndFSM ();
		yield return null;
	}

	// 로고 누르면 로고 비활성화
	void OnClickFenvirioCI (GameObject go)
	{
		go.SetActive(false);
		
	}
	// 로고 누르면 씬 전환
	void OnClickAlviriaCI (GameObject go)
	{
		bSkipBI = true;
	}
}
