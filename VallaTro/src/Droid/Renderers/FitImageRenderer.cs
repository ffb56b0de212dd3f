/*
 * Image renderer that keeps a failed bitmap load from escaping and copies the loaded drawable's
 * pixel size back onto the FitImage element. TryUpdateBitmap wraps the base update, and each later
 * property change reads the native drawable's intrinsic size.
 */
using Android.Content;
using Android.Graphics;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Android.Runtime;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Compatibility;
using Microsoft.Maui.Controls.Handlers.Compatibility;
using Microsoft.Maui.Controls.Platform;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using VallaTro.UI.Views;

namespace VallaTro.Droid.Renderers
{
    public class FitImageRenderer : ImageRenderer
    {
        public FitImageRenderer(Context context) : base(context)
        {
        }

        protected override async Task TryUpdateBitmap(Image previous = null)
        {
            try
            {
                // Any exception from the base load is logged as a warning instead of propagating,
                // and the finally block clears the element's loading flag so a failed load does
                // not leave it marked as loading.
                await base.UpdateBitmap(previous).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                AppLog.Log.Warn($"{nameof(ImageRenderer)} Error loading image: {ex}");
            }
            finally
            {
                ((IImageController)Element)?.SetIsLoading(false);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            //imageSize 更新
            if (Control != null && Control.Drawable != null)
            {
                try
                {
                    // Runs after every property change once a drawable exists; the cast to
                    // FitImage throws if the element is another Image type, which the catch below
                    // logs.
                    int imageHeight = this.Control.Drawable.IntrinsicHeight;
                    int imageWidth = this.Control.Drawable.IntrinsicWidth;

                    ((FitImage)Element).ImageHeight = imageHeight;
                    ((FitImage)Element).ImageWidth = imageWidth;
                }
                catch (Exception ex)
                {
                    AppLog.Log.Debug($"{ex}", "OnElementPropertyChanged");
                }

            }

        }

    }
}
