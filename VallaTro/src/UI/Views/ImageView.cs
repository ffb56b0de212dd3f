using Microsoft.Maui.Controls;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// 画像表示(Android側は ImageViewRenderer で読込エラーを握りつぶしていた)
    /// </summary>
    public class ImageView : Image
    {
        /// <summary>
        /// Adds nothing to Image; a distinct type lets styles target only these.
        /// </summary>
        public ImageView()
        {
        }
    }
}
