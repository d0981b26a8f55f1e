// Stands in for NGUI's UITexture: a widget that draws one whole texture.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	/// <summary>
	/// The material's texture when there is a material, else the texture kept by the widget.
	/// </summary>
	public Texture mainTexture
	{
		get { return (mMat != null) ? mMat.mainTexture : mTexture; }
		set
		{
			mTexture = value;
			if (mMat != null) mMat.mainTexture = value;
		}
	}
}
