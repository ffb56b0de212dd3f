using Microsoft.Maui.Controls;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// ウォークスルーのカルーセル
    /// </summary>
    public class WalkThroughCarouselView : CarouselView
    {
        public WalkThroughCarouselView()
        {
        }
    }
}
