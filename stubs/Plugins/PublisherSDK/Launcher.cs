// Stand-in for the publisher SDK's Java class com.jaldarex.gfexos2.Launcher: guest sign-in, a Facebook link with a small fixed friend list, MyCard billing that stays unpaid, analytics printed.
using UnityEngine;
using com.unity3d.player;

namespace com.jaldarex.gfexos2
{
	[JavaClass("com.jaldarex.gfexos2.Launcher")]
	public class Launcher
	{
		// The object GFSDKManager sits on; the game hands the same name to the push service.
		const string Receiver = "MyCardBilling";
		public const string AppID = "1";
		const string FacebookID = "100000000000001";

		// Set by Binding: the guest account is linked to Facebook until logout.
		static bool bound;

		public static void Login(UnityPlayerActivity activity)
		{
			EngineHost.UnitySendMessage(Receiver, "LoginCallback", "guest:" + SystemInfo.deviceUniqueIdentifier);
		}

		public static void LogoutAccount(UnityPlayerActivity activity)
		{
			bound = false;
			Debug.Log("[sdk] logged out");
		}

		public static void Binding(UnityPlayerActivity activity)
		{
			bound = true;
			Login(activity);
		}

		public static bool getAccountGuestOrNot(UnityPlayerActivity activity)
		{
			return !bound;
		}

		public static void OnlineServices(UnityPlayerActivity activity)
		{
			Debug.Log("[sdk] customer service page");
		}

		public static void InviteFBFriend(UnityPlayerActivity activity, string appLinkUrl, string imageUrl)
		{
			if (bound)
				EngineHost.UnitySendMessage(Receiver, "CallbackInviteFBFriend", appLinkUrl);
			else
				EngineHost.UnitySendMessage(Receiver, "CallbackInviteFBFriendFail", "not linked to Facebook");
		}

		public static void ShareLinkToFb(UnityPlayerActivity activity, string appLinkUrl, string url, string title, string desc)
		{
			if (bound)
				EngineHost.UnitySendMessage(Receiver, "CallbackShareLink", url);
			else
				EngineHost.UnitySendMessage(Receiver, "CallbackShareLinkFail", "not linked to Facebook");
		}

		public static AppFriendList FB_getAppFriendlist(UnityPlayerActivity activity)
		{
			AppFriendList list = new AppFriendList();
			if (bound)
			{
				list.add(new AppFriend("100000000000002", "Alice", true));
				list.add(new AppFriend("100000000000003", "Bob", true));
				list.add(new AppFriend("100000000000004", "Carol", false));
			}
			return list;
		}

		public static string FB_getFBUID(UnityPlayerActivity activity)
		{
			return bound ? FacebookID : string.Empty;
		}

		public static void Billing(string item, string amount, UnityPlayerActivity activity)
		{
			if (UnityPlayerActivity.paid)
				EngineHost.UnitySendMessage(Receiver, "BillingResultCallback", amount);
			else
				Debug.Log("[billing] MyCard " + amount + " not paid");
		}

		public static void recordEvent(UnityPlayerActivity activity, string eventName, string[] values, string[] keys)
		{
			Record(eventName + " " + string.Join(",", keys) + "=" + string.Join(",", values));
		}

		public static void recordCharge(UnityPlayerActivity activity, string eventName, string itemId, string itemName, string vendor, int quantity, float cost)
		{
			Record(eventName + " " + itemId + " " + itemName + " " + quantity + " " + vendor + " " + cost);
		}

		static void Record(string entry)
		{
			Debug.Log("[sdk] event " + entry);
		}
	}
}
