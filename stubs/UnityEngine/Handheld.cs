// Stand-in for UnityEngine.Handheld: the device's vibration is printed.
using System;

namespace UnityEngine
{
	public sealed class Handheld
	{
		public static void Vibrate()
		{
			Console.WriteLine("[app] Handheld.Vibrate");
		}
	}
}
