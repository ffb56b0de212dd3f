/*
 * Chooses text color from a bool: true yields white, and every other value yields the RGB color.
 * Unbound or null inputs therefore render as unselected. Only one-way bindings work, because
 * ConvertBack throws.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// カテゴリボタンの文字色(選択中:白 / 未選択:濃い青)
    /// </summary>
    public class CategoryFontColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool selected && selected ? Colors.White : Color.FromRgb(17, 85, 167);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
