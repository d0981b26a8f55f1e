// Stands in for NGUI's UISprite, UISlicedSprite and UIFilledSprite: an image out of an atlas.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = string.Empty;
	UIAtlas mAtlas;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? string.Empty; } }

	/// <summary>
	/// Without atlas art every sprite draws from a blank atlas.
	/// </summary>
	public UIAtlas atlas { get { if (mAtlas == null) mAtlas = new UIAtlas(); return mAtlas; } set { mAtlas = value; } }

	public override Material material { get { return atlas.spriteMaterial; } }
}

public class UISlicedSprite : UISprite
{
}

public class UIFilledSprite : UISprite
{
}
