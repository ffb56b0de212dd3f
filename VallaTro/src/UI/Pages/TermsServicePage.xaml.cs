/*
 * Shows the terms-of-service web page. On construction it binds the shared view model, starts
 * loading and logs two analytics events. Loading first sends a HEAD request to the stored "Terms"
 * URL. Only if that request succeeds is the web view pointed at the URL; a failed request shows an
 * alert instead.
 */
using System.Net;
using VallaTro.Service;
using VallaTro.UI.Views;

namespace VallaTro.UI.Pages;

public partial class TermsServicePage : ContentPage
{
    private const String event_terms_service_show = "MEN04_アプリ利用規約";
    private const String event_pv_terms = "PV_terms";
    private const String event_terms_service_agree = "標準(【タップ】規約同意)";
    private const String event_terms_service_disagress = "標準(【タップ】規約拒否)";
    private const string key_push_permission = "OS側のPUSH通知許諾";
    private const string key_location_permission = "OS側の位置情報許諾";
    public TermsServiceViewModel ViewModel { get; set; }

    /// <summary>
    /// Set from the constructor argument before SetPage runs.
    /// </summary>
    public bool LoginPageFlg = false;

    public TermsServicePage(bool isShowInLoginPage)
    {
        InitializeComponent();
        ViewModel = TermsServiceViewModel.Instance();
        BindingContext = ViewModel;

        LoginPageFlg = isShowInLoginPage;
        SetPage();

        AppLog.DebugLogSend.Log(event_terms_service_show, null, AppLog.MethodBraze.empty, AppLog.MethodFirebase.logEvent);
        AppLog.DebugLogSend.Log(event_pv_terms, null, AppLog.MethodBraze.logCustomEvent, AppLog.MethodFirebase.empty);
    }

    private async void SetPage()
    {
        ViewModel.IsIndicatorActive = true;
        string url = await App.DataBase.GetUrl("Terms");

        try
        {
            HttpWebResponse? response = null;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            // HEAD checks that the URL answers without downloading the page body; the web view
            // does the real load afterwards.
            request.Method = "HEAD";
            try
            {
                response = (HttpWebResponse)await request.GetResponseAsync();
                xWebview.Source = url;
                // The busy indicator turned on at the start of SetPage is cleared only once the
                // web view finishes a navigation.
                xWebview.Navigated += (s, e) => { ViewModel.IsIndicatorActive = false; };
            }
            catch (WebException exp)
            {
                bool result = await AlertDialog.DisplayAlert(string.Empty, Resx.Translator.Instance["RCAPI_020"], null, Resx.Translator.Instance["btn_close"]);
                // The alert has no accept button, so a false result closes the page through the
                // header's close handler.
                if (result == false)
                {
                    xheader.CloseClick(xheader, EventArgs.Empty);
                }
            }
            finally
            {
                if (response != null) response.Close();
            }
        }
        catch (System.Exception exp)
        {
            // Other failures, such as an invalid URL rejected by WebRequest.Create, are only
            // written to the debug log.
            AppLog.Log.Debug($"{exp}");
        }
    }
}
