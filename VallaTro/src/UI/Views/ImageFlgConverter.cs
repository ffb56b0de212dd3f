/*
 * Returns the check image source for a boxed true and null otherwise, so a bound Image shows
 * nothing for false, null or non-bool values. ConvertBack throws, so only one-way bindings work.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// 絞り込み条件のフラグ → チェック画像(ONのときだけチェックを表示)
    /// </summary>
    public class ImageFlgConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool flg && flg ? ImageSource.FromFile("check") : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
