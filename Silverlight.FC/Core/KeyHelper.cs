using System.Globalization;
using System.Windows.Input;

namespace Silverlight.FC.Core
{
    /// <summary>
    /// Tells which keys move, paste or type a sign or separator, and whether a typed character
    /// fits a mask character.
    /// </summary>
    internal static class KeyHelper
    {
        /// <summary>
        /// The mask characters "9ACZ#X" follow MaskType: '9' a digit, 'A' a letter, 'C' a
        /// character of FilterText, 'Z' a digit or FilterText, '#' a letter or FilterText, 'X'
        /// any character.
        /// </summary>
        public static bool IsValidKeyAtPos(char MaskChar, string Key, string FilterText)
        {
            if (string.IsNullOrEmpty(Key))
                return false;

            char keyChar = Key[0];
            bool isFilter = !string.IsNullOrEmpty(FilterText) && FilterText.IndexOf(keyChar) >= 0;
            switch (MaskChar)
            {
                case '9':
                    return char.IsDigit(keyChar);
                case 'A':
                    return char.IsLetter(keyChar);
                case 'C':
                    return isFilter;
                case 'Z':
                    return char.IsDigit(keyChar) || isFilter;
                case '#':
                    return char.IsLetter(keyChar) || isFilter;
                case 'X':
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsNegativeSignal(string Key, CultureInfo culture)
        {
            return Key == CultureHelper.GetNegativeSignal(culture);
        }

        public static bool IsPositiveSignal(string Key, CultureInfo culture)
        {
            return Key == CultureHelper.GetPositiveSignal(culture);
        }

        public static bool IsDecimalPlacehoder(string Key, CultureInfo culture)
        {
            return Key == CultureHelper.GetDecimalplaceholder(culture);
        }

        public static bool IsDatePlaceholder(string Key, CultureInfo culture)
        {
            return Key == CultureHelper.GetDateplaceholder(culture);
        }

        public static bool IsTimePlaceholder(string Key, CultureInfo culture)
        {
            return Key == CultureHelper.GetTimeplaceholder(culture);
        }

        /// <summary>
        /// The AM and PM keys are the first letters of the culture's designators, in either case.
        /// </summary>
        public static bool IsAMSignal(string Key, CultureInfo culture)
        {
            return string.Compare(Key, CultureHelper.GetAMplaceholder(culture).Substring(0, 1), culture, CompareOptions.IgnoreCase) == 0;
        }

        public static bool IsPMSignal(string Key, CultureInfo culture)
        {
            return string.Compare(Key, CultureHelper.GetPMplaceholder(culture).Substring(0, 1), culture, CompareOptions.IgnoreCase) == 0;
        }

        /// <summary>
        /// Ctrl+V, or Shift+Insert.
        /// </summary>
        public static bool IsClipboadPaste(Key key)
        {
            ModifierKeys modifiers = Keyboard.Modifiers;
            if (key == Key.V)
                return (modifiers & ModifierKeys.Control) == ModifierKeys.Control;
            if (key == Key.Insert)
                return (modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
            return false;
        }

        public static bool IsMoveKey(Key key)
        {
            return key == Key.Left || key == Key.Right || key == Key.Up || key == Key.Down ||
                key == Key.Home || key == Key.End || key == Key.PageUp || key == Key.PageDown;
        }

        /// <summary>
        /// The preview only says a key may type a sign or separator: the keys of the main
        /// keyboard other than letters and digits come as Key.Unknown, and which character they
        /// typed is checked against the culture once it is in the text.
        /// </summary>
        public static bool IsSignalKeyPreview(Key key)
        {
            return key == Key.Add || key == Key.Subtract || key == Key.Unknown;
        }

        /// <summary>
        /// A letter key that may type the first letter of the AM or PM designator.
        /// </summary>
        public static bool IsAMPMKeyPreview(Key key, CultureInfo culture)
        {
            string name = key.ToString();
            foreach (string designator in CultureHelper.GetAMPMplaceholders(culture))
            {
                if (designator.Length > 0 && string.Compare(name, designator.Substring(0, 1), culture, CompareOptions.IgnoreCase) == 0)
                    return true;
            }
            return false;
        }

        public static bool IsDecimalKeyPreview(Key key)
        {
            return key == Key.Decimal || key == Key.Unknown;
        }

        public static bool IsDateplaceholderKeyPreview(Key key)
        {
            return key == Key.Divide || key == Key.Subtract || key == Key.Decimal || key == Key.Unknown;
        }

        public static bool IsTimeplaceholderKeyPreview(Key key)
        {
            return key == Key.Decimal || key == Key.Unknown;
        }
    }
}
