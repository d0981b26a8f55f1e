// Stand-in for the publisher SDK's Java class com.jaldarex.gfexos2.Launcher: guest sign-in, a Facebook link kept on the device with the device's own Facebook id, friends from the server stand-in's Facebook stand-in, MyCard billing that stays unpaid, analytics printed.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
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

		// Made by Binding: the device's guest account is linked to Facebook until logout.
		static string BoundFile
		{
			get { return Path.Combine(EngineHost.PersistentDataPath, "facebook"); }
		}

		static bool bound
		{
			get { return File.Exists(BoundFile); }
		}

		// The device's own Facebook id, made from its id.
		static string FacebookID
		{
			get { return "100000" + (Convert.ToUInt64(SystemInfo.deviceUniqueIdentifier.Substring(0, 10), 16) % 1000000000).ToString("D9"); }
		}

		// The server stand-in (the game's config address) also stands in for Facebook: /facebook/<id>/friends and /facebook/<id>/picture.
		internal static string Graph(string id, string what)
		{
			string configUrl = (Resources.Load("BuildSettings") as TextAsset).text.Split('\n').Select(l => l.Split('=')).Where(kv => kv.Length > 1 && kv[0].Trim() == "configUrl").Last()[1].Trim();
			return new Uri(new Uri(configUrl), "/facebook/" + id + "/" + what).ToString();
		}

		public static void Login(UnityPlayerActivity activity)
		{
			EngineHost.UnitySendMessage(Receiver, "LoginCallback", "guest:" + SystemInfo.deviceUniqueIdentifier);
		}

		public static void LogoutAccount(UnityPlayerActivity activity)
		{
			File.Delete(BoundFile);
			Debug.Log("[sdk] logged out");
		}

		public static void Binding(UnityPlayerActivity activity)
		{
			File.WriteAllText(BoundFile, FacebookID);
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
				// "id<TAB>name" a line: the players linked to Facebook on this server; one friend who does not play.
				using (HttpClient http = new HttpClient())
				{
					foreach (string line in http.GetStringAsync(Graph(FacebookID, "friends")).Result.Split('\n').Where(l => l.Length > 0))
					{
						string[] friend = line.Split('\t');
						list.add(new AppFriend(friend[0], friend[1], true));
					}
				}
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
