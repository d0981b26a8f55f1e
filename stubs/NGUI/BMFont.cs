// Stands in for NGUI's BMFont and BMGlyph: the glyph table of a bitmap font.
using System.Collections.Generic;

[System.Serializable]
public class BMFont
{
	public int charSize = 16;

	Dictionary<int, BMGlyph> mGlyphs = new Dictionary<int, BMGlyph>();

	/// <summary>
	/// There is no font art here, so the table holds a blank glyph for every printable character of
	/// the basic plane: full width for Hangul, CJK and full-width forms, half width otherwise.
	/// Control characters, unassigned codes and surrogate halves (emoji) have none.
	/// </summary>
	public BMGlyph GetGlyph(int index)
	{
		BMGlyph glyph;
		if (mGlyphs.TryGetValue(index, out glyph)) return glyph;
		if (index < 0x20 || index > 0xFFFF) return null;

		char c = (char)index;
		System.Globalization.UnicodeCategory cat = char.GetUnicodeCategory(c);
		if (char.IsControl(c) || char.IsSurrogate(c) || cat == System.Globalization.UnicodeCategory.OtherNotAssigned
			|| cat == System.Globalization.UnicodeCategory.PrivateUse) return null;

		bool wide = (c >= 0x1100 && c <= 0x115F) || (c >= 0x2E80 && c <= 0xD7A3) || (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFF00 && c <= 0xFF60);
		glyph = new BMGlyph();
		glyph.advance = wide ? charSize : charSize / 2;
		mGlyphs[index] = glyph;
		return glyph;
	}
}

[System.Serializable]
public class BMGlyph
{
	public int advance;
}
