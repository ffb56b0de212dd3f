/*
 * Shows the privacy policy in a web view. On construction the page binds a view model from the
 * model's factory, starts loading, and sends its screen and page-view events. Loading reads the
 * URL stored under "Privacy" in the app database and probes it with a HEAD request. The web view
 * loads that URL only if the probe succeeds; otherwise an alert appears and the page may close.
 * The model and view model classes here only supply factory methods.
 */
using VallaTro.UI.Views;
using VallaTro.Service;
using VallaTro.AppLog;
using Microsoft.Maui.Controls;
using System.Net;
using System;

namespace VallaTro.UI.Pages
{
    public partial class PrivacyPolicyPage : ContentPage
    {
        private const string event_pv_privacy_policy = "PV_PrivacyPolicy";
        private const string event_pv_privacy_policy_page_show = "MEN03_プライバシーポリシー";
        public PrivacyPolicyViewModel ViewModel { get; set; }

        public PrivacyPolicyPage()
        {
            InitializeComponent();
            ViewModel = PrivacyPolicyViewModel.NewInstance();
            BindingContext = ViewModel;
            SetPage();
            DebugLogSend.Log(event_pv_privacy_policy_page_show, null, MethodBraze.empty, MethodFirebase.logEvent);
            DebugLogSend.Log(event_pv_privacy_policy, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
        }
        
        /// <summary>
        /// This is async void, so the constructor does not wait for it and the log events below are
        /// sent before loading finishes. No exception can reach a caller, so any failure, such as
        /// WebRequest.Create rejecting a null or malformed URL, must be caught and logged here.
        /// </summary>
        private async void SetPage()
        {
            ViewModel.IsIndicatorActive = true;
            string url = await App.DataBase.GetUrl("Privacy");
            try
            {
                HttpWebResponse response = null;
                HttpWebRequest wReq = (HttpWebRequest)WebRequest.Create(url);
                wReq.Method = "HEAD";
                try
                {
                    response = (HttpWebResponse)await wReq.GetResponseAsync();
                    xWebview.Source = url;
                    xWebview.Navigated += (s, e) =>
                    {
                        ViewModel.IsIndicatorActive = false;
                    };
                }
                catch (WebException e)
                {
                    // A WebException covers an error status or an unreachable host. When the
                    // dialog returns false, the header's close handler runs as if its close button
                    // had been tapped.
                    if (!await AlertDialog.DisplayAlert(string.Empty, Resx.Translator.Instance["RCAPI_020"], 
                        null, Resx.Translator.Instance["btn_close"]))   
                    {
                        xheader.CloseClick(xheader, EventArgs.Empty);
                    }
                }
                finally
                {
                    if (response != null) response.Close();
                }
            }
            catch (Exception ex)
            {
                Log.Debug($"{ex}");
            }
        }
    }

    public class PrivacyPolicyModel
    {
        public PrivacyPolicyModel()
        {
        }
        internal static PrivacyPolicyViewModel ViewModelInstance()
        {
            return new PrivacyPolicyViewModel();
        }
    }

    public class PrivacyPolicyViewModel : BaseViewModel
    {
        PrivacyPolicyModel Model = new PrivacyPolicyModel();

        public PrivacyPolicyViewModel()
        {
        }

        internal static PrivacyPolicyViewModel NewInstance()
        {
            return PrivacyPolicyModel.ViewModelInstance();
        }
    }
}
