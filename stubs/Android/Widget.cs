// Stand-in for Android (Mono.Android): Toast (a short message at the bottom of the screen) and Paint (text measuring).
using System;
using Android.Content;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        /// <summary>The device program prints every toast shown.</summary>
        public static Action<string> Shown;

        private string text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };

        public void Show() => Shown?.Invoke(text);
    }
}

namespace Android.Graphics
{
    public class Paint : Java.Lang.Object
    {
        public float TextSize { get; set; } = 12f;

        /// <summary>Line height for the text size (ascent + descent + leading of a standard font).</summary>
        public float FontSpacing => TextSize * 1.17f;

        /// <summary>Advance width: full-width (CJK, kana, full-width forms) = text size, others by a proportional table.</summary>
        public float MeasureText(string text)
        {
            float width = 0;
            foreach (var c in text ?? "")
            {
                if (c >= 0x1100 && (c <= 0x115F || (c >= 0x2E80 && c <= 0xA4CF) || (c >= 0xAC00 && c <= 0xD7A3) || (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFE30 && c <= 0xFE4F) || (c >= 0xFF00 && c <= 0xFF60) || (c >= 0xFFE0 && c <= 0xFFE6)))
                    width += TextSize;
                else if ("il.,:;'|!".IndexOf(c) >= 0)
                    width += TextSize * 0.25f;
                else if (c == ' ' || "fjrt()[]".IndexOf(c) >= 0)
                    width += TextSize * 0.33f;
                else if (char.IsUpper(c) || c == 'm' || c == 'w')
                    width += TextSize * 0.7f;
                else
                    width += TextSize * 0.55f;
            }
            return width;
        }
    }
}
