using Microsoft.Maui.Controls;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// ホームのバナー領域(Android側は HomeBannerViewHandler がレイアウトを表示)
    /// </summary>
    public class HomeBannerView : View
    {
        /// <summary>
        /// Has no members of its own; the drawing comes from its handler.
        /// </summary>
        public HomeBannerView()
        {
        }
    }
}
