/*
 * Shows the license web page. The constructor binds a newly created view model, starts the
 * asynchronous load and logs two page-view events. SetPage reads the "License" URL from the app
 * database and sends a HEAD request to check that it responds. Only then does it set the WebView
 * source, clearing the loading indicator when navigation completes. A failed request shows an
 * alert that can close the page through the header, and any other exception, such as an invalid
 * URL, is only logged.
 */
using VallaTro.AppLog;
using VallaTro.Resx;
using VallaTro.Service;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using static System.Net.Mime.MediaTypeNames;

//MEN08_ライセンス情報
namespace VallaTro.UI.Pages;


[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MEN08_LicensePage : ContentPage
{
    const string event_pv_license_show = "MEN08_ライセンス";
    const string event_pv_license = "PV_license";

    public MEN08_LicenseViewModel ViewModel { get; set; }

    // ---------------------------- 
    // 機　能：コンストラクタ
    // 変更日：2023.02.02
    // ----------------------------
    public MEN08_LicensePage ()
	{
		InitializeComponent ();

        //-------- 状態保持クラスのインスタンス取得
        ViewModel = MEN08_LicenseViewModel.Instance();
        BindingContext = ViewModel;

        SetPage();

        DebugLogSend.Log(event_pv_license_show, null, MethodBraze.empty, MethodFirebase.logEvent);
        DebugLogSend.Log(event_pv_license, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
    }

    private async void SetPage()
    {
        ViewModel.IsIndicatorActive = true;

        //遷移先URL取得
        var Url = await App.DataBase.GetUrl("License");

        try
        {
            HttpWebResponse? response = null;
            WebRequest req = WebRequest.Create(Url);
            // Only the status is needed to decide whether to load the page, so no body is
            // downloaded.
            req.Method = "HEAD";
            try
            {
                response = (HttpWebResponse)await req.GetResponseAsync();

                textWebview.Source = Url;
                // The indicator stays on until the WebView raises Navigated; on the failure path
                // nothing here turns it off.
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



public class MEN08_LicenseViewModel : BaseViewModel
{
    //MEN08_ライセンス管理クラスのインスタンスを取得  
    public static MEN08_LicenseViewModel Instance()
    {
        // Each call returns a new instance from the model's factory, so every page gets its own
        // view model.
        return MEN08_LicenseModel.ViewModelInstance();
    }


    private MEN08_LicenseModel Model = new MEN08_LicenseModel();
    
}
