/*
 * Shows a banner layout, inflated from an Android resource, as the native view for HomeBannerView.
 * The inflated view is kept in a static field so later handlers reuse it, and it is detached from
 * its old parent first. When the handler owning that view disconnects, the field is cleared so the
 * next CreatePlatformView inflates a fresh one.
 */
using Android.Runtime;
using Microsoft.Maui.Controls;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Microsoft.Maui.Handlers;
using View = Android.Views.View;
using Microsoft.Maui.Platform;
using VallaTro.Android;

namespace VallaTro.Handlers
{
    public class HomeBannerViewHandler : ViewHandler<UI.Views.HomeBannerView, View>
    {
        private static View View;

        public HomeBannerViewHandler() : base(PropertyMapper)
        {
        }

        protected override View CreatePlatformView()
        {
            // A reused view may still sit in a previous parent, and Android does not let a view
            // have two parents.
            View?.RemoveFromParent();
            var mainActivity = MainActivity.Instance;
            if (View == null)
                View = mainActivity.LayoutInflater.Inflate(Resource.Layout.homePageBanner, null, false);
            return View;
        }

        protected override void ConnectHandler(View platformView)
        {
            base.ConnectHandler(platformView);
        }

        protected override void DisconnectHandler(View platformView)
        {
            // Clears the cache only if it still points at this view, so the view about to be
            // disposed is never handed out again.
            if (View == platformView)
                View = null;
            platformView.Dispose();
            base.DisconnectHandler(platformView);
        }

        public static IPropertyMapper<UI.Views.HomeBannerView, HomeBannerViewHandler> PropertyMapper =
            new PropertyMapper<UI.Views.HomeBannerView, HomeBannerViewHandler>(ViewHandler.ViewMapper);
    }
}
