/*
 * The date half of EndlessRandom: reads one date of a "start-end" setting such as
 * DoNotUseOffGroupIDDate. A date is written without '-', as 20171228 or 2017/12/28.
 */
using System;
using System.Globalization;

public partial class EndlessRandom
{
    private static readonly string[] DateFormats = { "yyyyMMdd", "yyyy/M/d" };

    /// <summary>
    /// False, with date at DateTime.MinValue, when the text is not such a date.
    /// </summary>
    private static bool GetDate(string text, out DateTime date)
    {
        return DateTime.TryParseExact(text.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
    }
}
