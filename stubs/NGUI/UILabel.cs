// Stands in for NGUI's UILabel, with this game's additions (localKey, RefreshFont).
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	/// <summary>
	/// Localization key that UIManager.RefreshLabels turns into the label's text.
	/// </summary>
	public string localKey = string.Empty;
	public bool supportEncoding = true;

	[SerializeField] string mText = string.Empty;
	UIFont mFont;

	static Regex mColorCode = new Regex(@"\[([0-9a-fA-F]{6}|-)\]");

	public string text { get { return mText; } set { mText = value ?? string.Empty; } }

	public UIFont font { get { RefreshFont(); return mFont; } set { mFont = value; } }

	public override Material material { get { return font.material; } }

	/// <summary>
	/// Gives the label its font when it has none. Without font art there is one blank font for
	/// every language.
	/// </summary>
	public void RefreshFont()
	{
		if (mFont == null) mFont = new UIFont();
	}

	/// <summary>
	/// Printed size of the text in units of the font size: the widest line by the number of lines.
	/// Colour codes are not printed when supportEncoding is on.
	/// </summary>
	public override Vector2 relativeSize
	{
		get
		{
			string printed = supportEncoding ? mColorCode.Replace(mText, string.Empty) : mText;
			string[] lines = printed.Split('\n');
			BMFont bm = font.bmFont;
			float width = 0f;

			foreach (string line in lines)
			{
				float w = 0f;
				for (int i = 0; i < line.Length; ++i)
				{
					BMGlyph glyph = bm.GetGlyph(line[i]);
					if (glyph != null) w += glyph.advance;
				}
				width = Mathf.Max(width, w / bm.charSize);
			}
			return new Vector2(width, lines.Length);
		}
	}
}
