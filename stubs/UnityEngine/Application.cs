// Stand-in for UnityEngine.Application: an Android player whose folders and scene loads EngineHost provides.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class Application
	{
		internal static string s_LoadedLevelName = "";

		/// <summary>
		/// Fixed here, while Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		public static string temporaryCachePath
		{
			get
			{
				string path = Path.Combine(EngineHost.PersistentDataPath, "Cache");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string bundleIdentifier { get { return "com.example.game"; } }
		/// <summary>
		/// Fixed here, while Unity reports the device's current network.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			EngineHost.QueueLoad(name, false, op);
			return op;
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			EngineHost.QueueLoad(name, true, op);
			return op;
		}

		public static void Quit()
		{
			Console.WriteLine("[app] Application.Quit");
			EngineHost.Broadcast("OnApplicationQuit", null);
			EngineHost.QuitRequested = true;
		}

		/// <summary>
		/// Only logs here, while Unity opens the URL on the device.
		/// </summary>
		public static void OpenURL(string url)
		{
			Console.WriteLine("[app] OpenURL " + url);
		}
	}
}
