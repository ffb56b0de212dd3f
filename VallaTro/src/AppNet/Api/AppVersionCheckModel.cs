/*
 * Runs the startup version and emergency-maintenance check, and separately sends coupon display
 * logs. VersionCheckAsync fetches the version file and validates it. It then shows or removes the
 * shared maintenance popup according to the current platform's emergency flag. If the installed
 * app is older than the server's version, it prompts for an update, opens the store link and
 * closes the main window. When the file is missing or invalid, or an exception occurs on first
 * launch, it alerts and calls itself again. CouponLogSend posts each new log together with earlier
 * unsent ones kept in the local database.
 */
using Microsoft.Maui.Controls.PlatformConfiguration;
using VallaTro.AppLog;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.Models;
using VallaTro.Service;
using VallaTro.UI.Pages;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Mopups.Services;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace VallaTro.AppNet.Api
{
    public class AppVersionCheckModel : BaseModel, IAppVersionService
    {

        /// <summary>
        /// A single static popup instance, so PopupStack.Contains finds the same page across calls
        /// and the page is never pushed twice.
        /// </summary>
        private static Maintenance maintenancePage = new Maintenance();
        /// <summary>
        /// Set by GetLocalAppVersion. Inside VersionCheckAsync a local Version with the same name
        /// hides this field.
        /// </summary>
        public string localVersion;
        /// <summary>
        /// Keys of the dictionary sent with the debug log when an update is required.
        /// </summary>
        private const string key_os = "OS";
        private const string key_os_ver = "OSバージョン";
        private const string key_app_ver = "アプリバージョン";

        /// <summary>
        /// サーバーのファイルを取得
        /// </summary>
        public async Task<VersionDataResponse> GetVersionFromServer()
        {
            // Stays null when the request or deserialization throws, and VersionCheckAsync treats
            // that the same as a missing file.
            VersionDataResponse serverVersion = null;
            try
            {
                var networkResult = await Network.VersionDataGetAsync();
                serverVersion = networkResult.DeserializedObject;
                _ = networkResult.HttpStatusCode;
            }
            catch(Exception)
            {
            }
            // Written whether or not the fetch succeeded.
            Log.Trace("ファイルが取得できた場合");
            return serverVersion;
        }

        /// <summary>
        /// アプリバーションを取得
        /// </summary>
        /// <returns></returns>
        public string GetLocalAppVersion()
        {   
            Log.Trace("iOS/Androidの標準フレームワークから、インストールされている本アプリのバージョン名を取得する。");
            // Delegates to the IAppVersionService implementation registered with DependencyService
            // and keeps the result in the public field.
            localVersion = DependencyService.Get<IAppVersionService>().GetLocalAppVersion();
            return localVersion;
        }

        /// <summary>
        /// Camel-case settings, used only to serialize a rejected version response into the crash
        /// log body.
        /// </summary>
        private static JsonSerializerSettings GetJsonSettings()
        {
            return new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };
        }

        /// <summary>
        /// Returns true only when an update is required or emergency maintenance is active, so the
        /// caller can stop. Every other path, including failures and retries, returns false.
        /// isRetry marks the nested calls made after an alert.
        /// </summary>
        public async Task<bool> VersionCheckAsync(bool isRetry = false)
        {
            // Captured on entry; this value gates both the alert on exceptions and the URL save at
            // the end.
            bool isFirst = VersionTracking.IsFirstLaunchForCurrentVersion;
            try
            {
                //固定URLからバージョンチェック&緊急メンテナンス情報ファイルを取得する
                Log.Trace("固定URLからバージョンチェック&緊急メンテナンス情報ファイルを取得する");
                var versionDataFromService = await GetVersionFromServer();

                //間違ってApp StoreへのURLが上書きされないように
                var savedAppVersion = Preferences.Get("APP_VER", "");

                // savedAppVersion stays empty until an earlier run has stored a server version.
                // Only then does a missing or invalid file lead to an alert and a retry; otherwise
                // the method just falls through and returns false.
                if (versionDataFromService != null)
                {
                    //フォーマットチェックを行う
                    Log.Trace("フォーマットチェックを行う");
                    if (!versionDataFromService.isValid())
                    {
                        //一旦続行する
                        if (string.IsNullOrEmpty(savedAppVersion))
                        {
                            // Logs the rejected response, serialized in camel case, before asking
                            // the user to retry.
                            ErrorLogSend.Log(App.Instance.deviceID, "1", ErrorLogSend.GetCrashlogBody(nameof(VersionCheckAsync), JsonConvert.SerializeObject(versionDataFromService, GetJsonSettings()) ?? ""));
                            if (DeviceInfo.Platform == DevicePlatform.iOS)
                            {
                                //ネットワーク接続に失敗しました
                                await DependencyService.Get<IDisplayAlertIOS>().DisplayAlertIOS(string.Empty, Resx.Translator.Instance["RCAPI_016"], null, Resx.Translator.Instance["retry"]);
                            }
                            else
                            {
                                await DisplayAlert(
                                            string.Empty, //アプリのバージョン情報が取得できませんでした。
                                            Resx.Translator.Instance["RCAPI_016"], //ネットワーク接続に失敗しました
                                            null, Resx.Translator.Instance["retry"]);
                            }
                            // The retry's result is ignored. After it returns, this call falls
                            // through and returns false, and retries keep nesting for as long as
                            // the failure repeats.
                            await VersionCheckAsync(true);
                        }
                    }
                    else
                    {
                        //緊急メンテチェックを行う
                        Log.Trace("緊急メンテチェックを行う");
                        // Any platform other than iOS reads the Android data. An emergency value
                        // of 1 means maintenance; any other value does not.
                        var IsMaintenance = DeviceInfo.Platform == DevicePlatform.iOS ? versionDataFromService.DataOfIos.emergency == 1 : versionDataFromService.DataOfAndroid.emergency == 1;
                        if (IsMaintenance)
                        {
                            Log.Trace("取得した\"emergency\"の値が1の場合、緊急メンテナンス画像を表示する");
                            //緊急メンテナンス表示
                            if (!MopupService.Instance.PopupStack.Contains(maintenancePage))
                            {
                                // The page is pushed only if it is not already on the popup stack,
                                // so repeated checks never stack duplicates. The else branch
                                // removes it once the flag clears.
                                await MopupService.Instance.PushAsync(maintenancePage, true);
                            }
                        }
                        else
                        {
                            Log.Trace("取得した\"emergency\"の値が0の場合");
                            if (MopupService.Instance.PopupStack.Contains(maintenancePage))
                            {
                                //緊急メンテナンス POPUP消す
                                await MopupService.Instance.RemovePageAsync(maintenancePage, true);
                            }
                        }

                        //アプリバージョンチェックを行う
                        Log.Trace("アプリバージョンチェックを行う");
                        Log.Trace("端末のOS種別を取得する");
                        var serviceAppVersion = DeviceInfo.Platform == DevicePlatform.iOS ? versionDataFromService.DataOfIos.version_name : versionDataFromService.DataOfAndroid.version_name;
                        string storeUrl = DeviceInfo.Platform == DevicePlatform.iOS ? versionDataFromService.DataOfIos.link : versionDataFromService.DataOfAndroid.link;
                        // Version parses dotted numbers, and a null, empty or malformed string
                        // throws and jumps to the catch block. Example: installed 1.2.3 against
                        // server 1.3.0 gives CompareTo -1, which takes the update path.
                        Version localVersion = new Version(GetLocalAppVersion());
                        Version serviceVersion = new Version(serviceAppVersion);
                        Log.Trace("取得したアプリバージョンを比較する");

                        var resultVersion = localVersion.CompareTo(serviceVersion);
                        if (!string.IsNullOrEmpty(serviceAppVersion))
                        {
                            // Stored so that a later failed fetch finds a saved version, and so
                            // the store link is available when the update button is pressed.
                            Preferences.Set("APP_VER", serviceAppVersion);
                            //App Storeのバージョン更新ボタンを押下した時に、
                            //STORE_UR情報を取るため、Preferencesに保存する。
                            Preferences.Set("APP_LINK", storeUrl);
                        }

                        //開いたページがプロフィーネページですか
                        if (!Preferences.ContainsKey("FLAG_PROFILE_IS_FIRST"))
                        {
                            // Each flag is written only when its key is absent, so an existing
                            // value is kept.
                            Preferences.Set("FLAG_PROFILE_IS_FIRST", true);
                        }

                        //App初めてオープンするかどうか。
                        if (!Preferences.ContainsKey("IS_BRAZE_FIRST"))
                        {
                            Preferences.Set("IS_BRAZE_FIRST", true);
                        }

                        // A negative result means the installed version is older than the
                        // server's.
                        if (resultVersion < 0)
                        {
                            Log.Trace("Url");
                            // Sends the platform, OS version and installed version under the
                            // constant keys before the prompt.
                            DebugLogSend.Log(null, new Dictionary<string, string>
                            {
                                { key_os,   DeviceInfo.Platform.ToString()},
                                { key_os_ver,   DeviceInfo.VersionString},
                                { key_app_ver,   localVersion.ToString()}
                            }, MethodRepro.setStringUserProfile, MethodFirebase.userprofile);
                            if (DeviceInfo.Platform == DevicePlatform.iOS)
                            {
                                //アップデートして下さい
                                await DependencyService.Get<IDisplayAlertIOS>().DisplayAlertIOS(string.Empty, Resx.Translator.Instance["RCAPI_017"], null, Resx.Translator.Instance["popup_update"]);
                            }
                            else
                            {
                                VersionDialogBox versionDialogBox = new VersionDialogBox(null, Resx.Translator.Instance["RCAPI_017"], Resx.Translator.Instance["popup_update"]);
                                await versionDialogBox.Show();
                            }
                            // The store is opened after the prompt is dismissed. The current
                            // process is then asked to close its main window, and true is
                            // returned.
                            GotoAppStore(storeUrl);
                            Process p = Process.GetCurrentProcess();
                            p.CloseMainWindow();
                            return true;
                        }

                        // Maintenance returns true only after the version comparison, so an
                        // outdated app is still sent to the store during maintenance.
                        if (IsMaintenance)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    // A null file means the fetch failed. With no saved version, the crash log
                    // records the network-failure message.
                    if (string.IsNullOrEmpty(savedAppVersion))
                    {
                        ErrorLogSend.Log(App.Instance.deviceID, "1", ErrorLogSend.GetCrashlogBody(nameof(VersionCheckAsync), Resx.Translator.Instance["RCAPI_016"]));
                        // Skipped while another alert dialog or the no-internet dialog is showing,
                        // and in that case no retry is made either.
                        if (!AlertDialog.isShowing && !AlertDialog.isShowingNoInternet)
                        {
                            if (DeviceInfo.Platform == DevicePlatform.iOS)
                            {
                                await DependencyService.Get<IDisplayAlertIOS>().DisplayAlertIOS(
                                                string.Empty, //アプリのバージョン情報が取得できませんでした。
                                                Resx.Translator.Instance["RCAPI_016"], //ネットワーク接続に失敗しました
                                                null, Resx.Translator.Instance["retry"]);
                            }
                            else
                            {
                                await DisplayAlert(
                                            string.Empty, //アプリのバージョン情報が取得できませんでした。
                                            Resx.Translator.Instance["RCAPI_016"], //ネットワーク接続に失敗しました
                                            null, Resx.Translator.Instance["retry"]);
                            }
                            await VersionCheckAsync(true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception, such as an unparsable version string, leads to an alert and a
                // retry only on the first launch of this version. Otherwise it is swallowed and
                // false is returned.
                if (isFirst)
                {
                    Log.Debug("{ex}");
                    ErrorLogSend.Log(App.Instance.deviceID, "1", ErrorLogSend.GetCrashlogBody(nameof(VersionCheckAsync), ex.ToString()));
                    if (!AlertDialog.isShowing && !AlertDialog.isShowingNoInternet)
                    {
                        if (DeviceInfo.Platform == DevicePlatform.iOS)
                        {
                            await DependencyService.Get<IDisplayAlertIOS>().DisplayAlertIOS(
                                            string.Empty, //アプリのバージョン情報が取得できませんでした。
                                            Resx.Translator.Instance["RCAPI_016"], //ネットワーク接続に失敗しました
                                            null, Resx.Translator.Instance["retry"]);
                        }
                        else
                        {
                            await DisplayAlert(
                                        string.Empty, //アプリのバージョン情報が取得できませんでした。
                                        Resx.Translator.Instance["RCAPI_016"], //ネットワーク接続に失敗しました
                                        null, Resx.Translator.Instance["retry"]);
                        }
                        await VersionCheckAsync(true);
                    }
                }
            }
            // Both operands are bools, so & gives the same result as &&. The URL info is saved
            // only by the outermost call, on the first launch of this version.
            if (!isRetry & isFirst)
            {
                //URL情報を外部DBに登録
                try
                {
                    await App.DataBase.SaveTbUrlInfoItemAsync();
                }
                catch (Exception)
                {
                    Log.Debug("{ex}");
                }
            }
            return false;
        }

        public void GotoAppStore(string url)
        {
            // Delegates opening the store URL to the registered platform service.
            DependencyService.Get<IAppVersionService>().GotoAppStore(url);
        }
    }
}

namespace VallaTro.AppLog
{
    public static class CouponLogSend
    {
        public static string COUPON_SHGRID_START_APP = "5009661";
        /// <summary>
        /// Local time on a 24-hour clock with milliseconds, used for the coupon display time.
        /// </summary>
        private static string FORMAT = "yyyy/MM/dd HH:mm:ss.fff";

        /// <summary>
        /// Posts the new entry in one request together with every previously failed entry. On
        /// response code 10000 the stored failures are cleared. On any other code, or when the post
        /// throws, only the new entry is stored with that code ("" when none came back), and it is
        /// sent again with the next call.
        /// </summary>
        public static async void Log(string couponShgrId, string couponMemberId)
        {
            var couponLog = new CouponLog()
            {
                shgrid = couponShgrId,
                member_id = couponMemberId,
                coupon_display_time = DateTime.Now.ToString(FORMAT)
            };

            // Earlier failures are loaded first so the batch includes them; this read sits outside
            // the try block.
            var ListCouponLog = await App.DataBase.getAllCouponErrorLogAsync();
            ListCouponLog.Add(couponLog);

            string responsePost = "";

            try
            {
                var result = await Network.ApiCouponListPostAsync(new CouponLogJson(ListCouponLog));
                // A missing deserialized object throws here and lands in the catch, leaving
                // responsePost empty.
                responsePost = result.DeserializedObject.code.ToString();
            }
            catch (Exception ex)
            {
                ExceptionCheck.DBExceptionCheck(ex, PageID.Other);
            }
            finally
            {
                // The code is compared as text, so it must equal "10000" exactly.
                if (responsePost == "10000")
                {
                    await App.DataBase.clearCouponErrorLogAsync();
                }
                else
                {
                    couponLog.errorcode = responsePost;
                    await App.DataBase.InsertCouponErrorLogAsync(couponLog);
                }

            }
        }
    }
}
