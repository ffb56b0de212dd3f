// Stand-in for Android (Mono.Android): Toast (a short message at the bottom of the screen), the widgets that the app's
// renderers and handlers make (plain: they keep their values and draw nothing), Paint (text measuring), colours,
// bitmaps (named by their resource, never decoded) and drawables.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;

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

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        public Color HintTextColor { get; private set; }
        public GravityFlags Gravity { get; set; }
        public InputTypes InputType { get; set; }
        public float TextSize { get; set; } = 14;
        public float LetterSpacing { get; set; }

        public void SetHintTextColor(Color color) => HintTextColor = color;
        public void SetRawInputType(InputTypes type) => InputType = type;
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public Drawable Drawable { get; private set; }
        public Color ColorFilter { get; private set; }

        public void SetImageBitmap(Bitmap bitmap) => Drawable = bitmap == null ? null : new BitmapDrawable(bitmap);
        public void SetImageResource(int resId) => SetImageBitmap(BitmapFactory.DecodeResource(Resources, resId));
        public void SetColorFilter(Color color) => ColorFilter = color;
    }

    public class AbsListView : ViewGroup
    {
        public AbsListView(Context context) : base(context) { }

        public int FirstVisiblePosition { get; set; }
        public event EventHandler<ScrollEventArgs> Scroll;

        public class ScrollEventArgs : EventArgs
        {
            public int FirstVisibleItem { get; set; }
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 0x1,
        TextFlagNoSuggestions = 0x80000,
    }
}

namespace Android.Graphics
{
    public readonly struct Color
    {
        private readonly int argb;

        public Color(int argb) { this.argb = argb; }

        public static Color Transparent => new Color(0);
        public static Color Rgb(int red, int green, int blue) => new Color(unchecked((int)0xFF000000) | red << 16 | green << 8 | blue);
        public static explicit operator int(Color color) => color.argb;
        public int ToArgb() => argb;
    }

    /// <summary>A bitmap, never decoded: it knows only where it came from (a drawable's name, or "stream").</summary>
    public sealed class Bitmap : Java.Lang.Object
    {
        private readonly string source;

        internal Bitmap(string source) { this.source = source; }

        public override string ToString() => source;
    }

    public static class BitmapFactory
    {
        /// <summary>Null for an unknown resource id, as on Android.</summary>
        public static Bitmap DecodeResource(Resources res, int id) => res.NameOf(id) is string name ? new Bitmap(name) : null;
        public static Task<Bitmap> DecodeResourceAsync(Resources res, int id) => Task.FromResult(DecodeResource(res, id));
        public static Task<Bitmap> DecodeStreamAsync(Stream stream) => Task.FromResult(stream == null ? null : new Bitmap("stream"));
    }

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

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        /// <summary>-1: no intrinsic size (nothing is decoded here).</summary>
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }

        public Bitmap Bitmap { get; }
    }

    public class GradientDrawable : Drawable
    {
        public int Color { get; private set; }

        public void SetColor(int argb) => Color = argb;
    }
}
