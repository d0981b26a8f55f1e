// Stand-in for the push plug-in's Java class com.alviria.push.GCMIntentService: registration answers a registration id.
using UnityEngine;
using com.unity3d.player;

namespace com.alviria.push
{
	[JavaClass("com.alviria.push.GCMIntentService")]
	public class GCMIntentService
	{
		public static string getDeviceUniqueId(UnityPlayerActivity activity)
		{
			return SystemInfo.deviceUniqueIdentifier;
		}

		public static void startGCM(UnityPlayerActivity activity, string senderId, string objectName)
		{
			// The id is made here from the device id and answered at once, where real GCM
			// registration gets it from Google's service.
			com.google.android.gcm.GCMRegistrar.registrationId = "gcm:" + SystemInfo.deviceUniqueIdentifier;
			EngineHost.UnitySendMessage(objectName, "onGCMRegistered", com.google.android.gcm.GCMRegistrar.registrationId);
		}
	}
}
