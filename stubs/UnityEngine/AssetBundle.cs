// Stand-in for UnityEngine.AssetBundle: a downloaded bundle file, here the names of the assets it holds, one a line; a held asset loads as a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		readonly HashSet<string> m_Names;

		internal AssetBundle(byte[] bytes)
		{
			m_Names = new HashSet<string>(Encoding.UTF8.GetString(bytes).Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
		}

		public Object Load(string name, Type type)
		{
			if (!m_Names.Contains(name))
				return null;
			Object asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}
	}
}
