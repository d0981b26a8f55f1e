// Stand-in for UnityEngine.LayerMask: Unity's built-in layer names, and each further name gets the next free layer.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			int layer = s_Names.IndexOf(layerName);
			if (layer < 0 && s_Names.Count < 32)
			{
				layer = s_Names.Count;
				s_Names.Add(layerName);
			}
			return layer;
		}
	}
}
