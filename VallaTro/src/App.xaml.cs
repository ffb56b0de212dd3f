/*
 * Starts the MAUI application as a singleton reachable through the static Instance, first showing
 * a SplashPage inside a NavigationPage, and holds app-level state that pages read and write
 * directly: login and auth flags, map position, search results and device details. On each resume
 * it re-reads the push and location permissions. When a user item exists it also updates account
 * info and, after a one-second delay, runs an account check before asking the shell for a version
 * check. It also refreshes a coupon page that is open on resume, creates the SQLite database on
 * first use, and keeps cross-view-model values in AppViewModel, a two-level dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using VallaTro;
using VallaTro.AppLog;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.Data;
using VallaTro.DB;
using VallaTro.Models.TeldaVo;
using VallaTro.Resx;
using VallaTro.Service;
using VallaTro.UI.Coordinator;
using VallaTro.UI.Pages;
using VallaTro.UI.Views;
using Constants = VallaTro.Constants;

namespace VallaTro
{
    public partial class App : Microsoft.Maui.Controls.Application
    {
        /// <summary>
        /// Six fixed user-property key names; the property has no setter, but its array elements
        /// can still be overwritten.
        /// </summary>
        public string[] FirebaseUserPropertyKeys { get; } = {   "brnd_nm", "brand_ID", "kiki_cd", "fre_kbn", "tuserid2", "appfavorite" };

        /// <summary>
        /// Parameterless void callback signatures for the sleep and resume hooks that other pages
        /// register through the setter-only properties further down.
        /// </summary>
        public delegate void OnResumeDelege();
        public delegate void OnSleepDelege();

        public static bool IsWalkThrough = true;
        public bool mapInitializationFail = true;
        public bool mapLoadFail = false;

        public List<SearchCommonResult> commonResults = new List<SearchCommonResult>();
        public bool isShowingAlert = false;

        public bool isDataOnAppearProcessing = false;

        public string accessToken = "";
        public bool checkLogin = false;

        /// <summary>
        /// バックグラウンドに入った時に位置情報許可をしていない場合はここをtrueにする。フォアグラウンドに戻るときにbrazeとfirebaseに位置情報許可されたかどうか送信する
        /// </summary>
        public static bool backgroundSetLocationPermissions = false;

        /// <summary>
        /// Assigned in the constructor, so it is null until App has been constructed; OnResume
        /// reads userItem through it.
        /// </summary>
        public static App Instance { set; get; }
        public TB_USER_ITEM userItem { set; get; }
        public KeywordSearchConditions keywordSearchConditions { set; get; }
        public bool iosJumpMapPage = true;

        /// <summary>
        /// PushAuthFlg polls this flag and IsAuthUnUsed and finishes only once either one becomes
        /// true.
        /// </summary>
        public bool IsAuthed = false;
        public Task<int> Auth;

        public bool IsAuthUnUsed = false;

        public bool LocationPermissions = true;

        public bool MapProductapped = false;

        public double MapLatitude;
        public double MapLongitude;

        /// <summary>
        /// Static fields, read from DeviceInfo once before the App type is first used and shared by
        /// all code.
        /// </summary>
        public static string client_name = DeviceInfo.Platform.ToString();

        public static string os_version = DeviceInfo.VersionString;
        public static string terminal_name = DeviceInfo.Model;

        /// <summary>
        /// GetTransition&lt;T&gt; returns this object when it is of the requested type.
        /// </summary>
        public ApplicationCoordinator applicationCoordinator = new ApplicationCoordinator();

        public Constants.tabPageID? CheckIndex = null;

        public bool SetLocation = false;
        public bool showSlide = false;

        /// <summary>
        /// The single store behind GetAppViewModel; as an instance field of App it lives as long as
        /// the App object.
        /// </summary>
        private AppViewModel appViewModel = new AppViewModel();

        public string appversion = "";
        public string OSversion = "";
        public string deviceName = "";
        public string deviceID = "";

        /// <summary>
        /// カテゴリ一覧へ遷移する時に、マップ画面の再描画を抑制
        /// </summary>
        public bool JumpMapPaged = false;

        public bool guideSlideMenu = false;

        private AreaCouponPage areaCouponPage;
        private NativeCouponDetailPage nativeCouponDetailPage;

        public App()
        {
            this.InitializeComponent();
            Instance = this;

            // Registering the code-pages provider lets Encoding.GetEncoding return non-Unicode
            // code pages such as Shift_JIS, which .NET does not supply by default.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            Translator.Instance.SetLanguage(Settings.GetLanguage(), true, true);

            // Forces the light theme whatever the device setting is.
            Microsoft.Maui.Controls.Application.Current.UserAppTheme = AppTheme.Light;

            // Empty string when no DEVICEID has been stored yet.
            deviceID = Microsoft.Maui.Storage.Preferences.Get("DEVICEID", "");
            appversion = DependencyService.Get<IAppVersionService>().GetLocalAppVersion();
            OSversion = DeviceInfo.VersionString;
            deviceName = DeviceInfo.Name;
            MainPage = new NavigationPage(new SplashPage());
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnSleep()
        {
            // Subscribers to the BACK_GROUND message with an App sender are notified each time the
            // app goes to the background.
            MessagingCenter.Send(this, "BACK_GROUND");
            base.OnSleep();
        }

        protected override void OnResume()
        {
            base.OnResume();

            var myShell = Application.Current.MainPage as MyShell;

            // Both permissions are read again on every resume because the user may have changed
            // them in system settings while the app was away.
            Settings.SetPushPermission(DependencyService.Get<VallaTro.Service.ILocationPermissionCheck>().HasPushPermission());                   // set appropriate permissions.
            Settings.SetLocationPermission(DependencyService.Get<VallaTro.Service.ILocationPermissionCheck>().HasLocationPermission(false));

            // Account work runs only once a user item is loaded; both calls are async void and not
            // awaited, so OnResume returns before they finish, and their order of completion is
            // not fixed.
            if (Instance.userItem != null)
            {
                OnResumeAsync();
                UpdateUserDateAsync();
            }
            // AreaCouponPage に遷移中ならば、AreaCouponPage に再度クーポン情報を取りに行き更新
            if (Shell.Current != null && Shell.Current.CurrentPage is AreaCouponPage)
            {
                areaCouponPage = (AreaCouponPage)Shell.Current.CurrentPage;
                areaCouponPage.UpdateFav();
            }
            // 新クーポン詳細に遷移中ならば、 に再度クーポン情報を取りに行き更新
            else if (Shell.Current != null && Shell.Current.CurrentPage is NativeCouponDetailPage)
            {
                nativeCouponDetailPage = (NativeCouponDetailPage)Shell.Current.CurrentPage;
                // Reloads the coupon using the view model's stored shgrId and redraws the tokuten
                // list in the success callback; the third argument is passed as null.
                nativeCouponDetailPage.ViewModel.LoadCoupon(nativeCouponDetailPage.ViewModel.shgrId, () => nativeCouponDetailPage.UpdateTokutenList(), null);
            }

            // The flag is cleared before logging, so the event is sent once for each trip that set
            // it. The value sent is 許可する when location permission is now stored as granted and
            // 許可しない otherwise, logged through both MethodBraze.logCustomEvent and
            // MethodFirebase.logEvent.
            if (backgroundSetLocationPermissions)
            {
                backgroundSetLocationPermissions = false;
                DebugLogSend.Log(event_EV_location_auth,
                    new Dictionary<string, string>() { { key_position_auth, Settings.GetLocationPermission() ? able_location_auth : unable_location_auth } },
                    MethodBraze.logCustomEvent,
                    MethodFirebase.logEvent);
            }
        }

        /// <summary>
        /// Event name and parameter key and values for the location-permission log sent from
        /// OnResume.
        /// </summary>
        private const string event_EV_location_auth = "EV_location_auth";       // 端末位置情報許可
        private const string key_position_auth = "position_auth";            // 位置情報許可
        private const string able_location_auth = "許可する";
        private const string unable_location_auth = "許可しない";


        /// <summary>
        /// async void, so callers cannot await completion and exceptions from AccountInfoUpdate do
        /// not reach the caller.
        /// </summary>
        public async void UpdateUserDateAsync()
        {
            await Network.AccountInfoUpdate();
        }


        async void OnResumeAsync()
        {
            await Task.Delay(1000);

            await Task.Run(async () =>
            {
                try
                {
                    // When AccountCheck returns true the foreground work is skipped; when it
                    // returns false, or throws and the exception is logged, SendForeGround still
                    // runs.
                    if (await Network.AccountCheck(false)) 
                        return;
                }
                catch(Exception ex)
                {
                    Log.Debug($"{ex}");
                }
                // Inside Task.Run this call runs on a thread-pool thread, so the MyShell methods
                // are called off the UI thread.
                SendForeGround();
            });

        }

        public void SendForeGround()
        {
            // Does nothing while MyShell.Instance is null.
            if (MyShell.Instance != null)
            {
                MyShell.Instance.VersionCheck();
                MyShell.Instance.toCheckCommonResults();
                Log.Debug($"App ForeGround の時刻 == {DateTime.Now}");
            }
        }

        /// <summary>
        /// 他ページからデータ再取得処理を呼ぶ遷移用（デリゲート、コールバック用）
        /// </summary>
        public OnSleepDelege DelegeOnSleep { private get; set; }

        /// <summary>
        /// 他ページからデータ再取得処理を呼ぶ遷移用（デリゲート、コールバック用）
        /// </summary>

        public OnSleepDelege DelegeOnResume { private get; set; }

        /// <summary>
        /// 指定の型を返却する（ページ遷移用）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T GetTransition<T>() where T : class
        {
            // Only the applicationCoordinator is checked; if it is not a T, the result is null
            // because T is constrained to a class.
            var coordinator = ((App)Application.Current).applicationCoordinator;
            if (coordinator is T)
            {
                return coordinator as T;
            }

            return default(T);
        }

        /// <summary>
        /// ViewModelからViewModelにデータを送信する場合は利用する
        /// ※保存されるのはアプリキルされるまで永続する
        /// </summary>
        public static AppViewModel GetAppViewModel()
        {
            return ((App)Application.Current).appViewModel;
        }


        static DorreRexDataBase database;

        public static DorreRexDataBase DataBase
        {
            get
            {
                // Created on first access and reused afterwards; on Android the file is placed
                // under MyDocuments, and on other platforms under LocalApplicationData, both named
                // DorreRexSQLite.db.
                if (database == null)
                {
                    database = new DorreRexDataBase(System.IO.Path.Combine(System.Environment.GetFolderPath(DeviceInfo.Platform == DevicePlatform.Android ? System.Environment.SpecialFolder.MyDocuments : System.Environment.SpecialFolder.LocalApplicationData), "DorreRexSQLite.db"));
                }
                return database;
            }
        }

        // 端末認証使用可能になったupdate
        public void AuthAvailableDialog()
        {
            try
            {
                // On iOS, a main display of at most 640 by 1136 pixels sets the small-screen flag
                // passed to the popup, so 640x1136 gives true and 750x1334 gives false; on other
                // platforms the flag stays false. Any exception, such as a null IMessagePopup
                // service, is caught and logged.
                var iPhone5 = false;
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    var pageWidth = Current.MainPage.Width;
                    var displayInfo = DeviceDisplay.MainDisplayInfo;
                    if (displayInfo.Width <= 640 && displayInfo.Height <= 1136) iPhone5 = true;
                }
                DependencyService.Get<IMessagePopup>().MessagePopup("端末認証が使用可能になりました", iPhone5);
            }
            catch(Exception ex)
            {
                Log.Debug($"{ex}");
            }
        }
        // プッシュ認証通知間にあっている場合は、認証待ちする
        public async Task<bool> PushAuthFlg()
        {
            // Polls every 250 ms with no timeout and always waits at least one tick even when a
            // flag is already set; it returns false when only IsAuthUnUsed became true.
            do
            {
                await Task.Delay(250);
            } while (IsAuthed == false && IsAuthUnUsed == false);

            return IsAuthed;
        }
    }

    /// <summary>
    /// Two-level store keyed first by a view-model name and then by a property name; values are
    /// held as object, so callers cast them when reading.
    /// </summary>
    public class AppViewModel
    {
        // データ保存用変数
        public Dictionary<string, Dictionary<string, object>> AppData { get; set; } = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>
        /// ViewModelに指定した値を保存する
        /// </summary>
        /// <param name="viewModelName">ViewModel識別名</param>
        /// <param name="propertyName">プロパティ属性名</param>
        /// <param name="value">データ（参照型や単体のプリミティブ型で無いと正しい挙動は見込めない）</param>
        public void Commit(string viewModelName, string propertyName, object value)
        {
            // Blank or whitespace names are logged and ignored, so nothing is stored.
            if (string.IsNullOrWhiteSpace(viewModelName))
            {
                Log.Error("viewModelName is null.");
                return;
            }
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                Log.Error("propertyName is null.");
                return;
            }

            // An existing view-model entry is updated in place, so Commit("Search","Page",2)
            // followed by Commit("Search","Page",3) leaves 3; a new view-model name gets a fresh
            // inner dictionary.
            if (AppData.ContainsKey(viewModelName))
            {
                AppData[viewModelName][propertyName] = value;
            }
            else
            {
                var dic = new Dictionary<string, object> { [propertyName] = value };
                AppData[viewModelName] = dic;
            }
        }

        /// <summary>
        /// ViewModelに指定した値を取得する（保存されていない場合はnullを返却）
        /// </summary>
        /// <param name="viewModelName">ViewModel識別名</param>
        /// <param name="propertyName">プロパティ属性名</param>
        /// <param name="defaultValue">保存されていなかった場合のデフォルト値</param>
        /// <returns>データ</returns>
        public object GetValue(string viewModelName, string propertyName, object defaultValue)
        {
            if (string.IsNullOrWhiteSpace(viewModelName))
            {
                Log.Error("viewModelName is null.");
                return defaultValue;
            }
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                Log.Error("propertyName is null.");
                return defaultValue;
            }

            // Returns defaultValue when either level is missing; a stored null is returned as
            // null, not replaced by defaultValue.
            if (AppData.ContainsKey(viewModelName) && AppData[viewModelName].ContainsKey(propertyName))
            {
                return AppData[viewModelName][propertyName];
            }
            else
            {
                return defaultValue;
            }
        }

    }
}
