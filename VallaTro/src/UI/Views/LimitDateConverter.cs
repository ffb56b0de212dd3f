/*
 * Formats an expiry value for display. A DateTime is formatted directly. A string is trimmed and
 * parsed against a fixed list of exact formats, and text that fails to parse is returned
 * unchanged.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// 有効期限(API形式 yyyyMMddHHmm / yyyyMMdd / 表示形式)を「yyyy/MM/dd まで」の表示文字列にする
    /// </summary>
    public class LimitDateConverter : IValueConverter
    {
        /// <summary>
        /// Each pattern must match the whole trimmed string. The invariant culture used for parsing
        /// makes each slash mean '/'.
        /// </summary>
        private static readonly string[] Formats = { "yyyyMMddHHmm", "yyyyMMddHHmmss", "yyyyMMdd", "yyyy/MM/dd HH:mm:ss", "yyyy/MM/dd HH:mm", "yyyy/MM/dd", "yyyy-MM-dd" };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = value as string;
            // DateTime is checked first; for any non-string value, text is null.
            if (value is DateTime dateTime)
            {
                // Interpolation formats with the current culture, so the '/' separators follow
                // that culture's date separator.
                return $"{dateTime:yyyy/MM/dd}まで";
            }
            if (string.IsNullOrWhiteSpace(text))
            {
                // Null, empty or whitespace strings, and any value that is neither a string nor a
                // DateTime, become an empty string.
                return string.Empty;
            }
            // A 12-digit string matches yyyyMMddHHmm, and only its date part is shown, formatted
            // with the current culture.
            if (DateTime.TryParseExact(text.Trim(), Formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime limit))
            {
                return $"{limit:yyyy/MM/dd}まで";
            }
            // Text that fails to parse is returned as given, without the suffix.
            return text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
