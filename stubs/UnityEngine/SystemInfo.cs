// Stand-in for UnityEngine.SystemInfo: a stand-in device whose id is kept in the persistent folder.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				string path = Path.Combine(EngineHost.PersistentDataPath, "device-id");
				if (!File.Exists(path))
					File.WriteAllText(path, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(path).Trim();
			}
		}

		public static string deviceModel { get { return "Stand-in Device"; } }
	}
}
