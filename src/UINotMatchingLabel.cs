/*
 * When enabled, checks the label's text against the glyphs of its bitmap font. If not a single
 * character has a glyph, each character is replaced by a code computed from its own value.
 */
using System.Text;
using UnityEngine;


public class UINotMatchingLabel : MonoBehaviour
{
    /// <summary>
    /// True only when no character has a glyph; an empty string also returns true.
    /// </summary>
    bool isNotMatchingText(BMFont bmFont, string text)
    {
        for (int i = 0; i < text.Length; ++i) { 	
            char key = text[i];
            BMGlyph symbol = bmFont.GetGlyph(key);
            if (symbol != null)
            {
                return false;
            }
        }
        return true;
    }
    
    /// <summary>
    /// Returns true as soon as one character has no glyph; empty text returns false.
    /// </summary>
    public static bool isExistUnknownFontInText(BMFont bmFont, string text){
        for (int i = 0; i < text.Length; ++i) { 	
            char key = text[i];
            BMGlyph symbol = bmFont.GetGlyph(key);
            if (symbol == null)
            {
                return true;
            }
        }
        return false;
    }

    string changeMatchingText(string text)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < text.Length; ++i)
        {
            char key = text[i];
            // Inserting at index i in a builder of length i appends. Each code becomes key % 57 +
            // 65, so results lie between 65 and 121: code 100 gives 100 % 57 + 65 = 108.
            sb.Insert(i, (char)((int)(key) % 57 + 65));
        }
        return sb.ToString();
    }


    void OnEnable()
    {
        CheckNotMatchingText();
    }

    /// <summary>
    /// Objects without a UILabel or with empty text are skipped, so the empty-string case of
    /// isNotMatchingText never arises here.
    /// </summary>
    public void CheckNotMatchingText()
    {
        UILabel label = GetComponent<UILabel>();
        if (label == null)
        {
            return;
        }

        if (label.text.Length <= 0)
        {
            return;
        }

        if (isNotMatchingText(label.font.bmFont, label.text))
        {
            string text = changeMatchingText(label.text);
            label.text = text;
        }
    }
}
