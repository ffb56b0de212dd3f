/*
 * An Image subclass that adds nothing beyond an empty constructor.
 */
using Microsoft.Maui.Controls;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// 即時クーポンセルの商品画像
    /// </summary>
    public class CustomeImageView : Image
    {
        public CustomeImageView()
        {
        }
    }
}
