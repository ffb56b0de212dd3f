/*
 * Android shell flyout renderer that lets the base class attach the flyout, then moves the
 * drawer's first child view to the end edge.
 */
using Android.Content;
using Android.Views;
using AndroidX.DrawerLayout.Widget;
using Microsoft.Maui.Controls.Platform.Compatibility;
using View = Android.Views.View;

namespace Xaminals.Droid.Renderers
{
    public class MyShellFlyoutRenderer : ShellFlyoutRenderer
    {
        public MyShellFlyoutRenderer(IShellContext shellContext, Context context) : base(shellContext, context)
        {
        }

        protected override void AttachFlyout(IShellContext context, View content)
        {
            base.AttachFlyout(context, content);

            // The first child's width and height are copied into new DrawerLayout.LayoutParams;
            // End gravity means the right side in left-to-right layouts and the left side in
            // right-to-left layouts.
            var shellView = GetChildAt(0);

            var lpOld = shellView.LayoutParameters;
            shellView.LayoutParameters = new DrawerLayout.LayoutParams(lpOld.Width, lpOld.Height)
            {
                Gravity = (int)GravityFlags.End
            };
        }
    }
}
