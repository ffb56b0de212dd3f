/*
 * An Image that sets its own height request from its allocated width and the source image's
 * proportions. Other code must store those proportions in ImageWidth and ImageHeight. It also
 * forwards taps as a Tapped event and raises SizeAllocated after every size allocation.
 */
using System;
using Microsoft.Maui.Controls;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// 横幅に合わせて画像の縦横比で高さを決める画像
    /// (Android側は FitImageRenderer が読み込んだ画像のサイズを ImageHeight/ImageWidth に入れる)
    /// </summary>
    public class FitImage : Image
    {
        /// <summary>画像本来の高さ</summary>
        public int ImageHeight { get; set; }

        /// <summary>画像本来の幅</summary>
        public int ImageWidth { get; set; }

        /// <summary>タップ</summary>
        public event EventHandler Tapped;

        /// <summary>サイズ確定</summary>
        public event EventHandler SizeAllocated;

        public FitImage()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => Tapped?.Invoke(this, e);
            GestureRecognizers.Add(tap);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // 横幅 × 画像の縦横比 を高さにする
            if (width > 0 && ImageWidth > 0 && ImageHeight > 0)
            {
                // Example: width 360 with ImageWidth 1200 and ImageHeight 600 gives 360 * 600 /
                // 1200 = 180. Because width is a double, the arithmetic is floating-point and
                // nothing is truncated.
                double fitHeight = width * ImageHeight / ImageWidth;
                // Setting HeightRequest triggers another layout pass, so skipping equal values
                // stops the method from re-requesting the same height.
                if (HeightRequest != fitHeight)
                {
                    HeightRequest = fitHeight;
                }
            }
            // Raised even when the dimensions are unknown, so listeners must not assume the height
            // was adjusted.
            SizeAllocated?.Invoke(this, EventArgs.Empty);
        }
    }
}
