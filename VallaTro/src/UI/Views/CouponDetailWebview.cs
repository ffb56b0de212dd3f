/*
 * A WebView subclass that adds nothing beyond an empty constructor.
 */
using Microsoft.Maui.Controls;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// クーポン詳細のWebビュー
    /// </summary>
    public class CouponDetailWebview : WebView
    {
        public CouponDetailWebview()
        {
        }
    }
}
