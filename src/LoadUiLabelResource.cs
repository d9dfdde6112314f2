/*
 * Swaps the bitmap font of the attached UILabel at startup according to the FontTag chosen for it.
 * Awake loads the matching font from the ui/Fonts resource folder, and for GoldenHeader,
 * GoldenNumber, WhiteUi and WheelFortune it also scales the font size by 1.33, rounded up. Every
 * label, including one tagged None, ends with a centred pivot. SetFontTag works the other way,
 * setting the tag from the current font's name.
 */
using UnityEngine;
using System;

public class LoadUiLabelResource : MonoBehaviour
{
    /// <summary>
    /// Value names double as font asset names: Awake loads ui/Fonts/ plus the name, and SetFontTag
    /// parses a font name back into a value.
    /// </summary>
    public enum FontType
    {
        None,
        GoldenHeader,
        GoldenNumber,
        SimpleWhite,
        StorkLetter,
        StorkNumber,
        Stylish,
        WhiteUi,
        WheelFortune
    }

    public FontType FontTag;

    void Awake()
    {
        if (FontTag == FontType.SimpleWhite)
        {
            GetComponent<UILabel>().bitmapFont = (UIFont)Resources.Load("ui/Fonts/SimpleWhite", typeof(UIFont));
        }

        else if (FontTag == FontType.GoldenHeader)
        {
            GetComponent<UILabel>().bitmapFont = (UIFont)Resources.Load("ui/Fonts/GoldenHeader", typeof(UIFont));
            // For example, a size of 30 becomes ceil(39.9) = 40.
            GetComponent<UILabel>().fontSize = (int)Mathf.Ceil(GetComponent<UILabel>().fontSize * 1.33f);
        }

        else if (FontTag == FontType.GoldenNumber)
        {
            GetComponent<UILabel>().bitmapFont = (UIFont)Resources.Load("ui/Fonts/GoldenNumber", typeof(UIFont));
            GetComponent<UILabel>().fontSize = (int)Mathf.Ceil(GetComponent<UILabel>().fontSize * 1.33f);
        }

        else if (FontTag == FontType.StorkLetter)
        {
            GetComponent<UILabel>().bitmapFont = (UIFont)Resources.Load("ui/Fonts/StorkLetter", typeof(UIFont));
        }

        else if (FontTag == FontType.StorkNumber)
        {
            GetComponent<UILabel>().bitmapFont = (UIFont)Resources.Load("ui/Fonts/StorkNumber", typeof(UIFont));
        }

        else if (FontTag == FontType.Stylish)
        {
            GetComponent<UILabel>().bitmapFont = (UIFont)Resources.Load("ui/Fonts/Stylish", typeof(UIFont));
        }

        else if (FontTag == FontType.WhiteUi)
        {
            GetComponent<UILabel>().bitmapFont = (UIFont)Resources.Load("ui/Fonts/WhiteUi", typeof(UIFont));
            GetComponent<UILabel>().fontSize = (int)Mathf.Ceil(GetComponent<UILabel>().fontSize * 1.33f);
        }

        else if (FontTag == FontType.WheelFortune)
        {
            GetComponent<UILabel>().bitmapFont = (UIFont)Resources.Load("ui/Fonts/WheelFortune", typeof(UIFont));
            GetComponent<UILabel>().fontSize = (int)Mathf.Ceil(GetComponent<UILabel>().fontSize * 1.33f);
        }

        GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center;

    }

    public void SetFontTag()
    {
        UIFont font = GetComponent<UILabel>().bitmapFont;
        if (font != null)
        {
            // Enum.Parse throws if the font name matches no value.
            FontTag = (FontType)Enum.Parse(typeof(FontType), font.name);
        }
    }
}
