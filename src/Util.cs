/*
 * Small helpers: number and list parsing for table and server text, translated text, time
 * labels, re-parenting and the tall-screen check.
 * Numbers are read with the invariant culture; text that does not parse gives 0.
 * Translations come from the translation table in the language LoadingMgr chose. A key the table
 * does not hold is shown as it is, so table strings can be passed as keys too.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Util
{
    public static int Str2Int(string str)
    {
        int value;
        int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        return value;
    }

    public static float Str2Float(string str)
    {
        float value;
        float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }

    public static decimal Str2Decimal(string str)
    {
        decimal value;
        decimal.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }

    /// <summary>
    /// "1,2,3" with ',' gives {1, 2, 3}; empty parts are skipped.
    /// </summary>
    public static int[] Str2IntArray(string str, char separator)
    {
        string[] parts = SplitNonEmpty(str, separator);
        int[] values = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
            values[i] = Str2Int(parts[i]);
        return values;
    }

    public static float[] Str2FloatArray(string str, char separator)
    {
        string[] parts = SplitNonEmpty(str, separator);
        float[] values = new float[parts.Length];
        for (int i = 0; i < parts.Length; i++)
            values[i] = Str2Float(parts[i]);
        return values;
    }

    /// <summary>
    /// Splits as given ("a=" gives {"a", ""}); empty text gives an empty array.
    /// </summary>
    public static string[] Str2StringArray(string str, char separator)
    {
        if (string.IsNullOrEmpty(str))
            return new string[0];
        return str.Split(separator);
    }

    static string[] SplitNonEmpty(string str, char separator)
    {
        if (string.IsNullOrEmpty(str))
            return new string[0];
        return str.Split(new char[] { separator }, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// The translated text of key, formatted with args when there are any.
    /// </summary>
    public static string GetTranslationStr(string key, params object[] args)
    {
        string text = Translate(key);
        if (args == null || args.Length == 0)
            return text;
        return string.Format(text, args);
    }

    public static string GetTransLationText(string key, params object[] args)
    {
        return GetTranslationStr(key, args);
    }

    static string Translate(string key)
    {
        if (string.IsNullOrEmpty(key))
            return string.Empty;
        // Before the table loads the key is shown, and nothing is cached for it yet.
        if (Tools.TableReader.GetTableTotleRowNum(Game.TableMgr.cfg_TranslationTableName) == 0)
            return key;
        TranslationDesc desc = Game.TableMgr.GetInstance().GetTranslationDescDesc(key);
        if (desc.key != key)
            return key;
        string text;
        switch (LoadingMgr.Inst != null ? LoadingMgr.Inst.CurLanguageType : SystemLanguage.English)
        {
            case SystemLanguage.Chinese: text = desc.chinese; break;
            case SystemLanguage.French: text = desc.french; break;
            case SystemLanguage.Russian: text = desc.russian; break;
            default: text = desc.english; break;
        }
        return string.IsNullOrEmpty(text) ? key : text;
    }

    /// <summary>
    /// A countdown label: 75 gives "01:15", 3725 gives "01:02:05" (hours only when there are any).
    /// </summary>
    public static string ChageSecondsToMinutes(int seconds)
    {
        if (seconds < 0)
            seconds = 0;
        int hours = seconds / 3600;
        int minutes = seconds % 3600 / 60;
        if (hours > 0)
            return string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds % 60);
        return string.Format("{0:00}:{1:00}", minutes, seconds % 60);
    }

    /// <summary>
    /// A countdown label in minutes and seconds only: 3725 gives "62:05".
    /// </summary>
    public static string ChageSecondsbyMinutes(int seconds)
    {
        if (seconds < 0)
            seconds = 0;
        return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }

    /// <summary>
    /// Puts child under parent with a zero local position and rotation and a unit scale.
    /// </summary>
    public static void SetParent(GameObject child, GameObject parent)
    {
        Transform t = child.transform;
        t.SetParent(parent == null ? null : parent.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
    }

    /// <summary>
    /// True on screens taller than 16:9 (18:9 and the notched phones), which need the lower layout.
    /// </summary>
    public static bool Flag_ExternScreen()
    {
        return (float)Screen.height / Screen.width > 1.8f;
    }
}
