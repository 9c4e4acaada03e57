/*
 * Extension helpers used across the game: components, translated text, coin and distance labels,
 * layers and angles.
 * Coins are shown in steps of 1000 with a unit: 999 -> "999", 1500 -> "1.5k", 1234567 -> "1.23m",
 * then b, t, aa, ab, ac, ad, ae. Digits past the given decimal places are cut off, not rounded,
 * and trailing zeros are dropped. FormatUnitToNumber reads such a label back ("1.5k" -> 1500).
 */
using System;
using System.Globalization;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public static class ExtendTool
{
    static readonly string[] CoinUnits = { "", "k", "m", "b", "t", "aa", "ab", "ac", "ad", "ae" };

    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
            comp = go.AddComponent<T>();
        return comp;
    }

    /// <summary>
    /// Shows the translation of key, formatted with args (see Util.GetTranslationStr).
    /// </summary>
    public static void SetText(this Text text, string key, params object[] args)
    {
        text.text = Util.GetTranslationStr(key, args);
    }

    /// <summary>
    /// affixMode 0 puts affix before the number ("+$1.5k"), 1 after it.
    /// </summary>
    public static void FormatCoin(this Text text, decimal value, int decimals = 2, string affix = null, int affixMode = 0)
    {
        string coin = GetFormatCoin(value, decimals);
        if (!string.IsNullOrEmpty(affix))
            coin = affixMode == 1 ? coin + affix : affix + coin;
        text.text = coin;
    }

    public static void FormatCoin(this InputField field, decimal value, int decimals)
    {
        field.text = GetFormatCoin(value, decimals);
    }

    public static string GetFormatCoin(decimal value, int decimals)
    {
        int unit = 0;
        while (Math.Abs(value) >= 1000 && unit < CoinUnits.Length - 1)
        {
            value /= 1000;
            unit++;
        }
        if (decimals < 0)
            decimals = 0;
        decimal scale = 1;
        for (int i = 0; i < decimals; i++)
            scale *= 10;
        value = decimal.Truncate(value * scale) / scale;
        string format = decimals > 0 ? "0." + new string('#', decimals) : "0";
        return value.ToString(format, CultureInfo.InvariantCulture) + CoinUnits[unit];
    }

    /// <summary>
    /// Reads a coin label back: "1.5k" gives 1500, "20aa" gives 2e16, "300" gives 300. Text that
    /// does not read gives 0.
    /// </summary>
    public static decimal FormatUnitToNumber(string text)
    {
        text = text.Trim().ToLowerInvariant();
        int end = text.Length;
        while (end > 0 && char.IsLetter(text[end - 1]))
            end--;
        int unit = Array.IndexOf(CoinUnits, text.Substring(end));
        decimal value;
        if (unit < 0 || !decimal.TryParse(text.Substring(0, end), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            return 0;
        for (int i = 0; i < unit; i++)
            value *= 1000;
        return value;
    }

    /// <summary>
    /// A distance in metres, e.g. 1234.5 with 0 decimals gives "1234m".
    /// </summary>
    public static void FormatDistance(this Text text, double distance, int decimals = 0)
    {
        double scale = Math.Pow(10, decimals);
        double shown = Math.Floor(distance * scale) / scale;
        text.text = shown.ToString("F" + decimals, CultureInfo.InvariantCulture) + "m";
    }

    /// <summary>
    /// Sets the layer of the object and of all its children.
    /// </summary>
    public static void ChangeLayer(this GameObject go, int layer)
    {
        foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            t.gameObject.layer = layer;
    }

    /// <summary>
    /// The Euler angles that turn Vector3.forward into dir.
    /// </summary>
    public static Vector3 ForwardToAngle(Vector3 dir)
    {
        return Quaternion.LookRotation(dir).eulerAngles;
    }

    /// <summary>
    /// The direction Vector3.forward points after the rotation euler.
    /// </summary>
    public static Vector3 AngleToForward(Vector3 euler)
    {
        return Quaternion.Euler(euler) * Vector3.forward;
    }

    /// <summary>
    /// Maps each angle into -180..180, so 350 reads as -10.
    /// </summary>
    public static Vector3 AngleBetween180(Vector3 euler)
    {
        return new Vector3(To180(euler.x), To180(euler.y), To180(euler.z));
    }

    static float To180(float angle)
    {
        angle %= 360f;
        if (angle > 180f)
            angle -= 360f;
        else if (angle < -180f)
            angle += 360f;
        return angle;
    }

    /// <summary>
    /// True when the object node has key (LitJson keeps its own Contains out of reach).
    /// </summary>
    public static bool Contains(this JsonData data, string key)
    {
        return data.ContainsKey(key);
    }
}
