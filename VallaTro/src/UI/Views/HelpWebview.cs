/*
 * A WebView subclass that adds nothing beyond an empty constructor.
 */
using Microsoft.Maui.Controls;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// ヘルプ・規約系ページのWebビュー
    /// </summary>
    public class HelpWebview : WebView
    {
        public HelpWebview()
        {
        }
    }
}
