// Stands in for NGUI's UIFont: a bitmap font (its glyph table and material).
using UnityEngine;

public class UIFont
{
	public BMFont bmFont = new BMFont();
	public Material material;
}
