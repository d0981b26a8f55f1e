// Stand-in for the game's Android activity and its Google Play in-app billing: purchases stay unpaid unless a test sets paid.
using System;
using System.Collections;
using UnityEngine;

namespace com.unity3d.player
{
	public class UnityPlayerActivity
	{
		// Only a test sets this; every purchase is refused while it is false.
		public static bool paid;

		string receiver;
		int orders;

		public void IabSetup(string objectName, string publicKey, bool debug)
		{
			receiver = objectName;
			EngineHost.UnitySendMessage(receiver, "IabSetupFinished", "{\"Result\":\"0\"}");
			EngineHost.UnitySendMessage(receiver, "QueryInventoryFinished", "{\"Result\":\"0\"}");
		}

		public void BuyItem(string productId, string payload)
		{
			if (!paid)
			{
				Debug.Log("[billing] " + productId + " not paid");
				EngineHost.UnitySendMessage(receiver, "PurchaseFinished", "{\"Result\":\"1\"}");
				return;
			}
			Hashtable purchase = new Hashtable();
			purchase["orderId"] = "order." + ++orders;
			purchase["packageName"] = Application.bundleIdentifier;
			purchase["productId"] = productId;
			purchase["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			purchase["purchaseState"] = 0;
			purchase["developerPayload"] = payload;
			purchase["purchaseToken"] = "token." + orders;
			Hashtable result = new Hashtable();
			result["Result"] = "0";
			result["itemType"] = "inapp";
			result["purchaseInfo"] = purchase.toJson();
			result["signature"] = string.Empty;
			EngineHost.UnitySendMessage(receiver, "PurchaseFinished", result.toJson());
		}

		public void ConsumeItem(string itemType, string purchaseInfo, string signature)
		{
			Hashtable purchase = purchaseInfo.hashtableFromJson();
			Hashtable result = new Hashtable();
			result["Result"] = purchase != null ? "0" : "8";
			result["purchaseData"] = purchaseInfo;
			result["signature"] = signature;
			result["OrderId"] = purchase != null ? purchase["orderId"] : string.Empty;
			EngineHost.UnitySendMessage(receiver, "ConsumeFinished", result.toJson());
		}
	}
}
