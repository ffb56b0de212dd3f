/*
 * Shows the inquiry web page. The constructor binds the shared view model, starts the asynchronous
 * page load and logs two page-view events. SetPage reads the "Inquiry" URL from the app database
 * and appends the user and brand ids as param1 and param2 when a user item is available. It then
 * probes the URL with a HEAD request before pointing the WebView at it. The loading indicator is
 * turned on before the probe and off once the WebView reports navigation. If the probe fails, an
 * alert can close the page through the header.
 */
using VallaTro.AppLog;
using VallaTro.Service;
using Microsoft.Maui.Controls.Internals;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using VallaTro.Resx;
using System.IO;
using System.Net.Http.Headers;

//MEN07_お問い合わせ
namespace VallaTro.UI.Pages;


[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MEN07_InquiryPage : ContentPage
{
    const string event_inquiry_show = "MEN07_お問い合わせ";
    const string event_pv_inquiry_detail = "PV_inquiry_detail";

    public MEN07_InquiryViewModel ViewModel { get; set; }

    // ---------------------------- 
    // 機　能：コンストラクタ
    // 変更日：2023.02.02
    // ----------------------------
    public MEN07_InquiryPage()
    {
        this.InitializeComponent();

        //-------- 状態保持クラスのインスタンス取得
        ViewModel = MEN07_InquiryViewModel.Instance();
        this.BindingContext = ViewModel;

        // SetPage is not awaited, so the constructor returns while the URL lookup and the probe
        // continue in the background.
        SetPage();

        DebugLogSend.Log(event_inquiry_show, null, MethodBraze.empty, MethodFirebase.logEvent);
        DebugLogSend.Log(event_pv_inquiry_detail, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
    }

    protected override void OnDisappearing()
    {
        // キーボードを隠す
        DependencyService.Get<IKeyboardService>().HideKeyboard();

        base.OnDisappearing();
    }

    private async void SetPage()
    {
        ViewModel.IsIndicatorActive = true;

        //遷移先URL取得
        var Url = await App.DataBase.GetUrl("Inquiry");

        try
        {

            // When userItem is null, reading it throws; the catch logs the exception and the URL
            // is used without the query parameters.
            Url += $"&param1={App.Instance.userItem.User_id}&param2={App.Instance.userItem.Brand_id}";

        }
        catch (Exception e)
        {
            //未ログインで
            Log.Debug($"{e}");
        }


        try
        {
            HttpWebResponse? response = null;
            WebRequest req = WebRequest.Create(Url);
            // A HEAD request fetches only the status and headers, so the page is checked for
            // reachability without downloading its body. A failure or error status raises
            // WebException, which leads to the alert.
            req.Method = "HEAD";
            try
            {
                response = (HttpWebResponse)await req.GetResponseAsync();

                textWebview.Source = Url;
                textWebview.Navigated += (s, e) =>
                {
                    //ローディング表示を非表示に
                    ViewModel.IsIndicatorActive = false;
                };
            }
            catch (WebException ex)
            {
                if (!await AlertDialog.DisplayAlert(
                     string.Empty,
                     Translator.Instance["RCAPI_020"],
                     null,
                     Translator.Instance["btn_close"])) // 閉じるボタン
                {
                    // The alert returned false, so the page is closed the same way as the header's
                    // close button.
                    xheader.CloseClick(xheader, EventArgs.Empty);
                }
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }
        }
        catch (Exception e)
        {
            //URLが不正などで
            Log.Debug($"{e}");
        }
    }
}


public class MEN07_InquiryViewModel : BaseViewModel
{

    //MEN07_InquiryModel管理クラスのインスタンスを取得  
    public static MEN07_InquiryViewModel Instance()
    {
        return MEN07_InquiryModel.ViewModelInstance();
    }

    private MEN07_InquiryModel Model = new MEN07_InquiryModel();
}
