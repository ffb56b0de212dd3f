/*
 * Runs the startup sequence behind the splash screen and then chooses the first page. When it is
 * called without actions, it refreshes the push and location permission settings. It then checks
 * the app version, migrates settings and prepares the local database tables. If a stored user
 * exists, it refreshes the account and favourites, sends user profile analytics and loads all
 * data. The next page is chosen either through caller-supplied actions (index 0 walkthrough, 1
 * login, 2 home, 3 user agreement) or, with no actions, through GoXamarin, which sets up the page
 * on the application coordinator and then raises GoXamarinEvent. A call made while IsBusy is set
 * returns at once.
 */
namespace VallaTro.UI.Pages;

using VallaTro.UI.Coordinator;
using System.Collections.Generic;
using VallaTro.AppLog;
using System.Net.Http;
using VallaTro.AppNet.Api;
using VallaTro.Service;
using VallaTro.DB;


/// <summary>
/// Receives the page chosen when navigation goes through GoXamarin rather than through
/// caller-supplied actions.
/// </summary>
public delegate void GoXamarinDelege(XamarinInitPage page);
///<summary>
/// アプリ画面イベントのバックグラウンド処理クラス
///</summary>
public class SplashModel : BaseModel
{
    /// <summary>
    /// Set from DateTime.Now.Millisecond, so it holds only the 0–999 millisecond part of the clock,
    /// not a full timestamp.
    /// </summary>
    private int StartTime;

    /// <summary>
    /// Event names, property keys and values passed to the logging and analytics calls.
    /// </summary>
    const string key_push_setting = "OS側のPUSH通知許諾";
    const string key_login_finished = "ログイン有無";
    const string key_splash_screen_show = "SAT01_スプラッシュ";
    const string key_splash_screen = "PV_splash_screen";
    const string key_fre_kbn = "VIPSTD区分";
    const string key_user_id = "user_id";
    const string key_app_ver = "アプリバージョン";
    const string key_kiki_cd = "グループID";
    const string key_brand_id = "ブランドID";
    const string key_brand_name = "ブランド名";
    const string Key_LikedCount = "お気に入り登録総件数";

    const string value_login_finished = "有";

    /// <summary>
    /// GoXamarinイベントのコールバック
    /// </summary>
    public event GoXamarinDelege GoXamarinEvent;

    ///<summary>
    ///ログインフラグによって次のページを決定
    ///</summary>
    public async void ToNextPage(int i)
    {
        // Each permission is refreshed only when its preference key already exists; a failure here
        // is logged and page selection still runs.
        try
        {
            // プッシュ通知権限を確認
            if (Preferences.ContainsKey("PUSH_INFO"))
            {
                Settings.SetPushPermission(DependencyService.Get<ILocationPermissionCheck>().HasPushPermission());
            }
            // 位置情報権限を確認
            if (Preferences.ContainsKey("POSITION_INFO"))
            {
                Settings.SetLocationPermission(DependencyService.Get<ILocationPermissionCheck>().HasLocationPermission(true));
            }
        }
        catch (System.Exception ex)
        {
            AppLog.Log.Debug($"{ex}");
        }
        // 0 goes to the walkthrough, 1 to login and 3 to the user agreement; any other value,
        // including 2, does nothing.
        switch (i)
        {
            case 0:
                // ウォークスルーページへ
                await GoXamarin(XamarinInitPage.WalkThrough);
                break;

            case 1:
                // ログインページへ
                await GoXamarin(XamarinInitPage.Login);
                break;

            case 3:
                // 利用規約ページへ
                await GoXamarin(XamarinInitPage.UserAgreementPage);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public SplashModel(GoXamarinDelege goXamarinDelege)
    {
        // Subscribing here lets GoXamarin reach the page's handler when it raises the event.
        GoXamarinEvent += goXamarinDelege;
    }

    ///<summary>
    ///画面表示
    ///</summary>
    public async void executeSplashLogicAsync(Action[]? actions = null)
    {
        // Re-entry guard; the flag is set a few lines below, before any awaited work starts.
        if (IsBusy)
        {
            return;
        }
        try
        {
            AppLog.Log.Event("Splash イベント");
            AppLog.Log.View(PageID.Splash);
            IsBusy = true;

            // Callers that pass actions skip this permission refresh; only the path without
            // actions runs it.
            if (actions == null)
            {
                // プッシュ通知権限を確認
                if (Preferences.ContainsKey("PUSH_INFO"))
                {
                    Settings.SetPushPermission(DependencyService.Get<ILocationPermissionCheck>().HasPushPermission());
                }
                // 位置情報権限を確認
                if (Preferences.ContainsKey("POSITION_INFO"))
                {
                    Settings.SetLocationPermission(DependencyService.Get<ILocationPermissionCheck>().HasLocationPermission(true));
                }
            }
            StartTime = DateTime.Now.Millisecond;
            // The area is reset to this fixed value on every launch.
            Settings.SetArea("zenkoku");
            VersionTracking.Track();
            try
            {
                AppLog.Log.Trace("No. 01");

                AppVersionCheckModel appVersionCheckModel = new AppVersionCheckModel();
                // A true result from the version check ends startup here, with no navigation and
                // no user data loading.
                if (await appVersionCheckModel.VersionCheckAsync(false) == true)
                {
                    return;
                }

                AppLog.DebugLogSend.CrashLogCheck();

                AppLog.Log.Trace("No. 02");
            }
            catch (System.Exception ex)
            {
                // Exceptions from the version check or the crash log check are handed to
                // DBExceptionCheck, and startup continues.
                ExceptionCheck.DBExceptionCheck(ex, PageID.Splash);
            }
            try
            {
                Settings.MigrateOldSettings();
            }
            catch (System.Exception ex)
            {
                // A migration failure is logged and not rethrown, so the database steps still run.
                AppLog.Log.Error("", ex);
                AppLog.Log.Trace("No. 12");
            }
            // A result of 0 creates the send-flag table and adds columns; any other result only
            // logs that the user profile table exists.
            if (await App.DataBase.CheckTbExit() == 0)
            {
                App.DataBase.CreateTbUserSendFlg();

                await App.DataBase.AddTableColum();


            }
            else
            {
                AppLog.Log.Trace("「ユーザープロフィール」テーブル 存在する");


            }

            await App.DataBase.DeleteTbIfExit();

            // ユーザーDBからユーザー情報を取得する
            App.Instance.userItem = await App.DataBase.GetUserItemAsync();
            if (App.Instance.userItem != null)
            {
                await AppNet.Network.AccountCheck(true);
                await AppNet.Network.AccountInfoUpdate();
                App.Instance.userItem = await App.DataBase.GetUserItemAsync();
                if (App.Instance.userItem != null)
                {
                    await AppNet.Network.UpdateFavDate();

                    // 0 (first send, or an error in the check) sends the full profile; any nonzero
                    // value sends it with sendFirebaseOnly set.
                    if (await firstSendMessageCheck() == 0)
                    {
                        await userprofileSend();
                    }
                    else
                    {
                        await userprofileSend(true);
                    }
                }
            }

            // スプラッシュ画面 表示.
            AppLog.DebugLogSend.Log(key_splash_screen_show);
            AppLog.DebugLogSend.Log(key_splash_screen, null,MethodBraze.logCustomEvent, MethodFirebase.empty);

            // ユーザーIDログインチェック
            if (App.Instance.userItem != null)
            {
                // メインページへ
                if (actions != null)
                {
                    actions[2]();
                }
                // すべてのデータを取得

                AppLog.Log.Trace("SPEEDTEST getData");
                // The flag is true only when the stored AUTH_METHOD is "AUTH_METHOD_A"; a missing
                // key falls back to "AUTH_METHOD_Init" and gives false.
                await AppNet.Network.getFirstAllData(Preferences.Get("AUTH_METHOD", "AUTH_METHOD_Init") == "AUTH_METHOD_A");
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    // On this path the custom scheme runs only on iOS, after the data load
                    // finishes.
                    Views.MyShell.RunCustomScheme();
                }
            }
            else
            {

                // ウォークスルー画面へ
                toPageCheck(actions);
            }

            AppLog.Log.Trace("No. 08");
        }
        catch (System.Exception ex)
        {
            // Any exception that reaches here is only logged, and no page change follows.
            AppLog.Log.Debug($"{ex}");
        }
    }

    ///<summary>
    ///初回起動時の判定
    ///</summary>
    private async Task<int> firstSendMessageCheck()
    {
        try
        {
            int count = 0;
            // Before reading the flag, this also sends a changeUser event with the user id. The
            // caller guarantees that userItem is non-null. A stored first_time of 0 updates the
            // send flags, marks first time and returns 0. Otherwise the stored value is returned,
            // and any exception also yields 0.
            TB_USER_SEND_FLG item = await App.DataBase.SelectFirstTime();

            AppLog.DebugLogSend.Log(null, new Dictionary<string, string>()
            {
                    { key_user_id, $"{App.Instance.userItem.User_id}"}
            }, MethodBraze.changeUser, MethodFirebase.empty);

            if (item.first_time == 0)
            {
                await App.DataBase.UpdateTbUserSendFlgAsync();
                await App.DataBase.SetFirstTime();
                return count;
            }
            else
            {
                return item.first_time;
            }
        }
        catch (Exception e)
        { 
            AppLog.Log.Debug($"{e}");
            return 0;
        }
    }

    private async Task userprofileSend(bool sendFirebaseOnly = false)
    {
        // Sets the analytics user id, then builds profile properties in which null strings become
        // "". tuserid2 is looked up with the freshly read database row's User_id, while the other
        // properties come from App.Instance.userItem.
        var analytics = DependencyService.Get<IAnalyticsService>();
        analytics.SetUserId(App.Instance.userItem.User_id.ToString());

        TB_USER_ITEM tbUser = await App.DataBase.GetUserItemAsync();

        string tuserid2 = await App.DataBase.GetUserId2Asny(tbUser.User_id.ToString());

        Dictionary<string, string> props = new Dictionary<string, string>()
        {
            { "brnd_nm",App.Instance.userItem.Brand_name ?? "" },
            { "brand_ID",$"{App.Instance.userItem.Brand_id}" },
            { "kiki_cd", $"{App.Instance.userItem.Kiki_cd}" },
            { "fre_kbn", App.Instance.userItem.Fre_kbn ?? "" },
            { "tuserid2", tuserid2 == null? "":tuserid2 },
        };

        List<TB_PRODUCT_FAV_ITEM> tB_PRODUCT = await App.DataBase.GetProductFav();

        // The favourite flag comes from GetEventlogBody built over the stored favourite products;
        // null becomes "".
        props.Add("appfavorite", new AppLog.ErrorLogSend.GetEventlogBody("", "", tB_PRODUCT).IsLikedRegisted ?? "");

        // sendFirebaseOnly picks MethodBraze.userprofile rather than setBrazeUserProfile; the
        // Firebase method is userprofile either way.
        AppLog.DebugLogSend.Log(null, props, sendFirebaseOnly ? MethodBraze.userprofile : MethodBraze.setBrazeUserProfile, MethodFirebase.userprofile);
    }

    private async void toPageCheck(Action[]? actions)
    {
        // ウォークスルー画面へ
        if (Settings.IsTermAgreed())
        {
            switch (Settings.GetIsWalkThrough())
            {
                case 0:
                    // ウォークスルー画面へ
                    if (actions == null)
                    {
                        await GoXamarin(XamarinInitPage.WalkThrough);
                    }
                    else
                    {
                        actions[0]();
                    }
                    break;

                case 1:
                    if (App.Instance.userItem == null)

                    {
                        // ログイン画面へ
                        if (actions == null)
                        {
                            await GoXamarin(XamarinInitPage.Login);
                        }
                        else
                        {
                            actions[1]();
                        }
                    }
                    else
                    {
                        // メインページへ
                        if (actions != null)
                        {
                            actions[2]();
                        }
                        // すべてのデータを取得

                        AppLog.Log.Trace("SPEEDTEST getData");
                        await AppNet.Network.getFirstAllData(Preferences.Get("AUTH_METHOD", "AUTH_METHOD_Init") == "AUTH_METHOD_A");
                        // On this path the custom scheme runs only on Android.
                        if (DeviceInfo.Platform == DevicePlatform.Android)
                        {
                            Views.MyShell.RunCustomScheme();
                        }
                    }
                    break;
            }
        }
        else
        {
            if (actions == null)
            {
                await GoXamarin(XamarinInitPage.UserAgreementPage);
            }
            else
            {
                actions[3]();
            }
        }
    }

    /// <summary>
    /// Xamarin ページの表示
    /// 初期化 → 表示
    /// </summary>
    /// <param name="page">Xamarin 表示ページ</param>
    /// <param name="args">将来用の引数</param>
    private async Task GoXamarin(XamarinInitPage page, object[]? args = null)
    {
        AppLog.Log.Trace("No. 09");
        try
        {
            // The page is set up on the coordinator before the event is raised, so a SetupPage
            // exception stops the event. args is passed through unchanged, and Log.End runs
            // whether or not an exception occurred.
            AppLog.Log.Trace($"No. 11  User: page: {page}");
            App.Instance.applicationCoordinator.SetupPage(page, args);
            GoXamarinEvent?.Invoke(page);
        }
        catch (System.Exception ex)
        {
            AppLog.Log.Debug($"{ex}");
        }
        AppLog.Log.End();
    }
}
