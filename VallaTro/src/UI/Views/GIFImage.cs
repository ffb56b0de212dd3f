/*
 * An Image that starts with animation playback on, so animated sources play as soon as they load.
 */
using Microsoft.Maui.Controls;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// ウォークスルーのアニメーション画像
    /// </summary>
    public class GIFImage : Image
    {
        public GIFImage()
        {
            IsAnimationPlaying = true;
        }
    }
}
