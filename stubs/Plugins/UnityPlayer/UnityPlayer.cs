// Stand-in for the Java class com.unity3d.player.UnityPlayer: the running activity.
using UnityEngine;

namespace com.unity3d.player
{
	[JavaClass("com.unity3d.player.UnityPlayer")]
	public class UnityPlayer
	{
		public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();
	}
}
