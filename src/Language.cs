/*
 * Selects a language by reflecting on a class named "Language_" plus the given name and copies its
 * three glyph tables and version height. It also loads that language's font textures from
 * Resources. Renderers then look up per-character values, and Contains should be checked first
 * because a missing key throws. Kill empties everything, so lookups fail until SetLanguage runs
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class Language
{
    private Main main;

    private Dictionary<char, int[]> titleCharsValues = null;
    private Dictionary<char, int[]> charsValues = null;
    private Dictionary<char, int[]> smallCharsValues = null;
    private Texture2D fontNormalTex;
    private Texture2D fontBigTex;
    private Texture2D fontSmallTex;
    private Texture2D fontTitleTex;

    private int versionHeight = 53;


    public Language(Main inMain, string inLanguage)
    {
        main = inMain;
        SetLanguage(inLanguage);
    }

    public void SetLanguage(string inLanguage)
    {
        // For "English" this instantiates Language_English; if no such type exists, GetType
        // returns null and CreateInstance throws.
        LanguageBase langClass = (Activator.CreateInstance(Type.GetType("Language_" + inLanguage)) as LanguageBase);

        smallCharsValues = langClass.GetSmallCharacters();
        charsValues = langClass.GetNormalCharacters();
        titleCharsValues = langClass.GetTitleCharacters();

        versionHeight = langClass.GetVersionHeight();

        // Normal, big and small fonts share one texture, so only the title font differs per size.
        fontNormalTex = fontBigTex = fontSmallTex = Resources.Load<Texture2D>("GUI/Font_" + inLanguage);

        fontTitleTex = Resources.Load<Texture2D>("GUI/FontTitle_" + inLanguage);
    }

    public void Kill()
    {
        smallCharsValues.Clear();
        charsValues.Clear();
        titleCharsValues.Clear();

        smallCharsValues = null;
        charsValues = null;
        titleCharsValues = null;

        fontNormalTex = null;
        fontBigTex = null;
        fontSmallTex = null;
        fontTitleTex = null;
    }


    /// <summary>
    /// Returns the same value as GetVersionHeight; both come from the language class.
    /// </summary>
    public int GetSmallVersionHeight()
    {
        return versionHeight;
    }

    public int GetVersionHeight()
    {
        return versionHeight;
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException for characters absent from the table.
    /// </summary>
    public int[] GetCharsVal(char inChar)
    {
        return charsValues[inChar];
    }

    public int[] GetSmallCharsVal(char inChar)
    {
        return smallCharsValues[inChar];
    }

    public int[] GetTitleCharsVal(char inChar)
    {
        return titleCharsValues[inChar];
    }

    public bool CharsValContains(char inChar)
    {
        return charsValues.ContainsKey(inChar);
    }

    public bool SmallCharsValContains(char inChar)
    {
        return smallCharsValues.ContainsKey(inChar);
    }

    public bool TitleCharsValContains(char inChar)
    {
        return titleCharsValues.ContainsKey(inChar);
    }

    public Texture2D GetFontSmall()
    {
        return fontSmallTex;
    }

    public Texture2D GetFontBig()
    {
        return fontBigTex;
    }

    public Texture2D GetFontNormal()
    {
        return fontNormalTex;
    }

    public Texture2D GetFontTitle()
    {
        return fontTitleTex;
    }
}

/// <summary>
/// Defaults yield null tables and height zero, so a language subclass must override them.
/// </summary>
public class LanguageBase
{

    public virtual Dictionary<char, int[]> GetSmallCharacters()
    {
        return null;
    }
    public virtual Dictionary<char, int[]> GetNormalCharacters()
    {
        return null;
    }
    public virtual Dictionary<char, int[]> GetTitleCharacters()
    {
        return null;
    }

    public virtual int GetVersionHeight()
    {
        return 0;
    }
}
