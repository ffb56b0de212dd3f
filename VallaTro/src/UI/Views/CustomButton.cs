/*
 * A Button subclass that adds nothing beyond an empty constructor.
 */
using Microsoft.Maui.Controls;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// アプリ共通ボタン
    /// </summary>
    public class CustomButton : Button
    {
        public CustomButton()
        {
        }
    }
}
