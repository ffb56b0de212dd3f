/*
 * Maps a bound selection flag to a border color. Only a boxed true gives the selected color;
 * false, null or a non-bool value gives the unselected one. Conversion is one-way, because
 * ConvertBack throws.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// カテゴリボタンの枠線色(選択中:濃い青 / 未選択:灰色)
    /// </summary>
    public class CategoryBorderColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool selected && selected ? Color.FromRgb(17, 85, 167) : Color.FromArgb("#CCCCCC");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
