/*
 * A NavigationPage subclass that only passes its root page to the base constructor.
 */
using Microsoft.Maui.Controls;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// ログイン・ウォークスルー等のナビゲーション
    /// </summary>
    public class CustomNavigationPage : NavigationPage
    {
        public CustomNavigationPage(Page root) : base(root)
        {
        }
    }
}
