/*
 * A Label subclass that adds nothing beyond an empty constructor.
 */
using Microsoft.Maui.Controls;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// アプリ共通ラベル(Android側はネイティブ描画で文字間隔等を調整していた)
    /// </summary>
    public class CustomLabel : Label
    {
        public CustomLabel()
        {
        }
    }
}
