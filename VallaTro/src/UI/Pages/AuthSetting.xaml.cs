/*
 * Runs the settings page where a signed-in member switches the device authentication method,
 * refreshes member information from the server, logs out or closes the page. The constructor
 * creates the view model, binds it, subscribes to two messages that re-run InitializeCommand on
 * the auth switch, and applies screen-size specific margins and font sizes through the view model.
 * Toggling the switch either opens a confirmation popup that shares the same view model or sets
 * the method directly, depending on direction. The refresh handler posts a WA0060 request,
 * compares the reply with the stored user row to set resend flags, saves it and may start a brand
 * check. Logout awaits the database InitApp call, clears the login flag and replaces the main page
 * with the login page.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using VallaTro.AppLog;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.Data;
using VallaTro.DB;
using VallaTro.Resx;
using VallaTro.Service;
using VallaTro.UI.Views;
using Newtonsoft.Json;
using Microsoft.Maui.Devices;

namespace VallaTro.UI.Pages
{
    /// <summary>
    /// 設定画面
    /// </summary>
    public partial class AuthSetting : ContentPage
    {
        /// <summary>
        /// Analytics event names for DebugLogSend.Log; the constructor sends the show event only to
        /// Firebase (Braze side empty) and the page-view event only to Braze, and the show name is
        /// also handed to AuthConfirmPage.
        /// </summary>
        private const string event_setting_show = "MEN05_設定"; // 設定表示 
        private const string event_pv_setting = "PV_setting"; // 設定PV
        private const string event_ev_refresh = "EV_refresh"; // 会員情報更新
        private const string event_ev_logout = "EV_logout"; // ログアウト
        private const string event_ev_device_auth = "EV_device_auth"; // 端末認証ログ
        /// <summary>
        /// Dictionary key for the device-auth log, whose value comes from
        /// Settings.GetDeviceAuth(true) when switching on and GetDeviceAuth(false) when switching
        /// off.
        /// </summary>
        private const string key_device_auth = "device_auth"; // 端末認証ログキー
        /// <summary>
        /// ビューモデル
        /// </summary>
        public AuthSettingViewModel ViewModel { get; set; }

        /// <summary>
        /// 設定画面　コンストラクタ
        /// </summary>
        public AuthSetting()
        {
            // Created before InitializeComponent and assigned as BindingContext right after, so
            // the XAML bindings and the layout values written by Setup all go to this one
            // instance.
            ViewModel = AuthSettingViewModel.NewInstance();
            // 画面部品を初期化する
            InitializeComponent();
            // 画面間の連絡データを指定する
            BindingContext = ViewModel;

            // Busy state is reset before any command runs, so a fresh page does not start out
            // blocked.
            ViewModel.ResetIsBusy();
            // Each subscription lives as long as the page is registered; both messages re-run
            // InitializeCommand with the switch control so it reflects the current method when the
            // shell asks or the app returns to the foreground.
            MessagingCenter.Subscribe<MyShell>(this, "AUTH_SETTING_INITIALIZE", (sender) =>
            {
                ViewModel.InitializeCommand(xSwitch_Auth);
            });
            MessagingCenter.Subscribe<AppShellModel>(this, "FORE_GROUND_AUTH_SWITCH_CHECK", (sender) =>
            {
                ViewModel.InitializeCommand(xSwitch_Auth);
            });

            // Also run once directly, because the messages only arrive when another part of the
            // app publishes them.
            ViewModel.InitializeCommand(xSwitch_Auth);

            // Android only: the logout button gets a corner radius of 5; other platforms keep the
            // XAML value.
            if (Device.RuntimePlatform == Device.Android)
            {
                xLogoutBtn.CornerRadius = 5;
            }

            // Called after InitializeCommand; Setup only writes margins and font sizes into the
            // view model.
            Setup();

            // 設定画面 表示
            DebugLogSend.Log(event_setting_show, null, MethodBraze.empty, MethodFirebase.logEvent);
            // 設定画面 PV
            DebugLogSend.Log(event_pv_setting, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
        }
        /// <summary>
        /// 画面表示時の処理
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Logged on every appearance, not only on construction, using the AuthSettingConfirm
            // page ID.
            Log.View(PageID.AuthSettingConfirm);
        }
        /// <summary>
        /// 親ウィンドウから抜けた時
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        /// <summary>
        /// コントロールサイズを設定する
        /// </summary>
        private void Setup()
        {
            // On iOS one of four value sets is chosen from the main display width in pixels, using
            // thresholds 640, 750 and 1242; for example a width of 828 skips the first two tests
            // and takes the third set.
            if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
            {
                var pageWidth = Application.Current.MainPage.Width;
                var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                // Only this smallest bracket sets MEN05_07LabelMargin and MEN05_07LabelFontSize;
                // wider iOS screens keep the view model's existing values for them.
                if (mainDisplayInfo.Width <= 640)
                {
                    ViewModel.BoxViewMargin = new Thickness(0.0, -7.0, 0.0, 0.0);
                    ViewModel.MEN05_02LabelMargin = new Thickness(-2.0, 3.0, 0.0, 16.0);
                    ViewModel.MEN05_02LabelFontSize = 16.0;
                    ViewModel.MEN05_03LabelMargin = new Thickness(-2.0, 0.0, 0.0, 6.0);
                    ViewModel.MEN05_03LabelFontSize = 14.0;
                    ViewModel.MEN05_04LabelMargin = new Thickness(-1.0, 6.0, 0.0, 16.0);
                    ViewModel.MEN05_04LabelFontSize = 16.0;
                    ViewModel.MEN05_05LabelMargin = new Thickness(-1.0, 0.0, 0.0, 6.0);
                    ViewModel.MEN05_05LabelFontSize = 14.0;
                    ViewModel.MEN05_06ButtonMargin = new Thickness(0.0, 0.0, -3.0, -1.0);
                    ViewModel.xSwitch_AuthMargin = new Thickness(0.0, 18.0, -2.0, 0.0);
                    ViewModel.xLogoutBtnMargin = new Thickness(3.0, 0.0, 2.0, 5.0);
                    ViewModel.MEN05_07LabelMargin = new Thickness(8.0, 1.0, 13.0, 30.0);
                    ViewModel.MEN05_07LabelFontSize = 15.0;
                }
                else if (mainDisplayInfo.Width <= 750)
                {
                    ViewModel.BoxViewMargin = new Thickness(0.0, -8.0, 0.0, 0.0);
                    ViewModel.MEN05_02LabelMargin = new Thickness(0.0, 2.0, 0.0, 16.0);
                    ViewModel.MEN05_02LabelFontSize = 15.0;
                    ViewModel.MEN05_03LabelMargin = new Thickness(0.0, 0.0, 0.0, 7.0);
                    ViewModel.MEN05_03LabelFontSize = 13.0;
                    ViewModel.MEN05_04LabelMargin = new Thickness(0.0, 6.0, 0.0, 16.0);
                    ViewModel.MEN05_04LabelFontSize = 15.0;
                    ViewModel.MEN05_05LabelMargin = new Thickness(0.0, 0.0, 0.0, 6.0);
                    ViewModel.MEN05_05LabelFontSize = 13.0;
                    ViewModel.MEN05_06ButtonMargin = new Thickness(0.0, 0.0, -8.0, 0.0);
                    ViewModel.xSwitch_AuthMargin = new Thickness(0.0, 17.0, -8.0, 0.0);
                    ViewModel.xLogoutBtnMargin = new Thickness(5.0, 0.0, -3.0, 5.0);
                }
                else if (mainDisplayInfo.Width <= 1242)
                {
                    ViewModel.BoxViewMargin = new Thickness(0.0, -8.0, 0.0, 0.0);
                    ViewModel.MEN05_02LabelMargin = new Thickness(0.0, 2.0, 0.0, 16.0);
                    ViewModel.MEN05_02LabelFontSize = 15.0;
                    ViewModel.MEN05_03LabelMargin = new Thickness(0.0, 0.0, 0.0, 7.0);
                    ViewModel.MEN05_03LabelFontSize = 13.0;
                    ViewModel.MEN05_04LabelMargin = new Thickness(0.0, 6.0, 0.0, 16.0);
                    ViewModel.MEN05_04LabelFontSize = 15.0;
                    ViewModel.MEN05_05LabelMargin = new Thickness(0.0, 0.0, 0.0, 6.0);
                    ViewModel.MEN05_05LabelFontSize = 13.0;
                    ViewModel.MEN05_06ButtonMargin = new Thickness(0.0, 0.0, -3.0, 0.0);
                    ViewModel.xSwitch_AuthMargin = new Thickness(0.0, 17.0, -4.0, 0.0);
                    ViewModel.xLogoutBtnMargin = new Thickness(5.0, 0.0, 2.0, 5.0);
                }
                else
                {
                    ViewModel.BoxViewMargin = new Thickness(0.0, -8.0, 0.0, 0.0);
                    ViewModel.MEN05_02LabelMargin = new Thickness(0.0, 2.0, 0.0, 16.0);
                    ViewModel.MEN05_02LabelFontSize = 15.0;
                    ViewModel.MEN05_03LabelMargin = new Thickness(0.0, 0.0, 0.0, 7.0);
                    ViewModel.MEN05_03LabelFontSize = 13.0;
                    ViewModel.MEN05_04LabelMargin = new Thickness(0.0, 6.0, 0.0, 16.0);
                    ViewModel.MEN05_04LabelFontSize = 15.0;
                    ViewModel.MEN05_05LabelMargin = new Thickness(0.0, 0.0, 0.0, 6.0);
                    ViewModel.MEN05_05LabelFontSize = 13.0;
                    ViewModel.MEN05_06ButtonMargin = new Thickness(0.0, 0.0, -8.0, 0.0);
                    ViewModel.xSwitch_AuthMargin = new Thickness(0.0, 17.0, -8.0, 0.0);
                    ViewModel.xLogoutBtnMargin = new Thickness(5.0, 0.0, -4.0, 5.0);
                }
            }
            else
            {
                // On other platforms width and height are truncated to int and checked in two
                // brackets that assign the same values; for example 1080x2340 takes the first,
                // 1080x2460 the second, and 1440x3040 matches neither and keeps the view model's
                // existing values.
                var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                int width = (int)mainDisplayInfo.Width;
                int height = (int)mainDisplayInfo.Height;
                if (width <= 1080 && height <= 2400)
                {
                    ViewModel.BoxViewMargin = new Thickness(0.0, -10.0, 0.0, 0.0);
                    ViewModel.MEN05_02LabelMargin = new Thickness(0.0, 3.0, 0.0, 10.0);
                    ViewModel.MEN05_03LabelMargin = new Thickness(0.0, 3.0, 0.0, 7.0);
                    ViewModel.MEN05_03LabelFontSize = 13.0;
                    ViewModel.xSwitch_AuthMargin = new Thickness(0.0, 20.0, 0.0, 0.0);
                    ViewModel.MEN05_04LabelMargin = new Thickness(0.0, 7.0, 0.0, 5.0);
                    ViewModel.MEN05_05LabelMargin = new Thickness(0.0, 12.0, 0.0, 5.0);
                    ViewModel.MEN05_06ButtonMargin = new Thickness(0.0, 5.0, 0.0, 5.0);
                    ViewModel.MEN05_07LabelMargin = new Thickness(10.0, 0.0, 10.0, 26.0);
                    ViewModel.xLogoutBtnMargin = new Thickness(5.0, 0.0, 5.0, 0.0);
                }
                else if (width <= 1080 && height <= 2520)
                {
                    ViewModel.BoxViewMargin = new Thickness(0.0, -10.0, 0.0, 0.0);
                    ViewModel.MEN05_02LabelMargin = new Thickness(0.0, 3.0, 0.0, 10.0);
                    ViewModel.MEN05_03LabelMargin = new Thickness(0.0, 3.0, 0.0, 7.0);
                    ViewModel.MEN05_03LabelFontSize = 13.0;
                    ViewModel.xSwitch_AuthMargin = new Thickness(0.0, 20.0, 0.0, 0.0);
                    ViewModel.MEN05_04LabelMargin = new Thickness(0.0, 7.0, 0.0, 5.0);
                    ViewModel.MEN05_05LabelMargin = new Thickness(0.0, 12.0, 0.0, 5.0);
                    ViewModel.MEN05_06ButtonMargin = new Thickness(0.0, 5.0, 0.0, 5.0);
                    ViewModel.MEN05_07LabelMargin = new Thickness(10.0, 0.0, 10.0, 26.0);
                    ViewModel.xLogoutBtnMargin = new Thickness(5.0, 0.0, 5.0, 0.0);
                }
            }
        }

        /// <summary>
        /// クローズボタンクリック時
        /// </summary>
        public void CloseAuthSettingPage()
        {
            // GetTransition can return null, and the null-conditional call then does nothing,
            // leaving the page open.
            var transition = App.GetTransition<IAuthSettingTransition>();
            transition?.AuthSettingClose ();

            return;
        }

        /// <summary>
        /// 認証スイッチトグル時の処理
        /// </summary>
        /// <param name="sender">呼出し元オブジェクト</param>
        /// <param name="e">ToggledEventArgsイベントデータ</param>
        private void Switch_AuthOnClick(object sender, ToggledEventArgs e)
        {
            // 設定画面スイとの値設定

            // 自動　⇒　手動
            if (e.Value == true && ViewModel.Auth_Method == "AUTH_METHOD_B")
            {
                // ログ
                DebugLogSend.Log(event_ev_device_auth, new Dictionary<string, string> {
                    { key_device_auth, Settings.GetDeviceAuth(true) }
                }, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
                // 認証確認ポップアップ
                AuthConfirmPopup();
            }
            // 手動　⇒　自動
            else if (e.Value == false && ViewModel.Auth_Method == "AUTH_METHOD_A")
            {
                // 変更し、「手動」⇒「自動」にしています。
                ViewModel.Auth_Method = "AUTH_METHOD_B";
                // ログ
                DebugLogSend.Log(event_ev_device_auth, new Dictionary<string, string> {
                    { key_device_auth, Settings.GetDeviceAuth(false) }
                }, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
            }
            // A toggle that matches neither case, such as switching on while the method is already
            // AUTH_METHOD_A, changes nothing and sends no log. Switching on never changes
            // Auth_Method here; only the off path sets it directly.
            return;
        }

        /// <summary>
        /// 認証確認ポップアップ
        /// </summary>
        private async void AuthConfirmPopup()
        {
            // The popup receives this page's view model instance, so any change it makes to that
            // object is visible to this page's bindings.
            await Mopups.Services.MopupService.Instance.PushAsync(new AuthConfirmPage(ViewModel, event_setting_show));
        }

        /// <summary>
        /// ログアウトボタンクリック時の処理
        /// </summary>
        /// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void Btn_logoutOnClick (object sender, EventArgs e)
        {
            // ログ『ログアウト』ボタン
            DebugLogSend.Log(event_ev_logout, null, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
            // LogoutAsync is async void and not awaited, so the handler returns before the
            // database call and the page replacement finish.
            LogoutAsync();
            return;
        }

        /// <summary>
        /// クローズボタンクリック時の処理
        /// </summary>
        /// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void Btn_closeOnClick (object sender, EventArgs e)
        {
            // 親ウィンドウを表示する
            var transition = App.GetTransition<IAuthSettingTransition>();
            // Same close path as CloseAuthSettingPage; with no registered transition the click has
            // no effect.
            transition?.AuthSettingClose();

            return;
        }

        /// <summary>
        /// ログアウトボタン処理
        /// </summary>
        public async void LogoutAsync()
        {
            // DBを初期化する
            await App.DataBase.InitApp();
            
            // The database InitApp call is awaited before this block, so the login page only
            // replaces the main page after it completes; only the flag change and page swap are
            // covered by this catch.
            try
            {
                Log.Trace("ログアウトが出て来ました。アプリを終了します。");
                // 「ログイン済み」を「未ログイン」に設定する
                App.Instance.checkLogin = false;
                // ログイン画面を表示する
                Application.Current.MainPage = new CustomNavigationPage(new NewLoginPage());
            }
            catch (Exception ex)
            {
                // A failure is only logged at debug level, leaving the current page and the login
                // flag as they were when the exception was thrown.
                Log.Debug($"{ex.Message}");
            }
            return;
        }

        /// <summary>
        /// 更新ボタンクリック時の処理
        /// </summary>
        /// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント情報</param>
        private async void Btn_updateOnClick (object sender, EventArgs e)
        {
            // Every step of the refresh is inside this block, so any exception, including one from
            // a missing user ID, is logged and swallowed and no alert is shown.
            try
            {
                // ログ『更新』ボタン
                DebugLogSend.Log(event_ev_refresh, null, MethodBraze.logCustomEvent, MethodFirebase.logEvent);

                // APIロガー
                Log.Trace("会員情報取得APIを呼出す(送信)");
                // 送信電文作成
                WA0060Request l_request = new();
                // User_id and Brand_id are nullable; calling .Value on an empty one throws
                // InvalidOperationException, which the catch below absorbs before any request is
                // sent.
                l_request.User_id = App.Instance.userItem.User_id.Value;
                l_request.Brand_id = App.Instance.userItem.Brand_id.Value;
                // Webサーバから会員情報取得
                NetworkResult<WA0060Response> response = await Network.WA0060PostAsync(l_request);
                // A null network result ends the handler silently; a null DeserializedObject would
                // throw at the Error_code check and be caught.
                if (response != null)
                {
                    WA0060Response Response = response.DeserializedObject;

                    // レスポンスのエラーコードが「0」以外の場合
                    if (Response.Error_code != 0)
                    {
                        // A nonzero error shows the server's message, starts logout without
                        // awaiting it, then stores the close error code as "WA0060_" plus the
                        // code, for example "WA0060_3" for code 3.
                        await AlertDialog.DisplayAlert(null, Response.Error_message, Translator.Instance["btn_close"]);
                        LogoutAsync();
                        // クローズエラー番号(画面遷移系)
                        Settings.SetCloseErrorCode("WA0060_" + Response.Error_code);
                        return;
                    }

                    // 項目設定値の妥当性をチェックする
                    Log.Trace("フォーマットチェックを行う");
                    // A reply that fails the format check shows the RCAPI_025 message and returns
                    // before any local data is compared or saved.
                    if (!Response.IsValid())
                    {
                        // エラーアラートを出力する
                        await DisplayAlert(string.Empty, Translator.Instance["RCAPI_025"], null, Translator.Instance["btn_close"]);
                        return;
                    }

                    // エラーコード=0の場合
                    Log.Trace("エラーコード=0の場合");
                    // ユーザー情報を更新
                    var User = await App.DataBase.GetUserItemAsync();
                    // The comparisons below use the user row read before saveUserItem runs, so
                    // they see the old local values against the new reply.
                    DorreRexDataBase dataBase = App.DataBase;
                    long? userId = User.User_id;
                    string userId2 = await dataBase.GetUserId2Asny(userId.ToString());
                    // A null T_user_id2 is compared as an empty string; for example a stored value
                    // "abc" against a null reply differs, so the tuser_id2 resend flag becomes
                    // "1".
                    string responseUserId2 = "";
                    if (Response.T_user_id2 != null) responseUserId2 = Response.T_user_id2;
                    // Equal values reset the tuser_id2 flag to "0", so each refresh leaves the
                    // flag reflecting only the latest comparison.
                    if (responseUserId2 != userId2)
                    {
                        // ユーザーマスタの再送フラグを'1'へ更新
                        await App.DataBase.UpdateTbUserSendFlg("tuser_id2", "1");
                    }
                    else
                    {
                        // ユーザーマスタの再送フラグを'0'へ更新
                        await App.DataBase.UpdateTbUserSendFlgToZero("tuser_id2", "0");
                    }
                    // The frekbn flag follows the same rule: "1" when the reply's Fre_kbn differs
                    // from the stored row, "0" when it matches.
                    if (Response.Fre_kbn != User.Fre_kbn)
                    {
                        // ユーザーマスタの再送フラグを'1'へ更新
                        await App.DataBase.UpdateTbUserSendFlg("frekbn", "1");
                    }
                    else
                    {
                        // ユーザーマスタの再送フラグを'0'へ更新
                        await App.DataBase.UpdateTbUserSendFlgToZero("frekbn", "0");
                    }

                    // プロファイル更新
                    DebugLogSend.Log(null, new Dictionary<string, string> {
                        { "fre_kbn", $"{Response.Fre_kbn}" },
                        { "tuserid2", $"{Response.T_user_id2}" },
                    }, MethodBraze.setCustomUserAttribute, MethodFirebase.userprofile);

                    // 会員情報格納用テーブル更新結果
                    int l_num = await App.DataBase.saveUserItem(Response);

                    // The brand check runs only when saveUserItem reports exactly one row; it is
                    // started without await, so the handler returns before it finishes.
                    if (l_num == 1)
                    {
                        Log.Event("ブランドチェック");
                        Network.AppCheckBrandAsync("AuthSetPage", false);
                    }
                }
            }
            catch (Exception ex)
            {
                // ToString logs the exception type, message and stack trace, not just the message.
                Log.Debug($"{ex.ToString()}");
            }

            return;
        }

        /// <summary>
        /// Implemented elsewhere and looked up through App.GetTransition; both close paths on this
        /// page call AuthSettingClose through it.
        /// </summary>
        public  interface IAuthSettingTransition
        {
            void AuthSettingClose();
        }
    }
}
