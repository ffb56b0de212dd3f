/*
 * Dismisses the top popup with animation when tapped, and clears the shell's flyout-presented flag
 * whenever the page disappears.
 */
using Mopups.Services;
using VallaTro.Resx;
using VallaTro.UI.Views;
namespace VallaTro.UI.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FlyoutPageAndroid
{
    public FlyoutPageAndroid()
    {
        InitializeComponent();
    }

    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        MopupService.Instance.PopAsync(true);
    }
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        MyShell.Instance.FlyoutIsPresented = false;
    }

}
