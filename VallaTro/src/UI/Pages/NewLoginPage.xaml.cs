/*
 * Builds the login screen: the constructor binds a fresh NewLoginViewModel, optionally has it
 * check the existing login state, and then starts two independent setup steps. SetImage probes the
 * server with a HEAD request and shows either the remote welcome image or a local placeholder,
 * while SetUI adjusts fonts and margins by platform and pixel size. Page lifecycle hooks record
 * analytics events on appearing and reset the view model's busy state on disappearing. Enter in
 * the input field hands control to the view model.
 */
using Mopups.Services;
using VallaTro.UI.Views;
using VallaTro.AppLog;
using Newtonsoft.Json.Linq;

namespace VallaTro.UI.Pages
{
    public partial class NewLoginPage : ContentPage
    {
        const string event_login_show = "LOG01_ログイン";
        const string event_login_PV_login = "PV_login";

        private AppShellViewModel shellViewModel;

        public NewLoginViewModel ViewModel { get; set; }

        public NewLoginPage()
        {
            InitializeComponent();
            ViewModel = NewLoginViewModel.NewInstance();
            shellViewModel = new AppShellViewModel();

            // The binding context is set before the setup calls, so bindings resolve against this
            // view model instance.
            BindingContext = ViewModel;

            // The login check runs only when the app-wide flag is set; otherwise the page starts
            // from a blank state.
            if (App.Instance.checkLogin)
            {
                ViewModel.CheckIsLogin();
            }

            // SetImage is async void, so the constructor returns before the network probe finishes
            // and the image is filled in later on the same page.
            SetImage();
            SetUI();
        }
        async void SetImage()
        {
            try
            {
                var url = VallaTro.AppNet.Network.BaseUrl + "coa/apps/img/welcome_img.jpg"; 
                System.Net.HttpWebResponse response = null;
                var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                // A HEAD request only checks that the image exists, without downloading it; a
                // success then lets the Image control load the URL itself.
                request.Method = "HEAD";

                try
                {
                    response = (System.Net.HttpWebResponse)await request.GetResponseAsync();
                    UrlImage.Source = url;
                }
                catch (System.Net.WebException)
                {
                    UrlImage.Source = ImageSource.FromFile("noimage");

                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        UrlImage.HeightRequest = 150;
                    }
                }
                finally
                {
                    // The response is closed whether or not the probe succeeded, so the connection
                    // is released.
                    if (response != null)
                        response.Close();
                }
            }
            catch (Exception ex)
            {
                AppLog.Log.Debug($"{ex}");
            }
        }

        void OnEnterPressed(object sender, EventArgs e)
        {
            // Unfocusing first dismisses the keyboard before the view model handles the submitted
            // text.
            inputText.Unfocus();
            ViewModel.EnterClicked();
        }

        void SetUI()
        {
            var display = DeviceDisplay.MainDisplayInfo;

            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // This is the smallest iOS size tier, which compacts text and bars. Larger iOS
                // screens only change the key icon margin.
                if (display.Width <= 640 && display.Height <= 1136)
                {
                    titleText.FontSize = 22;
                    guideText.Margin = new Thickness(-10, 0, -10, 0);
                    xGuideTextFrame.Margin = new Thickness(-5, 0, -5, 0);
                    guideText1.FontSize = 13;
                    guideText2.FontSize = 13;
                    guidebartext.FontSize = 13;
                    guidebar1.WidthRequest = 60;
                    guidebar2.WidthRequest = 60;
                    inputText.FontSize = 13;
                    keyIcon.Margin = new Thickness(10, 0);
                    xOneTimeLabel.FontSize = 13;
                    xGrid.HeightRequest = 130;
                }
                else if (display.Width <= 828 && display.Height <= 1792)
                {
                    keyIcon.Margin = new Thickness(10, 0);
                }
                else
                {
                    keyIcon.Margin = new Thickness(15, 0);
                }
            }
            else if (DeviceInfo.Name.Equals("F-04K"))
            {
                guideText.FontSize = 12;
                guideText1.FontSize = 13;
                guideText2.FontSize = 13;
            }
            else if (display.Width <= 768 && display.Height <= 1280)
            {
                keyIcon.Margin = new Thickness(0, 0, 10, 0);
            }
            else if (display.Width <= 800 && display.Height <= 1280)
            {
                keyIcon.Margin = new Thickness(0, 0, 30, 0);
            }
            else if (display.Width <= 828 && display.Height <= 1792)
            {
                keyIcon.Margin = new Thickness(0, 0, 10, 0);
            }
            else if (display.Width <= 1080 && display.Height <= 1920)
            {
                keyIcon.Margin = new Thickness(0, 0, 10, 0);
            }
            else if (display.Width <= 1080 && display.Height <= 2160)
            {
                keyIcon.Margin = new Thickness(0, 0, 15, 0);
            }
            else if (display.Width <= 1200 && display.Height <= 1920)
            {
                keyIcon.Margin = new Thickness(0, 0, 30, 0);
            }
            else if (display.Width <= 1440 && display.Height <= 2560)
            {
                keyIcon.Margin = new Thickness(0, 0, 15, 0);
            }
            else if (display.Width <= 1600 && display.Height <= 2560)
            {
                keyIcon.Margin = new Thickness(0, 0, 50, 0);
            }
            else
            {
                // This is reached for sizes above every tier, such as 1440x3040, which gets 15. A
                // wide screen no taller than 1792 keeps its XAML margin.
                if (display.Height > 1792)
                {
                    keyIcon.Margin = new Thickness(0, 0, 15, 0);
                }
            }
        }

        protected override void OnAppearing()
        {
            // The two events pass different MethodBraze/MethodFirebase options, so each is sent
            // through a different analytics pairing.
            DebugLogSend.Log(event_login_show, null, MethodBraze.empty, MethodFirebase.logEvent);
            DebugLogSend.Log(event_login_PV_login, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
            inputText.Focused += inputText_Focused;
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                MyShell.RunCustomScheme();
            }
        }

        protected override void OnDisappearing()
        {
            // Clearing the busy flag on leaving lets the page accept input again when it is shown
            // later.
            ViewModel.ResetBusy();
            base.OnDisappearing();
        }

        void inputText_Focused(object sender, FocusEventArgs e)
        {
        }

        void inputText_UnFocused(object sender, FocusEventArgs e)
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // On iOS, losing focus moves the page content back to its original vertical
                // position.
                Content.TranslationY = 0;
            }
        }
    }
}
