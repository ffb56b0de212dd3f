// Stand-in for the app's Android shell renderers (Xaminals/Droid/Renderers/MyShellRenderer.cs, MyShellItemRenderer.cs, left
// out of the build): a bottom tab selection goes through MyShell.OnBottomItemSelected (false = not selected), and the
// shell item's fragment runs MyShell.ShellOnAppear when it is shown or resumed, ShellOnDisappear when paused.
using Microsoft.Maui.Controls;
using Microsoft.Maui.StandIn;
using VallaTro.UI.Views;

static class ShellRenderer
{
    public static void Install()
    {
        var tap = Host.TapHook;
        Host.TapHook = t => t is ShellSection s && s.Parent is ShellItem && Shell.Current is MyShell shell
            ? !shell.OnBottomItemSelected(s.Title) : tap?.Invoke(t) == true;
        var app = Application.Current;
        app.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(Application.MainPage) && app.MainPage is MyShell shell)
                Host.Post(shell.ShellOnAppear);
        };
    }

    public static void Resumed() { if (Shell.Current is MyShell shell) shell.ShellOnAppear(); }

    public static void Paused() { if (Shell.Current is MyShell shell) shell.ShellOnDisappear(); }
}
