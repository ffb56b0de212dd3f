/*
 * Extends the compatibility Android image renderer in two ways. Errors while loading the bitmap
 * are logged as warnings and do not propagate. After each element property change, if a drawable
 * is already loaded, the native view's minimum width and height are set from the element's
 * WidthRequest and HeightRequest.
 */
using VallaTro.AppLog;
using Android.Content;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace VallaTro.Platforms.Android.Renderers
{
    internal class ImageViewRenderer : ImageRenderer
    {
        public ImageViewRenderer(Context context) : base(context)
        {
        }

        protected override async Task TryUpdateBitmap(Image previous = null)
        {
            try
            {
                // Because of ConfigureAwait(false), code after the await may resume off the UI
                // thread, and only the log call runs there.
                await base.UpdateBitmap(previous).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.Warn($"{nameof(ImageRenderer)} Error loading image: {ex}");
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (Control != null)
            {
                if (Control.Drawable == null) return;

                try
                {
                    var image = Element;

                    // Post queues the resize on the view's UI thread message queue. The lambda
                    // uses the element captured just before posting.
                    Control.Post(() =>
                    {
                        // The cast truncates, so a WidthRequest of 120.7 becomes a minimum of 120
                        // pixels.
                        Control.SetMinimumWidth((int)image.WidthRequest);
                        Control.SetMinimumHeight((int)image.HeightRequest);
                    });
                }
                catch (Exception ex)
                {
                    Log.Debug($"{ex}");
                }
            }
        }
    }
}
