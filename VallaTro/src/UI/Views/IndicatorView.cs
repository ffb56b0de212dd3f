using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// 処理中インジケーター: 表示中は画面全体を半透明で覆い、操作を止める
    /// (IsVisible を ViewModel の IsIndicatorActive にバインドして使う)
    /// </summary>
    public class IndicatorView : ContentView
    {
        public IndicatorView()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
            // #40000000 is black at alpha 0x40, about 25% opacity; the Fill options make it cover
            // its parent.
            BackgroundColor = Color.FromArgb("#40000000");
        }
    }
}
