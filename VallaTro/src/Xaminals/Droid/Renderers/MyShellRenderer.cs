/*
 * Android shell renderer that keeps the MyShell being rendered and connects it to the custom item
 * and flyout renderers. Each item renderer receives the shell's callbacks for section changes, tab
 * selection, tab images and appear or disappear, and the shell receives that renderer's
 * ResetImages as its ResetImagesDelege.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Google.Android.Material.BottomNavigation;

namespace Xaminals.Droid.Renderers
{
    public class MyShellRenderer : Microsoft.Maui.Controls.Handlers.Compatibility.ShellRenderer
    {
        private VallaTro.UI.Views.MyShell _MyShell { get; set; }

        Android.Content.Context _AndroidContext;

        protected override void OnElementSet(Microsoft.Maui.Controls.Shell shell)
        {
            // Null when the shell is not a MyShell; CreateShellItemRenderer reads its members, so
            // this renderer expects a MyShell.
            _MyShell = shell as VallaTro.UI.Views.MyShell;
            base.OnElementSet(shell);
        }


        protected override Microsoft.Maui.Controls.Platform.Compatibility.IShellItemRenderer CreateShellItemRenderer(Microsoft.Maui.Controls.ShellItem shellItem)
        {
            var renderer = new MyShellItemRenderer(this)
            {
                OnShellSectionChangedFunc = _MyShell.OnShellSectionChanged,
                OnBottomItemSelected      = _MyShell.OnBottomItemSelected,
                GetImageAt = _MyShell.GetImageAt,
                ShellOnAppear = _MyShell.ShellOnAppear,
                ShellOnDisappear = _MyShell.ShellOnDisappear,
            };
            // Each new item renderer overwrites this delegate, so ResetImagesDelege points at the
            // most recently created renderer.
            _MyShell.ResetImagesDelege = renderer.ResetImages;
            return renderer;
        }

        protected override Microsoft.Maui.Controls.Platform.Compatibility.IShellFlyoutRenderer CreateShellFlyoutRenderer() => new MyShellFlyoutRenderer(this, AndroidContext);
    }
}
