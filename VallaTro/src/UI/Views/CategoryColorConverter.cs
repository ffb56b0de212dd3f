/*
 * Picks a button fill from a selection flag, with only a boxed true choosing the first color. The
 * selected color equals the one the border and font converters use, so a selected button's fill
 * and border match. The pattern match never throws on unexpected input, and ConvertBack is
 * unsupported.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// カテゴリボタンの背景色(選択中:濃い青 / 未選択:薄い青)
    /// </summary>
    public class CategoryColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool selected && selected ? Color.FromRgb(17, 85, 167) : Color.FromRgb(231, 246, 255);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
