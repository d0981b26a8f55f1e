// Stand-in for UnityEngine.Input: a device with no touches.
using System;

namespace UnityEngine
{
	public sealed class Input
	{
		public static int touchCount { get { return 0; } }

		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds.");
		}
	}

	public struct Touch
	{
		public TouchPhase phase;
	}
}
