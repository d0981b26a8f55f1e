// Stand-in for UnityEngine.Debug: one console line per message.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		static readonly object s_Lock = new object();

		internal static void Write(string prefix, object message)
		{
			lock (s_Lock)
				Console.WriteLine(prefix + " " + (message ?? "Null"));
		}

		public static void Log(object message) { Write("[log]", message); }
		public static void LogWarning(object message) { Write("[warn]", message); }
		/// <summary>
		/// The context is ignored here, whereas Unity links the message to that object.
		/// </summary>
		public static void LogWarning(object message, Object context) { Write("[warn]", message); }
		public static void LogError(object message) { Write("[error]", message); }
		public static void LogException(Exception exception) { Write("[exception]", exception); }
		public static void LogException(Exception exception, Object context) { Write("[exception]", exception); }
	}
}
