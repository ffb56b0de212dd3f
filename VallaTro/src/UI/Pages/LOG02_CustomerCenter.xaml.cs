/*
 * A sign-in page that checks an app ID, login ID and email address, sends them to a member
 * authentication API, and on success stores the returned user, updates analytics identities and
 * attributes, and opens a confirmation popup. A tap on the login button goes through
 * CustomerLoginAsync, which takes a callback that logs the login event. The callback runs on input
 * errors, API errors, invalid data, success and exceptions, but not when the API returns null. A
 * shared isbusy flag blocks overlapping login attempts and is cleared when the attempt ends or the
 * page disappears.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using System.Linq;
using VallaTro.AppLog;
using VallaTro.AppNet.Api;
using VallaTro.Service;
using VallaTro.DB;
using VallaTro.AppNet;
using VallaTro.Data;
using VallaTro.Resx;


namespace VallaTro.UI.Pages;

public partial class LOG02_CustomerCenter : ContentPage
{
    /// <summary>
    /// Page name sent to Firebase when the page is built; it is also the tag on crash logs from a
    /// failed login.
    /// </summary>
    private const string event_customer_center_show = "LOG02_カスタマーセンター";

    /// <summary>
    /// The page-view event goes only to Braze, while the login event goes to both Braze and
    /// Firebase through the login callback.
    /// </summary>
    private const string event_pv_customer = "PV_customer";
    private const string event_ev_customer_login = "EV_customer_login";

    /// <summary>
    /// Key for the user ID in the parameters passed with the Braze changeUser call.
    /// </summary>
    private const string key_user_id = "user_id";

    private const string event_changerUser_show = "Braze紐づけ";

    /// <summary>
    /// Created in the constructor and set as the BindingContext right after InitializeComponent.
    /// </summary>
    public LOG02_CustomerCenterViewModel ViewModel { get; set; }

    //Phone用キーボード移動
    private bool isbusy = false;
    /// <summary>
    /// Each value marks one empty input field, so InputInvalid can choose a message for that field.
    /// </summary>
    private enum errType
    {
        appid,
        loginid,
        address
    }
    /// <summary>
    /// Passed as the second argument to AuthConfirmPage after a successful login.
    /// </summary>
    private const string showin = "LOG02_端末認証";
    //Phone用キーボード移動END
    public LOG02_CustomerCenter()
    {
        this.ViewModel = LOG02_CustomerCenterViewModel.NewInstance();
        InitializeComponent();
        this.BindingContext = ViewModel;
        
        // Only Android gets the corner radius of 6 on the login button.
        if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            xloginBtn.CornerRadius = 6;
        }
        // The page show is logged twice: once to Firebase under the page name and once to Braze as
        // a custom event.
        DebugLogSend.Log(event_customer_center_show, null, MethodBraze.empty, MethodFirebase.logEvent);
        DebugLogSend.Log(event_pv_customer,null,MethodBraze.logCustomEvent,MethodFirebase.empty);

    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
    }
    protected override void OnDisappearing()
    {
        // Clears the guard so that leaving the page during a login does not block a later attempt.
        isbusy = false;
        base.OnDisappearing();
    }
    /// <summary>
    /// Resolved through App.GetTransition; the null-conditional call means a close tap does nothing
    /// if no implementation is registered.
    /// </summary>
    public interface ICustomerCenter
    {
        void CustomCenterCloseAsync();
    }
    //ヘッダーボタン関連
    private async void Btn_closeOnClick(object sender, EventArgs e)
    {
        try
        {
            Log.Trace();
            
            App.GetTransition<ICustomerCenter>()?.CustomCenterCloseAsync();
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}");
        }
    }
    /// <summary>
    /// Called only with a non-empty list. The alert is shown after the try block, so it still
    /// appears if building the message fails.
    /// </summary>
    private async void InputInvalid(List<errType> err)
    {
            string message = "";
            //入力NG
            try
            {
                // With two or three empty fields, for example the app ID and the email, the count
                // is 2 and one general message replaces the field-specific ones.
                if (err.Count > 1)
                {
                    message = "すべての情報を入力してください。";
                }
                else
                {
                    switch (err[0])
                    {
                        case errType.appid:
                            message = "アプリIDが入力されていません。";
                            break;
                        case errType.loginid:
                            message = "ログインIDが入力されていません。";
                            break;
                        case errType.address:
                            message = "メールアドレスが入力されていません。";
                            break;
                    }
                }
            }
            catch (Exception ex)
            { 
                Log.Debug($"{ex}"); 
            }
            await DisplayAlert(string.Empty, message, null, "OK");
    }
    //ログインボタン押下
    private async void Btn_loginOnClick(object sender, EventArgs e)
    {
        // Not awaited. CustomerLoginAsync is async void, so this handler returns before the login
        // finishes.
        CustomerLoginAsync(() =>
        {
            DebugLogSend.Log(event_ev_customer_login, null, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
        });
    }

        //ログインボタン押した時の処理を行う
        private async void CustomerLoginAsync(Action callBack = null)
    {
            // A second tap while a login is running returns here and leaves the first attempt
            // unchanged.
            if (isbusy) return;

            isbusy = true;
            Log.Trace();
            var err = new List<errType>();
            //バリデート
            if (string.IsNullOrEmpty(xEntry_appid.Text))
            {
                err.Add(errType.appid);
            }
            if (string.IsNullOrEmpty(xEntry_loginid.Text))
            {
                err.Add(errType.loginid);
            }
            if (string.IsNullOrEmpty(xEntry_address.Text))
            {
                err.Add(errType.address);
            }

            // The API is called only when all three fields are filled in.
            if (err.Count <= 0)
            {
                //入力OK

                try
                {
                    //3点認証API用の値をセット
                    var request = new WA0040Request()
                    {
                        Brand_id = int.Parse(xEntry_appid.Text),
                        Kijg_no = xEntry_loginid.Text,
                        Email_address = xEntry_address.Text
                    };

                    //アカウント情報取得
                    Log.Trace("会員認証3点認証APIを呼び出す");
                    // When there is no access token yet, AccountCheck runs first so the
                    // authenticated call that follows has an account context.
                    if (App.Instance.accessToken == "")
                    {
                        await Network.AccountCheck(true);
                    }
                    //認証API呼び出し
                    var result = await Network.WA0040PostAsync(request);

                    // A null result skips every branch, so no alert is shown and the callback does
                    // not run; only the busy flag is reset.
                    if (result != null)
                    {
                        Log.Trace("会員認証3点認証APIレスポンス処理");

                        //レスポンスからアカウント情報を保存する
                        var Response = result.DeserializedObject;
                        // A non-zero server code shows the server's message and then records the
                        // code with a prefix. For example, code 3 is stored as "WA0040_3".
                        if (Response.Error_code != 0)
                        {

                            callBack?.Invoke();
                            await AlertDialog.DisplayAlert(null
                                , Response.Error_message
                                , Translator.Instance["btn_close"]);

                            Settings.SetCloseErrorCode($"WA0040_{Response.Error_code}");
                        }
                        else if (!Response.IsValid())
                        {
                            callBack?.Invoke();
                            await DisplayAlert(string.Empty, "データ取得に失敗しました。", null, Translator.Instance["btn_close"]);
                        }
                        else
                        {
                            //ユーザ情報をユーザ情報TBLに保存
                            //ユーザプロフィール送信TBLに送信フラグを更新
                            Log.Trace("ユーザ情報TBLに保存する");
                            // The order matters: the user is saved, then the send flag is updated,
                            // then the saved row is read back into App.Instance.userItem.
                            await App.DataBase.saveUserItem(Response);

                            Log.Trace("ユーザプロフィール送信TBLに更新する");
                            await App.DataBase.UpdateTbUserSendFlgAsync();

                            // Not awaited, so the brand check runs alongside the rest of the login
                            // steps.
                            Network.AppCheckBrandAsync("login02Page", false);

                            //取得したユーザ情報をアプリ上で保持する(app)
                            App.Instance.userItem = await App.DataBase.GetUserItemAsync();

                            // A missing User_id becomes 0, and that value is what gets sent to
                            // analytics and Braze.
                            long userId = Response.User_id.GetValueOrDefault();
                            DependencyService.Get<IAnalyticsService>().SetUserId(userId.ToString());

                            DebugLogSend.Log(event_changerUser_show, new Dictionary<string, string>() { { key_user_id, userId.ToString() } }, MethodBraze.changeUser, MethodFirebase.empty);
                            //brazesetカスタムユーザー属性関連
                            TB_USER_ITEM loginUserItem = App.Instance.userItem;

                            // Null strings become "" so that every Braze attribute has a value.
                            Dictionary<string, string> parameters = new Dictionary<string, string>()
                            {
                                {"brnd_nm",App.Instance.userItem.Brand_name ?? "" },
                                {"brand_ID",$"{App.Instance.userItem.Brand_id}" },
                                {"kiki_cd",$"{App.Instance.userItem.Kiki_cd}" },
                                {"fre_kbn",App.Instance.userItem.Fre_kbn ?? "" },
                                //TUSERIDを追加
                                {"tuserid2",await App.DataBase.GetUserId2Asny(loginUserItem.User_id.ToString()) ?? "" },
                            };
                            // Uses the favorites list from the database to build the appfavorite
                            // attribute, with "" when it is null.
                            parameters.Add("appfavorite", new ErrorLogSend.GetEventlogBody(string.Empty, string.Empty, await App.DataBase.GetProductFav()).IsLikedRegisted ?? "");

                            DebugLogSend.Log(null, parameters, MethodBraze.setCustomUserAttribute, MethodFirebase.userprofile);
                            callBack?.Invoke();

                            //ユーザ情報が保存された時点で初回起動（サーバ未接続）フラグを落とす
                            await App.DataBase.SetFirstTime();

                            //アライアンス確認画面へ
                            await Mopups.Services.MopupService.Instance.PushAsync(new AuthConfirmPage(null, showin));

                        }
                    }
                }
                catch (Exception ex)
                {
                    // Reached, for example, when the app ID is not a number and int.Parse throws.
                    // Only a crash log is sent, and no alert is shown.
                    callBack?.Invoke();
                    ErrorLogSend.Log(App.Instance.deviceID, "1", ErrorLogSend.GetCrashlogBody(event_customer_center_show, $"{ex}"));
                }
            }
            else
            {
                //入力NG
                callBack?.Invoke();
                // Not awaited, so the busy flag is reset before the alert is closed.
                InputInvalid(err);
            }

            // Runs after every path through the method, including a null API result and a caught
            // exception.
            isbusy = false;
    }
    #region 値取得時の初期化
    /// <summary>
    /// appid
    /// </summary>
    private void xEntry_appid_Completed(object sender, EventArgs e)
    {
        // Pressing return moves focus in order from the app ID to the login ID and then to the
        // email address.
        xEntry_loginid.Focus();
    }


    /// <summary>
    /// loginid
    /// </summary>
    private void xEntry_loginid_Completed(object sender, EventArgs e)
    {
        xEntry_address.Focus();
    }

    #endregion
    #region フォーカスが当たる=ここまでキーボード判定が反応していない or 付随する処理を入れたい場合
    private void inputText_Focused(object sender, FocusEventArgs e)
    {
    }

    private void inputText_UnFocused(object sender, FocusEventArgs e)
    {
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            // On iOS, resets the page content's vertical offset to 0 whenever an entry loses
            // focus.
            this.Content.TranslationY = 0;
        }
    }
    #endregion
}
