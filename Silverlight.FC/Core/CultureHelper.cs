/*
 * Reads the signs, separators, symbols and designators a mask needs from a culture's NumberFormat
 * and DateTimeFormat, one property per method, so KeyHelper compares keys against the culture
 * instead of fixed characters. Nothing is cached: each call reads the culture again, and a null
 * culture throws a NullReferenceException.
 */
using System.Globalization;

namespace Silverlight.FC.Core
{
    /// <summary>
    /// The signs, separators and symbols of a culture that a mask shows in its cells.
    /// </summary>
    internal static class CultureHelper
    {
        public static string GetPositiveSignal(CultureInfo culture)
        {
            return culture.NumberFormat.PositiveSign;
        }

        public static string GetNegativeSignal(CultureInfo culture)
        {
            return culture.NumberFormat.NegativeSign;
        }

        public static string GetDecimalplaceholder(CultureInfo culture)
        {
            // NumberDecimalSeparator is used, not CurrencyDecimalSeparator, and the two can differ
            // within one culture.
            return culture.NumberFormat.NumberDecimalSeparator;
        }

        public static string GetThousandsplaceholder(CultureInfo culture)
        {
            // Likewise the number group separator, not the currency one.
            return culture.NumberFormat.NumberGroupSeparator;
        }

        public static string GetDateplaceholder(CultureInfo culture)
        {
            return culture.DateTimeFormat.DateSeparator;
        }

        public static string GetTimeplaceholder(CultureInfo culture)
        {
            return culture.DateTimeFormat.TimeSeparator;
        }

        public static string GetCurrencySymbol(CultureInfo culture)
        {
            return culture.NumberFormat.CurrencySymbol;
        }

        public static string GetPercentSymbol(CultureInfo culture)
        {
            return culture.NumberFormat.PercentSymbol;
        }

        public static string GetAMplaceholder(CultureInfo culture)
        {
            return culture.DateTimeFormat.AMDesignator;
        }

        public static string GetPMplaceholder(CultureInfo culture)
        {
            return culture.DateTimeFormat.PMDesignator;
        }

        /// <summary>
        /// AM first, then PM.
        /// </summary>
        public static string[] GetAMPMplaceholders(CultureInfo culture)
        {
            // Each call builds a new two-element array, so a caller may change it without touching
            // the culture.
            return new string[] { GetAMplaceholder(culture), GetPMplaceholder(culture) };
        }
    }
}
