/*
 * Android handler for a MAUI Entry that creates an AppCompat edit text, restyles it once the
 * handler connects, and disposes it on disconnect, after the base teardown.
 */
using AndroidX.AppCompat.Widget;
using Android.Graphics.Drawables;
using Microsoft.Maui.Handlers;
using Android.Graphics;
using Android.Text;
using Android.Views;
using AWidget = Android.Widget;
using Color = Android.Graphics.Color;
using Microsoft.Maui;

namespace VallaTro.Platforms.Android.Renderers
{
    internal class CustomEntryRender : EntryHandler
    {
        protected override AppCompatEditText CreatePlatformView()
        {
            return new AppCompatEditText(this.Context);
        }

        protected override void ConnectHandler(AppCompatEditText platformView)
        {
            base.ConnectHandler(platformView);

            // A solid transparent drawable replaces the widget's default background.
            var gd = new GradientDrawable();
            gd.SetColor((int)Color.Transparent);
            platformView.SetBackgroundDrawable(gd);

            platformView.SetRawInputType(InputTypes.TextFlagNoSuggestions);
            // Android takes these values in raw pixels, in the order left, top, right, bottom, so
            // the bottom gets no padding.
            platformView.SetPadding(15, 15, 15, 0);
            platformView.Gravity = GravityFlags.CenterVertical;
            platformView.InputType = InputTypes.ClassText;
            platformView.TextSize = 14;
            platformView.LetterSpacing = 0.10f;
        }

        protected override void DisconnectHandler(AppCompatEditText platformView)
        {
            base.DisconnectHandler(platformView);
            // Base teardown runs first, while the view is still usable.
            platformView.Dispose();
        }
    }
}
