/*
 * Popup that shows a coupon page in a web view. The address is the user's base URL plus the given
 * path, passed through a screen-transition wrapper. A failed navigation shows an alert, and the
 * busy indicator clears after every navigation.
 */
using VallaTro.Models;

namespace VallaTro.UI.Pages;

public partial class UseCouponPopUp : Mopups.Pages.PopupPage
{
    public UseCouponPopUpViewModel ViewModel { get; set; }
    double height = DeviceDisplay.Current.MainDisplayInfo.Height / DeviceDisplay.Current.MainDisplayInfo.Density;

    public UseCouponPopUp( string url)
    {
        InitializeComponent();
        ViewModel = UseCouponPopUpViewModel.NewInstance();
        this.BindingContext = ViewModel;

        SetupIos();

        xWebview.Source = Utils.TeldaVoGetScreenTransitionUrlWrapper(App.Instance.userItem.Br_url_w_sp + url);

        xWebview.Navigated += async (s, e) =>
        {
            if (e.Result != WebNavigationResult.Success)
            {
                await this.DisplayAlert(string.Empty, Resx.Translator.Instance["RCAPI_020"], null, Resx.Translator.Instance["btn_close"]);
            }

            ViewModel.IsIndicatorActive = false;
        };
    }

    private void ImageButton_Clicked(object sender, System.EventArgs e)
    {
        // Closes every open popup, not just this one.
        Mopups.Services.MopupService.Instance.PopAllAsync();
    }

    private void SetupIos() 
    { 
    }
}
