// Stand-in for the Java class com.google.android.gcm.GCMRegistrar: the registration id of this device, empty until registered.
using com.unity3d.player;
using UnityEngine;

namespace com.google.android.gcm
{
	[JavaClass("com.google.android.gcm.GCMRegistrar")]
	public class GCMRegistrar
	{
		internal static string registrationId = string.Empty;

		public static string getRegistrationId(UnityPlayerActivity activity)
		{
			return registrationId;
		}
	}
}
