// Stand-in for UnityEngine.Resources: loads views, text and bytes from EngineHost.ResourcesRoot; missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{
		internal static Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			Object asset = LoadFile(path);
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
				asset = go.GetComponent(type);
			if (asset != null && !type.IsInstanceOfType(asset))
				asset = null;
			if (asset == null && IsArt(type))
			{
				string key = path + "|" + type.FullName;
				if (!s_Cache.TryGetValue(key, out asset) || asset == null)
				{
					asset = (Object)Activator.CreateInstance(type, true);
					asset.name = Path.GetFileName(path);
					s_Cache[key] = asset;
				}
			}
			return asset;
		}

		static bool IsArt(Type type)
		{
			return typeof(Texture).IsAssignableFrom(type) || typeof(AudioClip).IsAssignableFrom(type) || typeof(Material).IsAssignableFrom(type)
				|| typeof(Font).IsAssignableFrom(type) || typeof(Shader).IsAssignableFrom(type) || typeof(AnimationClip).IsAssignableFrom(type);
		}

		static Object LoadFile(string path)
		{
			if (s_Cache.TryGetValue(path, out Object cached) && cached != null)
				return cached;
			string file = Path.Combine(EngineHost.ResourcesRoot, path);
			Object asset = null;
			if (File.Exists(file + ".view"))
				asset = ViewLoader.Load(file + ".view");
			else
			{
				foreach (string f in new[] { file + ".txt", file + ".bytes", file })
				{
					if (File.Exists(f))
					{
						asset = new TextAsset { m_Bytes = File.ReadAllBytes(f) };
						break;
					}
				}
			}
			if (asset == null)
				return null;
			if (!(asset is GameObject))
				asset.name = Path.GetFileName(path);
			s_Cache[path] = asset;
			return asset;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { isDone = true };
		}
	}
}
