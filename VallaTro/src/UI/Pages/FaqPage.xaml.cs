/*
 * Shows the FAQ page by loading a URL from the local database into a web view. The constructor
 * binds the shared view model, starts SetPage without awaiting it and sends two analytics events.
 * SetPage turns the loading indicator on and sends a HEAD request to check that the URL answers.
 * Only then does it point the web view at the URL; the indicator is turned off after the first
 * navigation. If the request fails with a WebException, a dialog is shown and the page may close.
 */
using VallaTro.AppLog;
using VallaTro.Resx;
using VallaTro.Service;
using VallaTro.UI.Views;
using System.Net;

namespace VallaTro.UI.Pages
{
    public partial class FaqPage : ContentPage
    {
        private const string event_pv_faq = "PV_faq";
        private const string event_often_matter_show = "MEN02_よくある質問";
        public FaqViewModel ViewModel { get; set; }

        public FaqPage()
        {
            InitializeComponent();

            // The view model comes from a factory call instead of a constructor, so whatever
            // FaqModel hands out is what the page binds to.
            ViewModel = FaqViewModel.Instance();

            this.BindingContext = ViewModel;

            // This is an async void method, so the constructor returns before the URL lookup and
            // the reachability check finish.
            this.SetPage();

            DebugLogSend.Log(event_often_matter_show, null, MethodBraze.empty, MethodFirebase.logEvent);
            DebugLogSend.Log(event_pv_faq, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
        }

        private async void SetPage()
        {
            ViewModel.IsIndicatorActive = true;

            var url = await App.DataBase.GetUrl("Faq");

            try
            {
                HttpWebResponse httpWebResponse = null;

                var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);

                // HEAD fetches only the response headers, which is enough to learn whether the
                // server answers before the web view loads the full page.
                httpWebRequest.Method = "HEAD";

                try
                {
                    httpWebResponse = (HttpWebResponse)await httpWebRequest.GetResponseAsync();

                    textWebview.Source = url;

                    // The indicator stays on until the web view reports its first Navigated event,
                    // not just until the HEAD request succeeds.
                    textWebview.Navigated += (s, e) =>
                    {
                        ViewModel.IsIndicatorActive = false;
                    };
                }
                catch (WebException webException)
                {
                    var msg = await AlertDialog.DisplayAlert(string.Empty, Translator.Instance["RCAPI_020"], null, Translator.Instance["btn_close"]);

                    // When the dialog returns false, the header's close handler runs as if its
                    // close button had been tapped.
                    if (!msg)
                    {
                        xheader.CloseClick(xheader, new EventArgs());
                    }
                }
                finally
                {
                    // The response is closed in finally so the connection is released whether the
                    // check succeeds or fails.
                    if (httpWebResponse != null)
                    {
                        httpWebResponse.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Debug($"{ex.ToString()}");
            }
        }

    }
}
