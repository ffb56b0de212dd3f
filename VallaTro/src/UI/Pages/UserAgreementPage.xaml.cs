/*
 * Shows the terms-of-use page in a web view once a HEAD request confirms the terms URL answers,
 * and logs analytics events for showing, agreeing and declining. On agreement it saves the agreed
 * flag and the location and push permission states, asks for location permission, then leaves the
 * page. With the login flag set, leaving the page replaces the app's main page with a walkthrough;
 * otherwise it closes the common web view page. The constructor sets the view model and binding
 * context before SetPage runs, because SetPage drives the loading indicator through that view
 * model.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Networking;
using VallaTro.AppLog;
using VallaTro.Resx;
using VallaTro.Service;
using VallaTro.UI.Views;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading.Tasks;

namespace VallaTro.UI.Pages
{
    public class UserAgreementViewModel : BaseViewModel
    {
        UserAgreementModel Model = new UserAgreementModel();
		public UserAgreementViewModel() { }
		/// <summary>
		/// Gets its instance from UserAgreementModel instead of calling the public constructor.
		/// </summary>
		internal static UserAgreementViewModel NewInstance()
        {
            return UserAgreementModel.ViewModelInstance();
        }
    }
    public partial class UserAgreementPage : ContentPage
    {
        public bool LoginPageFlg;
        public UserAgreementViewModel ViewModel { get; set; }
        const string event_terms_service_show = "SAT02_規約同意";
        const string key_push_permission = "OS側のPUSH通知許諾";
        const string key_location_permission = "OS側の位置情報許諾";
        const string event_terms_service_agree_disagress = "PV_terms_agree";
        const string event_ev_terms_agree = "EV_terms_agree";
        const string event_term_agree = "term_agree";
        public UserAgreementPage(bool isShowInLoginPage)
        {
            InitializeComponent();
            ViewModel = UserAgreementViewModel.NewInstance();
            BindingContext = ViewModel;
            LoginPageFlg = isShowInLoginPage;
            // Async void, so the constructor returns before the terms are loaded.
            SetPage();
            DebugLogSend.Log(event_terms_service_show, null, MethodBraze.empty, MethodFirebase.logEvent);
            DebugLogSend.Log(event_terms_service_agree_disagress, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
        }

        private async void SetPage()
        {
            // Only the Navigated handler below turns this off again.
            ViewModel.IsIndicatorActive = true;
            string url = await App.DataBase.GetUrl("Terms");
            try
            {
                HttpWebResponse response = null;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                // HEAD checks that the URL answers without downloading the page body.
                request.Method = "HEAD";

                try
                {
                    // HttpWebRequest throws WebException on connection failures and on error
                    // status codes, so reaching the next line means the server answered with
                    // success.
                    response = (HttpWebResponse)await request.GetResponseAsync();

                    xWebview.Source = url;
                    // The handler is attached after Source is set and turns the indicator off when
                    // navigation finishes.
                    xWebview.Navigated += (s, e) => { ViewModel.IsIndicatorActive = false; };
                }
                catch (WebException)
                {
                    // On failure the web view gets no source and the user only sees this alert.
                    await AlertDialog.DisplayAlert(string.Empty, Translator.Instance["RCAPI_020"], Translator.Instance["btn_close"]);
                }
                finally
                {
                    // Closing the response frees its connection whether or not the check passed.
                    if (response != null)
                        response.Close();
                }
            }
            catch (Exception ex)
            {
                Log.Debug($"{ex}");
            }

        }

        private void DisAgreeButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Not awaited, so the error code and the log run while the dialog is still open;
                // the user stays on this page.
                AlertDialog.DisplayAlert(null, Resx.Translator.Instance["RCAPI_003"], Resx.Translator.Instance["btn_close"]);
                Settings.SetCloseErrorCode("RCAPI_003");
                DebugLogSend.Log(
                    event_ev_terms_agree,
                    new Dictionary<string, string>() { { event_term_agree, Settings.GetAgreeString(false) } },
                    MethodBraze.logCustomEvent,
                    MethodFirebase.logEvent
                    );
            }
            catch (Exception ex)
            {
                Log.Debug($"{ex}");
            }
        }

        private async void AgreeButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                ILocationPermissionCheck _LocationPermissionCheck = DependencyService.Get<ILocationPermissionCheck>();
                DebugLogSend.Log(
                    event_ev_terms_agree,
                    new Dictionary<string, string>() { { event_term_agree, Settings.GetAgreeString(true) } },
                    MethodBraze.logCustomEvent,
                    MethodFirebase.logEvent
                    );
                // Agreement is saved before any permission prompt, so it is kept even if a later
                // step throws.
                Settings.SetIsTermAgreed(true);
                // Reads the location state before the request below, and the request's result is
                // not saved here.
                Settings.SetLocationPermission(_LocationPermissionCheck.HasLocationPermission(true));
                await CheckAndRequestLocationPermission();
                // Read after the location prompt has finished.
                Settings.SetPushPermission(_LocationPermissionCheck.HasPushPermission());


                if (LoginPageFlg)
                {
                    // Replacing MainPage drops the current navigation stack.
                    Application.Current.MainPage = new CustomNavigationPage(new WalkThroughPage(true));
                }
                else
                {
                    // Nothing happens when no transition is registered, because of the
                    // null-conditional call.
                    App.GetTransition<IWebviewCommonPageTransition>()?.WebviewCommonPageClose();
                }
            }
            catch (Exception ex)
            {
                Log.Debug($"{ex}");
            }
        }
        public async Task<PermissionStatus> CheckAndRequestLocationPermission()
        {

            PermissionStatus locationStatus = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

            // Already granted, so the user sees no prompt.
            if (locationStatus == PermissionStatus.Granted)
                return locationStatus;


            // Once iOS records a denial it no longer shows the system prompt, so a request would
            // do nothing.
            if (locationStatus == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                return locationStatus;
            }

            Microsoft.Maui.ApplicationModel.Permissions.ShouldShowRationale<Microsoft.Maui.ApplicationModel.Permissions.LocationWhenInUse>();
            // Shows the system dialog where allowed and returns the user's choice.
            locationStatus = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            return locationStatus;
        }
    }
}
