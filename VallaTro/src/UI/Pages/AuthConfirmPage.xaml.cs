/*
 * Shows a popup that asks whether to turn on device authentication, and records the answer. The
 * constructor logs the page view and binds an AuthConfirmViewModel, whose Thickness and height
 * properties choose layout values from the platform and the main display size each time they are
 * read. Choosing "use" checks IAuthenticationService availability. If it is available, the handler
 * stores AUTH_METHOD_A and enables device auth; if not, it shows a platform alert and reverts the
 * choice. Choosing "not use" disables device auth and reverts. A revert goes through the
 * AuthSettingViewModel when one was passed in, otherwise AUTH_METHOD_B is written to Preferences,
 * and both button handlers finish by calling closePage.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Mopups.Services;
using VallaTro.Service;
using Mopups.Pages;
using VallaTro.AppLog;
using VallaTro.AppNet;
using VallaTro.Resx;

namespace VallaTro.UI.Pages
{
    public partial class AuthConfirmPage : PopupPage
    {
        /// <summary>
        /// Event names passed to DebugLogSend. The PV constant marks the page view logged in the
        /// constructor; the EV constant marks each recorded choice, with the value stored under
        /// key_device_auth.
        /// </summary>
        private const string event_pv_device_auth = "PV_device_auth";
        private const string event_ev_device_auth = "EV_device_auth";
        private const string key_device_auth = "device_auth";
        /// <summary>
        /// Optional caller view model. When it is null, the auth method is written straight to
        /// Preferences under "AUTH_METHOD" instead of through the view model.
        /// </summary>
        private AuthSettingViewModel authSettingViewModel;
        /// <summary>
        /// Both parameters are optional. showin is logged as its own event name with the
        /// MethodBraze.empty and MethodFirebase.logEvent selectors, while the page-view event uses
        /// the reverse pair, MethodBraze.logCustomEvent and MethodFirebase.empty.
        /// </summary>
        public AuthConfirmPage(AuthSettingViewModel authSettingViewModel = null, string showin = null)
        {
            InitializeComponent();
            this.authSettingViewModel = authSettingViewModel;
            authConfirmViewModel = AuthConfirmViewModel.NewInstance();
            BindingContext = authConfirmViewModel;
            DebugLogSend.Log(showin, null, MethodBraze.empty, MethodFirebase.logEvent);
            DebugLogSend.Log(event_pv_device_auth, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
        }

        /// <summary>
        /// Decline handler. It first switches device auth off with Settings.SetDeviceAuth(false),
        /// then runs the shared decline path, passing false so no auth-available dialog follows the
        /// close.
        /// </summary>
        void NotUseButton_Clicked(System.Object sender, System.EventArgs e)
        {
            Settings.SetDeviceAuth(false);
            NotUseButton_Clicked(false);
        }

        /// <summary>
        /// Shared decline path. It logs the EV event with the string Settings.GetDeviceAuth returns
        /// for false, resets the auth method, then closes. The parameter defaults to false, and the
        /// only shown caller passes false.
        /// </summary>
        private void NotUseButton_Clicked(bool showAuthAvailableDialog = false)
        {
            DebugLogSend.Log(event_ev_device_auth, new Dictionary<string, string> {
                {key_device_auth, Settings.GetDeviceAuth(false) }
            }, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
            if (authSettingViewModel != null)
            {
                // With a caller view model, InitializeCommand(null) is relied on to restore its
                // state. Without one, the method is set to AUTH_METHOD_B directly.
                authSettingViewModel.InitializeCommand(null);
            }
            else
            {
                Preferences.Set("AUTH_METHOD", "AUTH_METHOD_B");
            }
            // closePage is async void and is not awaited, so this method returns before the popup
            // has been popped.
            closePage(showAuthAvailableDialog);
        }

        /// <summary>
        /// Runs after either choice. Any exception from the navigation stack, the data load,
        /// PopAsync or the dialog is caught and written with Log.Debug. If popping fails, the
        /// dialog is skipped.
        /// </summary>
        private async void closePage(bool showAuthAvailableDialog = false)
        {
            try
			{
                // Scans a list copy of the main page's navigation stack. A match is made on each
                // page's ToString text, which is its type name unless overridden. The break means
                // Network.getFirstAllData(false) runs at most once, even if several pages match.
                List<Page> pages = Application.Current.MainPage.Navigation.NavigationStack.ToList();

                for (int i = 0; i < pages.Count; i++)
                {
                    if (pages[i] != null && pages[i].ToString().Contains("NewLoginPage"))
                    {
                        Network.getFirstAllData(false);
                        break;
                    }
                }

                // PopAsync(true) removes the topmost popup with animation. Only after this awaited
                // pop completes is the auth-available dialog requested.
                await MopupService.Instance.PopAsync(true);

                if (showAuthAvailableDialog)
				{
                    App.Instance.AuthAvailableDialog();
				}
            }
            catch (System.Exception ex)
            {
				Log.Debug($"{ex}");
            }
        }

        /// <summary>
        /// Starts the async work without awaiting it, so the click handler returns at once.
        /// Exceptions thrown inside the try are logged in UseButton_ClickedAsync.
        /// </summary>
        private void UseButton_Clicked(System.Object sender, System.EventArgs e)
        {
            UseButton_ClickedAsync();
        }

        /// <summary>
        /// The EV event is logged with the value for true before availability is known. If the
        /// service turns out to be unavailable, a second EV event with the value for false follows.
        /// </summary>
        private async void UseButton_ClickedAsync()
        {
            DebugLogSend.Log(event_ev_device_auth, new Dictionary<string, string> {
                {key_device_auth, Settings.GetDeviceAuth(true) }
            }, MethodBraze.logCustomEvent, MethodFirebase.logEvent);

            bool showAuthAvailableDialog = false;

			try
			{
                // DependencyService resolves the registered IAuthenticationService. Its
                // IsAvailable result picks between the enabling branch and the fallback branch.
                var authService = DependencyService.Get<IAuthenticationService>();
                if (authService.IsAvailable())
                {
                    // Mirrors the decline path: the view model's Auth_Method is set when a view
                    // model is present, otherwise Preferences is written directly.
                    if (authSettingViewModel != null)
                    {
                        authSettingViewModel.Auth_Method = "AUTH_METHOD_A";
                    }
                    else
                    {
                        Preferences.Set("AUTH_METHOD", "AUTH_METHOD_A");
                    }

                    Settings.SetDeviceAuth(true);
                    // The flag is set only after enabling has finished. An exception earlier in
                    // the try leaves it false, so closePage skips the dialog.
                    showAuthAvailableDialog = true;
                }
                else
                {
                    string strAlert = "";
                    // The alert text comes from Translator under Auth_Alert_Android or
                    // Auth_Alert_iOS. Any platform other than Android gets the iOS text.
                    if (DeviceInfo.Platform == DevicePlatform.Android)
                    {
                        strAlert = Translator.Instance["Auth_Alert_Android"];
                    }
                    else
                    {
                        strAlert = Translator.Instance["Auth_Alert_iOS"];
                    }
                    // App.Instance.isShowingAlert is shared across the app. If another alert is
                    // already marked as showing, this alert is skipped entirely. Otherwise the
                    // flag stays set until the user closes this one.
                    if (!App.Instance.isShowingAlert)
                    {
                        App.Instance.isShowingAlert = true;
                        await Application.Current.MainPage.DisplayAlert(null, strAlert, Translator.Instance["btn_close"]);
                        App.Instance.isShowingAlert = false;
                    }

                    DebugLogSend.Log(event_ev_device_auth, new Dictionary<string, string> {
                        {key_device_auth, Settings.GetDeviceAuth(false) }
                    }, MethodBraze.logCustomEvent, MethodFirebase.logEvent);

                    // Same reset as the decline path, but Settings.SetDeviceAuth is not called
                    // here.
                    if (authSettingViewModel != null)
                    {
                        authSettingViewModel.InitializeCommand(null);
                    }
                    else
                    {
                        Preferences.Set("AUTH_METHOD", "AUTH_METHOD_B");
                    }
                }
			}
			catch (Exception ex)
			{
				Log.Debug($"{ex}");
			}

            // Reached after either branch and after a caught exception. A true flag makes
            // closePage show the auth-available dialog once the popup is popped.
            closePage(showAuthAvailableDialog);
        }

        /// <summary>
        /// Set once in the constructor and used as the page's BindingContext.
        /// </summary>
        public AuthConfirmViewModel authConfirmViewModel { get; set; }
    }

    /// <summary>
    /// Layout values for the popup. Thickness arguments are left, top, right, bottom. Each getter
    /// writes the value it picks into its backing field before returning it, except where
    /// Padding_Category and HeightRequest_Category return a value directly.
    /// </summary>
    public class AuthConfirmViewModel : CouponBaseViewModel
    {
        private Thickness _Padding_Image = new Thickness(0, 18, 0, 0);
        public Thickness Padding_Image
        {
            get
            {
                // MainDisplayInfo Width and Height are in pixels. Android example: a 1080x2340
                // display takes the first branch, bottom 5; 1080x2500 takes the second, bottom 6;
                // 1200x2600 takes the third, bottom 5.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    _Padding_Image = new Thickness(0, 18, 0, 6);
                }
                else
                {
                    var screenMetrics = DeviceDisplay.MainDisplayInfo;
                    if (screenMetrics.Width <= 1080 && screenMetrics.Height <= 2400) //  FireSimulator width: 1080 / height: 2400
                    {
                        _Padding_Image = new Thickness(0, 18, 0, 5);
                    }
                    else if (screenMetrics.Width <= 1080 && screenMetrics.Height <= 2520) //  FireSimulator width: 1080 / height: 2520
                    {
                        _Padding_Image = new Thickness(0, 18, 0, 6);
                    }
                    else if (screenMetrics.Width <= 1440) //  FireSimulator width: 1440 / height: 2960
                    {
                        _Padding_Image = new Thickness(0, 18, 0, 5);
                    }
                    else
                    {
                        _Padding_Image = new Thickness(0, 18, 0, 5);
                    }
                }
                return _Padding_Image;
            }
            set
            {
                _Padding_Image = value;
                OnPropertyChanged("Padding_Image");
            }
        }

        private Thickness _Padding_Text = new Thickness(0, 30, 0, 20);
        public Thickness Padding_Text
        {
            get
            {
                // Same screen tests as Padding_Image. A 1080x2500 Android display gets bottom 26,
                // like iOS; other Android sizes get 20.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    _Padding_Text = new Thickness(0, 30, 0, 26);
                }
                else
                {
                    var screenMetrics = DeviceDisplay.MainDisplayInfo;
                    if (screenMetrics.Width <= 1080 && screenMetrics.Height <= 2400) //  FireSimulator width: 1080 / height: 2400
                    {
                        _Padding_Text = new Thickness(0, 30, 0, 20);
                    }
                    else if (screenMetrics.Width <= 1080 && screenMetrics.Height <= 2520) //  FireSimulator width: 1080 / height: 2520
                    {
                        _Padding_Text = new Thickness(0, 30, 0, 26);
                    }
                    else if (screenMetrics.Width <= 1440) //  FireSimulator width: 1440 / height: 2960
                    {
                        _Padding_Text = new Thickness(0, 30, 0, 20);
                    }
                    else
                    {
                        _Padding_Text = new Thickness(0, 30, 0, 20);
                    }
                }
                return _Padding_Text;
            }
            set
            {
                _Padding_Text = value;
                OnPropertyChanged("Padding_Text");
            }
        }

        private Thickness _Padding_Label = new Thickness(0, 0, 0, 0);
        public Thickness Padding_Label
        {
            get
            {
                // Only the smallest Android tier adds top space, 8. iOS adds 5 at the bottom, and
                // all other Android sizes get zero.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    _Padding_Label = new Thickness(0, 0, 0, 5);
                }
                else
                {
                    var screenMetrics = DeviceDisplay.MainDisplayInfo;
                    if (screenMetrics.Width <= 1080 && screenMetrics.Height <= 2400) //  FireSimulator width: 1080 / height: 2400
                    {
                        _Padding_Label = new Thickness(0, 8, 0, 0);
                    }
                    else if (screenMetrics.Width <= 1080 && screenMetrics.Height <= 2520) //  FireSimulator width: 1080 / height: 2520
                    {
                        _Padding_Label = new Thickness(0, 0, 0, 0);
                    }
                    else if (screenMetrics.Width <= 1440) //  FireSimulator width: 1440 / height: 2960
                    {
                        _Padding_Label = new Thickness(0, 0, 0, 0);
                    }
                    else
                    {
                        _Padding_Label = new Thickness(0, 0, 0, 0);
                    }
                }
                return _Padding_Label;
            }
            set
            {
                _Padding_Label = value;
                OnPropertyChanged("Padding_Label");
            }
        }

        private Thickness _Padding_Button = new Thickness(5, 30, 5, 18);
        public Thickness Padding_Button
        {
            get
            {
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    _Padding_Button = new Thickness(5, 30, 5, 24);
                }
                else
                {
                    var screenMetrics = DeviceDisplay.MainDisplayInfo;
                    // The int casts truncate, so a width of 1080.9 still passes the 1080 tests.
                    // Every Android tier currently yields bottom 20, against 24 on iOS.
                    int width = (int)screenMetrics.Width;
                    int height = (int)screenMetrics.Height;
                    if (width <= 1080 && height <= 2400) //  FireSimulator width: 1080 / height: 2400
                    {
                        _Padding_Button = new Thickness(5, 30, 5, 20);
                    }
                    else if (width <= 1080 && height <= 2520) //  FireSimulator width: 1080 / height: 2520
                    {
                        _Padding_Button = new Thickness(5, 30, 5, 20);
                    }
                    else if (width <= 1440) //  FireSimulator width: 1440 / height: 2960
                    {
                        _Padding_Button = new Thickness(5, 30, 5, 20);
                    }
                    else
                    {
                        _Padding_Button = new Thickness(5, 30, 5, 20);
                    }
                }
                return _Padding_Button;
            }
            set
            {
                _Padding_Button = value;
                OnPropertyChanged("Padding_Button");
            }
        }

        private Thickness _Padding_Category = new Thickness(10, 10, 10, 50);
        public Thickness Padding_Category
        {
            get
            {
                // On iOS, displays up to 1125x2436 or 1170x2532 get top 11 without touching the
                // field. A larger iOS display, such as 1284x2778, returns whatever the field
                // holds: the initial top 10 or a value set earlier.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    var screenMetrics = DeviceDisplay.MainDisplayInfo;
                    int width = (int)screenMetrics.Width;
                    int height = (int)screenMetrics.Height;
                    if (width <= 1125 && height <= 2436)
                    {
                        return new Thickness(10, 11, 10, 50);
                    }
                    else if (width <= 1170 && height <= 2532)
                    {
                        return new Thickness(10, 11, 10, 50);
                    }
                }
                else
                {
                    var screenMetrics = DeviceDisplay.MainDisplayInfo;
                    int width = (int)screenMetrics.Width;
                    int height = (int)screenMetrics.Height;
                    // On Android, up to 1080x2400 gives top 9, and up to 1080x2520 or 1440x2960
                    // gives top 10. A display outside all three tests, such as 1440x3200, falls
                    // through and returns the stored field unchanged.
                    if (width <= 1080 && height <= 2400) //  FireSimulator width: 1080 / height: 2400
                    {
                        _Padding_Category = new Thickness(10, 9, 10, 50);
                    }
                    else if (width <= 1080 && height <= 2520) //  FireSimulator width: 1080 / height: 2520
                    {
                        _Padding_Category = new Thickness(10, 10, 10, 50);
                    }
                    else if (width <= 1440 && height <= 2960) //  FireSimulator width: 1440 / height: 2960
                    {
                        _Padding_Category = new Thickness(10, 10, 10, 50);
                    }
                }
                return _Padding_Category;
            }
            set
            {
                _Padding_Category = value;
                OnPropertyChanged("Padding_Category");
            }
        }

        private int _HeightRequest_Category = 60;
        public int HeightRequest_Category
        {
            get
            {
                // Matching iOS sizes return 60, and matching Android sizes return 70. Sizes
                // outside every test, such as a 1440x3200 Android display, return the field: 60 at
                // start, or a value given through the setter.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    var screenMetrics = DeviceDisplay.MainDisplayInfo;
                    int width = (int)screenMetrics.Width;
                    int height = (int)screenMetrics.Height;
                    if (width <= 1125 && height <= 2436)
                    {
                        return 60;
                    }
                    else if (width <= 1170 && height <= 2532)
                    {
                        return 60;
                    }
                }
                else
                {
                    var screenMetrics = DeviceDisplay.MainDisplayInfo;
                    int width = (int)screenMetrics.Width;
                    int height = (int)screenMetrics.Height;
                    if (width <= 1080 && height <= 2400) //  FireSimulator width: 1080 / height: 2400
                    {
                        return 70;
                    }
                    else if (width <= 1080 && height <= 2520) //  FireSimulator width: 1080 / height: 2520
                    {
                        return 70;
                    }
                    else if (width <= 1440 && height <= 2960) //  FireSimulator width: 1440 / height: 2960
                    {
                        return 70;
                    }
                }
                return _HeightRequest_Category;
            }
            set
            {
                _HeightRequest_Category = value;
                OnPropertyChanged("HeightRequest_Category");
            }
        }
        /// <summary>
        /// Creation is delegated to AuthConfirmModel.NewViewModelInstance. The page calls this from
        /// its constructor before binding.
        /// </summary>
        internal static AuthConfirmViewModel NewInstance()
        {
            return AuthConfirmModel.NewViewModelInstance();
        }
    }
}
