/*
 * String helpers for formatting and parsing that fall back to a default or to 0 instead of
 * throwing, plus a random pick from an array.
 */
using System;
using System.Globalization;

/// <summary>
/// Extensions used all over the scripts. Numbers and dates are parsed and formatted with the
/// invariant culture.
/// </summary>
public static class StringExtensions
{
    public static string Formatted(this string format, params object[] args)
    {
        return string.Format(CultureInfo.InvariantCulture, format, args);
    }

    public static bool IsNullOrEmpty(this string value)
    {
        return string.IsNullOrEmpty(value);
    }

    public static bool IsNOTNullOrEmpty(this string value)
    {
        return !string.IsNullOrEmpty(value);
    }

    public static string ToFormattedString(this double value, string format)
    {
        return value.ToString(format, CultureInfo.InvariantCulture);
    }

    // Text that is not a number reads as 0.
    public static double ToDouble(this string value)
    {
        double result;
        // NumberStyles.Float accepts a sign, a decimal point and an exponent but no group
        // separators: "1e3" reads as 1000, while "1,000" and null read as 0.
        double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        return result;
    }

    /// <summary>
    /// Only these four exact spellings count; "TRUE", " true" or null give defaultValue.
    /// </summary>
    public static bool ToBool(this string value, bool defaultValue = false)
    {
        switch (value)
        {
            case "true":
            case "True":
                return true;
            case "false":
            case "False":
                return false;
            default:
                return defaultValue;
        }
    }

    public static DateTime ToDateTime(this string value, DateTime defaultValue)
    {
        DateTime result;
        // Null or unparsable text gives defaultValue.
        return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : defaultValue;
    }

    public static T Random<T>(this T[] array)
    {
        return array[UnityEngine.Random.Range(0, array.Length)];
    }
}
