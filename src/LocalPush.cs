/*
 * Schedules and cancels the game's local notifications through ELANNotification components held by
 * one persistent LocalPush object. Each timer method works out its remaining seconds from
 * Root.Instance.UserInfo, server properties and TimeHelper, then either has SetPush fill in the
 * component and send it, or leaves it unsent or cancelled. PushOn refreshes the stamina and rebuy
 * timers, and PushCheckStart handles the daily login case only when the player's setting allows
 * it. PushOff cancels everything. The per-component ID setup, sends and cancels happen only on
 * Android; elsewhere the timer methods only compute and log their delay.
 */
using UnityEngine;
using System;

///<summary>
///로컬푸쉬를 관리한다. 게임내에서 사용하는 로컬푸쉬(충전완료. 무료골드 재사용. 장비/소환스톤 재소환등) 관리.
///</summary>
public class LocalPush : MonoBehaviour
{
	/// <summary>
	/// Notification components assigned in the Inspector, one per timer; OnEnable and PushOff skip
	/// any that are null.
	/// </summary>
	public ELANNotification RechargedStaminaPush;
	public ELANNotification RechargedPStaminaPush;
	
	public ELANNotification CharGachaNormalPush;
	public ELANNotification CharGachaAdvancedPush;
	public ELANNotification ItemGachaNormalPush;
	public ELANNotification ItemGachaAdvancedPush;
	public ELANNotification FreeGoldPush;

	public ELANNotification DailyLoginPush;
	
	/// <summary>
	/// Cached singleton, set by GetInstance or by Awake; the most recent Awake replaces whatever
	/// was cached.
	/// </summary>
	private static LocalPush instance;
	
	/// <summary>
	/// Fixed notification IDs written to each component in OnEnable and again by SetPush, so a
	/// component carries the same ID every time it is sent.
	/// </summary>
	private enum ePUSHID
	{
		RECHARGED_STAMINA = 1,
		RECHARGED_PSTAMINA = 2,
		
		CHAR_GACHA_NORMAL = 3,
		CHAR_GACHA_ADVANCED = 4,
		ITEM_GACHA_NORMAL = 5,
		
		ITEM_GACHA_ADVANCED = 6,
		FREE_GOLD = 7,
		
		DAILY_LOGIN 	= 8,
		LUNCH_TIME 		= 9,
		DINNER_TIME 	= 10,
		NIGHT_TIME 		= 11,
	}

	/// <summary>
	/// Returns the cached instance, otherwise an existing LocalPush found in the scene, otherwise a
	/// new one on a fresh GameObject that survives scene loads.
	/// </summary>
	public static LocalPush GetInstance()
	{
		if (instance == null)
		{
			instance = (LocalPush)FindObjectOfType(typeof(LocalPush));
			if (instance == null)
			{
				GameObject obj = new GameObject("LocalPush");		// 이름 변경하면 안됨!!
				instance = obj.AddComponent<LocalPush>();
				DontDestroyOnLoad(obj);
			}
		}
		return instance;
	}
	
	/// <summary>
	/// Registers itself and survives scene changes, so a LocalPush placed in a scene is what
	/// GetInstance hands out rather than a newly created one.
	/// </summary>
	void Awake ()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// On Android, stamps each assigned component with its ePUSHID value before any send or cancel.
	/// </summary>
	void OnEnable()
	{
		if( UnityEngine.Application.platform == RuntimePlatform.Android )
		{
			if( RechargedStaminaPush != null )
				RechargedStaminaPush.ID = (int)ePUSHID.RECHARGED_STAMINA;

			if( RechargedPStaminaPush != null )
				RechargedPStaminaPush.ID = (int)ePUSHID.RECHARGED_PSTAMINA;

			if( CharGachaNormalPush != null )
				CharGachaNormalPush.ID = (int)ePUSHID.CHAR_GACHA_NORMAL;

			if( CharGachaAdvancedPush != null )
				CharGachaAdvancedPush.ID = (int)ePUSHID.CHAR_GACHA_ADVANCED;

			if( ItemGachaNormalPush != null )
				ItemGachaNormalPush.ID = (int)ePUSHID.ITEM_GACHA_NORMAL;

			if( ItemGachaAdvancedPush != null )
				ItemGachaAdvancedPush.ID = (int)ePUSHID.ITEM_GACHA_ADVANCED;

			if( FreeGoldPush != null )
				FreeGoldPush.ID = (int)ePUSHID.FREE_GOLD;

			if( DailyLoginPush != null )
				DailyLoginPush.ID = (int)ePUSHID.DAILY_LOGIN;
		}
	}

	/// <summary>
	/// Only the daily login case is handled here, and only when the player's LocalPushAlarm setting
	/// is on.
	/// </summary>
	public void PushCheckStart()
	{
		if( SettingPrefs.Instance.LocalPushAlarm )
		{
			DailyLoginPushOn();
		}
	}

	/// <summary>
	/// Runs on Android or iPhone, but each called method sends or cancels only on Android. Order
	/// does not matter because the timers share no state.
	/// </summary>
	public void PushOn()
	{
		if( UnityEngine.Application.platform == RuntimePlatform.Android  || UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer )
		{
			RechargedStaminaPushOn();
		
			RechargedPStaminaPushOn();
		
			CharGachaNormalPushOn();
		
			CharGachaAdvancedPushOn();
		
			ItemGachaNormalPushOn();
		
			ItemGachaAdvancedPushOn();
		
			FreeGoldPushOn();
		}
	}

	/// <summary>
	/// Clears every notification through ELANManager first, then cancels each assigned component in
	/// turn; the log line runs on every platform.
	/// </summary>
	public void PushOff()
	{
		if( UnityEngine.Application.platform == RuntimePlatform.Android )
		{
			ELANManager.CancelAllNotifications();
			
			if( RechargedStaminaPush != null )
				RechargedStaminaPush.cancel();

			if( RechargedPStaminaPush != null )
				RechargedPStaminaPush.cancel();

			if( CharGachaNormalPush != null )
				CharGachaNormalPush.cancel();

			if( CharGachaAdvancedPush != null )
				CharGachaAdvancedPush.cancel();

			if( ItemGachaNormalPush != null )
				ItemGachaNormalPush.cancel();

			if( ItemGachaAdvancedPush != null )
				ItemGachaAdvancedPush.cancel();

			if( FreeGoldPush != null )
				FreeGoldPush.cancel();

			if( DailyLoginPush != null )
				DailyLoginPush.cancel();
		}

		Debug.Log("PushOff");
	}
	
	/// <summary>
	/// The first point needs whatever is left of the current cycle, then every missing point after
	/// it needs a full cycle. Example: recharge 300 s, 120 s since the last update gives 180; max
	/// 50 and stamina 47 add 2*300 for the two points after the first, for 780 s in total.
	/// </summary>
	public void RechargedStaminaPushOn()	//스테미너
	{
		int RechargeTime = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("times", "staminaRecharge");
		
		TimeSpan CurTime = TimeHelper.GetDiffTimeFromCurrentTime( Root.Instance.UserInfo.StaminaUpdatedTime );
		
		int NowSec = RechargeTime - (int)CurTime.TotalSeconds;
		int TotalSec = NowSec;
		TotalSec += (Root.Instance.UserInfo.MaxStamina - Root.Instance.UserInfo.Stamina - 1) * RechargeTime;

		string title = Localization.Localize("UI_LABEL_LOCALPUSH_TITLE09");
		string message = Localization.Localize("UI_LABEL_LOCALPUSH_MSG09");
		if( UnityEngine.Application.platform == RuntimePlatform.Android )
		{
			// A full bar or a delay that has already run out cancels the pending push instead of
			// sending one, so a stale reminder is dropped.
			if( Root.Instance.UserInfo.Stamina < Root.Instance.UserInfo.MaxStamina && TotalSec > 0 )
				SetPush(RechargedStaminaPush, (int)ePUSHID.RECHARGED_STAMINA, title, message, TotalSec);
			else
				RechargedStaminaPush.cancel();
		}
		
		Debug.Log("RechargedStaminaPushOn " + TotalSec);
	}
	
	/// <summary>
	/// Same calculation as RechargedStaminaPushOn, using the pstaminaRecharge cycle and the
	/// PStamina fields. Example: cycle 600 s, 100 s elapsed, PStamina 3 of 5 gives 500 +
	/// (5-3-1)*600 = 1100 s.
	/// </summary>
	public void RechargedPStaminaPushOn()	//프리모
	{
		int RechargeTime = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("times", "pstaminaRecharge");
		
		TimeSpan CurTime = TimeHelper.GetDiffTimeFromCurrentTime( Root.Instance.UserInfo.PStaminaUpdatedTime );

		int NowSec = RechargeTime - (int)CurTime.TotalSeconds;
		int TotalSec = NowSec;
		TotalSec += (Root.Instance.UserInfo.MaxPStamina - Root.Instance.UserInfo.PStamina - 1) * RechargeTime;

		string title = Localization.Localize("UI_LABEL_LOCALPUSH_TITLE10");
		string message = Localization.Localize("UI_LABEL_LOCALPUSH_MSG010");
		if( UnityEngine.Application.platform == RuntimePlatform.Android )
		{
			if( Root.Instance.UserInfo.PStamina < Root.Instance.UserInfo.MaxPStamina && TotalSec > 0 )
				SetPush(RechargedPStaminaPush, (int)ePUSHID.RECHARGED_PSTAMINA, title, message, TotalSec);
			else
				RechargedPStaminaPush.cancel();
		}
		
		Debug.Log("RechargedPStaminaPushOn " + TotalSec);
	}
	
	public void CharGachaNormalPushOn()		//캐릭터 소환
	{
		// The id picks this gacha's rebuy record; the remaining time stays 0 when the record has
		// no expiry.
		RebuyInfo Rebuy = Root.Instance.UserInfo.GetRebuyLocalInfo(1410009u);

		int RemainSecond = 0;
		
		// Example: an expiry 90 s after the server's current time gives 90, so the push fires in
		// 90 s; a past expiry gives a negative value and nothing is sent, and unlike the stamina
		// methods no cancel is issued.
		if( Rebuy.expiredTime != null )
			RemainSecond = (int)( Rebuy._expiredTime - TimeHelper.GetServerCurrentTime() ).TotalSeconds;

		string title = Localization.Localize("UI_LABEL_LOCALPUSH_TITLE05");
		string message = Localization.Localize("UI_LABEL_LOCALPUSH_MSG05");
		if( UnityEngine.Application.platform == RuntimePlatform.Android )
		{
			if( RemainSecond > 0 )
				SetPush(CharGachaNormalPush, (int)ePUSHID.CHAR_GACHA_NORMAL, title, message, RemainSecond);
		}
		
		Debug.Log("CharGachaNormalPushOn " + RemainSecond);
	}
	
	public void CharGachaAdvancedPushOn()	//캐릭터 백팩 소환
	{
		// Same pattern as CharGachaNormalPushOn, with its own rebuy record, text keys and ID.
		RebuyInfo Rebuy = Root.Instance.UserInfo.GetRebuyLocalInfo(1410007u);

		int RemainSecond = 0;

		if( Rebuy.expiredTime != null )
			RemainSecond = (int)( Rebuy._expiredTime - TimeHelper.GetServerCurrentTime() ).TotalSeconds;

		string title = Localization.Localize("UI_LABEL_LOCALPUSH_TITLE04");
		string message = Localization.Localize("UI_LABEL_LOCALPUSH_MSG04");
		if( UnityEngine.Application.platform == RuntimePlatform.Android )
		{
			if( RemainSecond > 0 )
				SetPush(CharGachaAdvancedPush, (int)ePUSHID.CHAR_GACHA_ADVANCED, title, message, RemainSecond);
		}

		Debug.Log("CharGachaAdvancedPushOn " + RemainSecond);
	}

	public void ItemGachaNormalPushOn()		//아이템 소환
	{
		// Same pattern as CharGachaNormalPushOn, with its own rebuy record, text keys and ID.
		RebuyInfo Rebuy = Root.Instance.UserInfo.GetRebuyLocalInfo(1410014u);

		int RemainSecond = 0;
		
		if( Rebuy.expiredTime != null )
			RemainSecond = (int)( Rebuy._expiredTime - TimeHelper.GetServerCurrentTime() ).TotalSeconds;

		string title = Localization.Localize("UI_LABEL_LOCALPUSH_TITLE07");
		string message = Localization.Localize("UI_LABEL_LOCALPUSH_MSG07");
		if( UnityEngine.Application.platform == RuntimePlatform.Android )
		{
			if( RemainSecond > 0 )
				SetPush(ItemGachaNormalPush, (int)ePUSHID.ITEM_GACHA_NORMAL, title, message, RemainSecond);
		}
		
		Debug.Log("ItemGachaNormalPushOn " + RemainSecond);
	}
	
	public void ItemGachaAdvancedPushOn()	//아이템 백팩 소환
	{
		// Same pattern as CharGachaNormalPushOn, with its own rebuy record, text keys and ID.
		RebuyInfo Rebuy = Root.Instance.UserInfo.GetRebuyLocalInfo(1410012u);

		int RemainSecond = 0;

		if( Rebuy.expiredTime != null )
			RemainSecond = (int)( Rebuy._expiredTime - TimeHelper.GetServerCurrentTime() ).TotalSeconds;

		string title = Localization.Localize("UI_LABEL_LOCALPUSH_TITLE06");
		string message = Localization.Localize("UI_LABEL_LOCALPUSH_MSG06");
		if( UnityEngine.Application.platform == RuntimePlatform.Android )
		{
			if( RemainSecond > 0 )
				SetPush(ItemGachaAdvancedPush, (int)ePUSHID.ITEM_GACHA_ADVANCED, title, message, RemainSecond);
		}
		
		Debug.Log("ItemGachaAdvancedPushOn " + RemainSecond);
	}

	public void FreeGoldPushOn()	//무료골드
	{
		// Same pattern as CharGachaNormalPushOn, with its own rebuy record, text keys and ID.
		RebuyInfo Rebuy = Root.Instance.UserInfo.GetRebuyLocalInfo(1410020u);

		int RemainSecond = 0;
		
		if( Rebuy.expiredTime != null )
			RemainSecond = (int)( Rebuy._expiredTime - TimeHelper.GetServerCurrentTime() ).TotalSeconds;

		string title = Localization.Localize("UI_LABEL_LOCALPUSH_TITLE08");
		string message = Localization.Localize("UI_LABEL_LOCALPUSH_MSG08");
		if( UnityEngine.Application.platform == RuntimePlatform.Android )
		{
			if( RemainSecond > 0 )
				SetPush(FreeGoldPush, (int)ePUSHID.FREE_GOLD, title, message, RemainSecond);
		}

		Debug.Log("FreeGoldPushOn " + RemainSecond);
	}

	public void DailyLoginPushOn()
	{
		int PushTime = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("times", "completionDailyResetHour");

		// Seconds until the next occurrence of the server's completionDailyResetHour, taken from
		// GetDelaySecond.
		int RemainSeconds = GetDelaySecond(PushTime); // 초 계산
		int PushPeriod = 24 * 3600;
		string title = Localization.Localize("UI_LABEL_LOCALPUSH_TITLE11");
		string message = Localization.Localize("UI_LABEL_LOCALPUSH_MSG011");

		// Only cancels the repeating notification through ELANManager; the computed delay is
		// logged below.
		ELANManager.CancelRepeatingNotification();

		Debug.Log("DailyLoginPushOn " + RemainSeconds);
	}

	/// <summary>
	/// Copies every field onto the component before send; repetition defaults to 0, and every
	/// caller here uses that default.
	/// </summary>
	void SetPush(ELANNotification push, int id, string title, string message, int delay, int repetition = 0)
	{
		push.ID = id;
		push.title = title;
		push.message = message;
		push.delay = delay;
		push.repetition = repetition;
		push.send();
	}

	int GetDelaySecond(int pushTime)
	{
		// 해당 시간 timespan 구하기
		DateTime nextDateTime = DateTime.Today;
		// Example: pushTime 5 and server time 07:00 gives today's 05:00, 2 hours in the past, so
		// it moves to tomorrow's 05:00 and returns 79200.
		nextDateTime = nextDateTime.AddHours((double)pushTime);
		TimeSpan ts = nextDateTime - TimeHelper.GetServerCurrentTime();		
		// A target exactly equal to now is not treated as past, so it returns 0 rather than a full
		// day.
		if( ts < TimeSpan.Zero ) // 지났다면 익일로 설정
		{
			nextDateTime = nextDateTime.AddHours(24);		
			ts = nextDateTime - TimeHelper.GetServerCurrentTime();
		}
		return (int)ts.TotalSeconds;
	}
}
