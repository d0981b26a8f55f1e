// Stands in for NGUI's UIAtlas: the sprite sheet that sprites name their image in.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas
{
	[System.Serializable]
	public class Sprite
	{
		public string name;
	}

	public Material spriteMaterial;

	Dictionary<string, Sprite> mSprites = new Dictionary<string, Sprite>();

	/// <summary>
	/// The atlas art is not here, so every named sprite is a blank one made on first request.
	/// </summary>
	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;

		Sprite sprite;
		if (!mSprites.TryGetValue(name, out sprite))
		{
			sprite = new Sprite();
			sprite.name = name;
			mSprites[name] = sprite;
		}
		return sprite;
	}
}
