/*
 * Small Android services: a persisted device ID, a keyboard hook that does nothing, text
 * measurement with Android Paint, and a Braze content card refresh.
 */
using Com.Braze;
using VallaTro.Service;
using Application = Android.App.Application;
using Paint = Android.Graphics.Paint;

namespace VallaTro.Platforms.Android.Service
{
    /// <summary>
    /// 端末ID（初回に採番して保存）
    /// </summary>
    public class GetDeviceID : IGetDeviceID
    {
        public string GetDeviceIDMethod()
        {
            var id = Preferences.Get("DEVICEID", "");
            if (string.IsNullOrEmpty(id))
            {
                // The 32-character hex GUID is cut to its first 16 characters and saved under
                // DEVICEID, so later calls return the same value.
                id = Guid.NewGuid().ToString("N").Substring(0, 16);
                Preferences.Set("DEVICEID", id);
            }
            return id;
        }
    }

    /// <summary>
    /// ソフトキーボードを閉じる（この端末にはソフトキーボードが無いので何もしない）
    /// </summary>
    public class KeyboardService : IKeyboardService
    {
        public void HideKeyboard()
        {
        }
    }

    /// <summary>
    /// 文字列の表示サイズ
    /// </summary>
    public class CalculateTextWidth : ICalculateTextWidth
    {
        public float calculateWidth(string text, float fontSize)
        {
            // Measures width in pixels, using fontSize as Paint.TextSize.
            return new Paint { TextSize = fontSize }.MeasureText(text);
        }

        public double MeasureTextSize(string text, double width, int fontSize, string fontName)
        {
            var paint = new Paint { TextSize = fontSize };
            // The line count is text width over the given width, rounded up and never below 1.
            // Text 250 wide in width 100 gives 3 lines; empty text gives 1. The height returned is
            // lines times FontSpacing.
            var lines = Math.Max(1, (int)Math.Ceiling(paint.MeasureText(text) / width));
            return lines * paint.FontSpacing;
        }
    }

    /// <summary>
    /// Braze コンテンツカードの再取得
    /// </summary>
    public class ContentCardUpdate : IContentCardUpdate
    {
        public void UpdateContent()
        {
            Braze.GetInstance(Application.Context).RequestContentCardsRefresh();
        }
    }
}
