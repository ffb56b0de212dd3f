/*
 * Handles incoming custom-scheme and http URLs by keeping them in static state and later routing
 * them to screens, the browser or login. SetActivity_Buffer parks a URL. ResumeBufferCheck moves
 * it through ResumeFromURL into URL and raises SCHEME_NATIGATION_FLG. TapPushTransitionCheck then
 * dispatches on substrings of URL: screen codes, a login value, a questionnaire host or plain
 * links. PageNavigationFinished clears the state afterwards. OpenURLBrowser resolves relative
 * paths against the user's host and asks for confirmation before launching. LogInUrlSchemeCheck
 * decrypts the value parameter and logs in only when its timestamp is fresh.
 */
using VallaTro.UI.Pages;
using VallaTro.AppLog;
using VallaTro.Resx;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.ApplicationModel;
using VallaTro.AppNet.Api;
using VallaTro.UI.Views;
using VallaTro.UI.Views.ToolbarModel;
namespace VallaTro.Service
{
    public static class CustomScheme
    {


        /// <summary>
        /// Set by ResumeFromURL and cleared by PageNavigationFinished. TapPushTransitionCheck
        /// routes scheme URLs only while it is true.
        /// </summary>
        public static bool SCHEME_NATIGATION_FLG { get; set; } = false;
        public static string URL { get; set; }
        public static Boolean Activity_Buffer_Flg { get; set; }
        public static string ACTIVITY_BUFFER_URL { get; set; }
        public static string ACTIVITY_DEEPLINK_URL { get; set; }

        public static void SetActivity_Buffer(string url)
        {
            // Holds the URL without touching URL or the navigation flag until ResumeBufferCheck
            // runs.
            Activity_Buffer_Flg = true;
            ACTIVITY_BUFFER_URL = url;
        }

        public static void ResumeBufferCheck()
        {

            if (Activity_Buffer_Flg)
            {
                // ResumeFromURL copies the buffered URL first, and only then is the buffer
                // cleared, so it is consumed once.
                ResumeFromURL(ACTIVITY_BUFFER_URL);
                Activity_Buffer_Flg = false;
                ACTIVITY_BUFFER_URL = null;
            }
        }

        public static void ResumeFromURL(string url)
        {
            SCHEME_NATIGATION_FLG = true;
            URL = url;
        }

        public static void SetDEEPLINK_URL(string url)
        {
            // The deep link is stored apart from both URL and the buffer.
            ACTIVITY_DEEPLINK_URL = url;
        }



        // Prototype for Scheme implementation
        public static string[] ScreenIdArray = new string[] { "PRO01", "PRO02", "NEI01", "MEN02", "MEN03", "STA02", "HOM01", "FAV01", "CAT01", "NOT01"};

        private static string ScreenIdGetName(ScreenId ScreenId)
        {
            // Indexes by the integer value of the enum, so ScreenId.HOM01 yields "HOM01" only if
            // its value is 6. A new array is built on every call.
            return new string[] { "PRO01", "PRO02", "NEI01", "MEN02", "MEN03", "STA02", "HOM01", "FAV01", "CAT01", "NOT01" }[(int)ScreenId];
        }

        public interface ICustomScheme
        {
            /// <summary>
            /// Receives the questionnaire URL with the custom-scheme prefix already removed.
            /// </summary>
            Task Transition_HOM02(string url);
        }

        private static async void RunQuestionnaire(string url)
        {
            try
            {
                url = url.Remove(0, 13);
                var count = Application.Current.MainPage.Navigation.NavigationStack.Count;
                // When pages are stacked above the root, nothing happens if a questionnaire page
                // is already among them, which avoids a duplicate.
                if (count != 1)
                {
                    var list = Application.Current.MainPage.Navigation.NavigationStack.Where(a => a != null).ToList();
                    if (list.Exists(a => a != null && a is HOM02_QuestionnairePage))
                    {
                        return;
                    }
                    else
                    {
                        await App.GetTransition<ICustomScheme>()?.Transition_HOM02(url);
                    }

                }
                else
                {
                    await App.GetTransition<ICustomScheme>()?.Transition_HOM02(url);
                }
            }
            catch (Exception ex)
            {
                Log.Debug($"{ex}", "RunQuestionnaire");
            }
        }

        public static void TapPushTransitionCheck()
        {
            try
            {

                // shell is null unless MainPage is an AppShell.
                var shell = Application.Current.MainPage as AppShell;

                // The first branch runs only when MainPage is an AppShell and a URL is waiting.
                if (Application.Current.MainPage is AppShell && SCHEME_NATIGATION_FLG)
                {
                    // Checks run in order and Contains matches anywhere in the URL, query
                    // included. A URL holding both a screen code and "value=" therefore goes to
                    // the screen.
                    if (URL.StartsWith($"teldavoapp://", StringComparison.Ordinal))
                    {
                        // Either product code opens product detail, which parses SHGRID and
                        // GROUP_CD from the URL.
                        if (URL.Contains(ScreenIdGetName(ScreenId.PRO01)) || URL.Contains(ScreenIdGetName(ScreenId.PRO02)))
                        {
                            TransLationToProDetail(URL);

                        }
                        else if (URL.Contains(ScreenIdGetName(ScreenId.STA02)))
                        {
                            App.GetTransition<INoticeDetailTransition>()?.ToAgreeToTermsAsync();

                        }
                        else if (URL.Contains(ScreenIdGetName(ScreenId.MEN02)))
                        {
                            App.GetTransition<INoticeDetailTransition>()?.ToFAQAsync();

                        }
                        else if (URL.Contains(ScreenIdGetName(ScreenId.MEN03)))
                        {
                            App.GetTransition<INoticeDetailTransition>()?.ToprivacyPolicyAsync();

                        }
                        else if (URL.Contains(ScreenIdGetName(ScreenId.NOT01)))
                        {
                            App.GetTransition<IToolbarTransition>()?.NoticeTransition();

                        }
                        else if (URL.Contains(ScreenIdGetName(ScreenId.HOM01)))
                        {
                            // The tab index follows the order of these checks: HOM01 goes to 0,
                            // FAV01 to 1, CAT01 to 2 and NEI01 to 3.
                            shell.SetCurrentItem(0);

                        }
                        else if (URL.Contains(ScreenIdGetName(ScreenId.FAV01)))
                        {
                            shell.SetCurrentItem(1);

                        }
                        else if (URL.Contains(ScreenIdGetName(ScreenId.CAT01)))
                        {
                            shell.SetCurrentItem(2);

                        }
                        else if (URL.Contains(ScreenIdGetName(ScreenId.NEI01)))
                        {
                            shell.SetCurrentItem(3);

                        }
                        else if (URL.Contains($"value="))
                        {
                            // Login links are recognized only by the "value=" parameter, and only
                            // after no screen code has matched.
                            LogInUrlSchemeCheck(URL);

                        }
                        else if (URL.StartsWith($"teldavoapp://http"))
                        {
                            // Links to the questionnaire host keep the full URL because
                            // RunQuestionnaire strips the prefix itself. Any other embedded link
                            // is stripped here.
                            if (URL.StartsWith("teldavoapp://https://ef1.eform.ne.jp/", StringComparison.Ordinal))
                            {
                                RunQuestionnaire(URL);
                            }
                            else
                            {
                                URL = URL.Remove(0, 13);
                                OpenURLBrowser(URL);
                            }
                        }
                        else   //カテロゴリ独自
                        {
                            URL = URL.Remove(0, 13);
                            if (URL.Contains("/"))
                            {
                                OpenURLBrowser(URL);
                            }

                        }
                    }
                    else if (URL.StartsWith($"http"))
                    {

                        // A plain http or https URL is opened as it is, after the same
                        // confirmation rules.
                        OpenURLBrowser(URL);
                    }


                }

                else if (!(Application.Current.MainPage is MyShell) && SCHEME_NATIGATION_FLG)
                {
                    if (URL.StartsWith($"teldavoapp://", StringComparison.Ordinal))
                    {
                        if (URL.Contains(ScreenIdGetName(ScreenId.PRO01)) || URL.Contains(ScreenIdGetName(ScreenId.PRO02)))
                        {
                            TransLationToProDetail(URL);

                        }
                        else if (URL.Contains(ScreenIdGetName(ScreenId.STA02)))
                        {
                            App.GetTransition<INoticeDetailTransition>()?.ToAgreeToTermsAsync();

                        }
                        else if (URL.Contains(ScreenIdGetName(ScreenId.MEN02)))
                        {
                            App.GetTransition<INoticeDetailTransition>()?.ToFAQAsync();

                        }
                        else if (URL.Contains(ScreenIdGetName(ScreenId.MEN03)))
                        {
                            App.GetTransition<INoticeDetailTransition>()?.ToprivacyPolicyAsync();

                        }
                        else if (URL.Contains(ScreenIdGetName(ScreenId.NOT01)))
                        {
                            App.GetTransition<IToolbarTransition>()?.NoticeTransition();

                        }
                        else if (URL.Contains(ScreenIdGetName(ScreenId.HOM01)))
                        {
                            shell.SetCurrentItem(0);

                        }
                        else if (URL.Contains(ScreenIdGetName(ScreenId.FAV01)))
                        {
                            shell.SetCurrentItem(1);

                        }
                        else if (URL.Contains(ScreenIdGetName(ScreenId.CAT01)))
                        {
                            shell.SetCurrentItem(2);

                        }
                        else if (URL.Contains(ScreenIdGetName(ScreenId.NEI01)))
                        {
                            shell.SetCurrentItem(3);

                        }
                        else if (URL.Contains($"value="))
                        {
                            LogInUrlSchemeCheck(URL);

                        }
                        else if (URL.StartsWith($"teldavoapp://http"))
                        {

                            if (URL.StartsWith("teldavoapp://https://ef1.eform.ne.jp/", StringComparison.Ordinal))
                            {
                                RunQuestionnaire(URL);
                            }
                            else
                            {
                                URL = URL.Remove(0, 13);
                                OpenURLBrowser(URL);
                            }
                        }
                        else   //カテロゴリ独自
                        {
                            URL = URL.Remove(0, 13);
                            if (URL.Contains("/"))
                            {
                                OpenURLBrowser(URL);
                            }

                        }
                    }
                }

                else if (URL.StartsWith($"http"))
                {

                    OpenURLBrowser(URL);
                }

            }


            catch (Exception e)
            {
                // Nothing in this method clears URL or the flag. PageNavigationFinished does that.
                Log.Debug($"{e}", "TapPushTransitionCheck");

            }
        }

        private static async void OpenURLBrowser(string targetUrl)
        {
            try
            {
                // The user record is loaded from the database only when it is not already cached
                // on App.Instance.
                if (App.Instance.userItem == null)
                    App.Instance.userItem = await App.DataBase.GetUserItemAsync();

                if (!targetUrl.StartsWith("http"))
                {
                    var host = App.Instance.userItem.Br_url_w_sp;

                    // Without a user host, a relative path is dropped and nothing opens.
                    if (host == null)
                        return;

                    if (!host.EndsWith("/") && !targetUrl.StartsWith("/"))
                        targetUrl = host + "/" + targetUrl;
                    else
                        targetUrl = host + targetUrl;
                }

                // The final address goes through the Utils wrapper before the Uri is built. A
                // malformed result throws and is logged below.
                Uri url = new Uri(Utils.TeldaVoGetScreenTransitionUrlWrapper(targetUrl));

                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    bool isShowDialog = Settings.GetIsShowDialog();
                    Log.Debug("isshowdialog----->", isShowDialog.ToString());
                    // On Android, when confirmation is not suppressed, only the translated OK
                    // label opens the page.
                    if (!isShowDialog)
                    {
                        string result = await IDialogService.Display(String.Empty, Translator.Instance["RCAPI_019"], Translator.Instance["txt_bt_ok_dialog"], Translator.Instance["txt_bt_cancel_dialog"], Translator.Instance["txt_nocheck_dialog"]);
                        if (result.Equals(Translator.Instance["txt_bt_ok_dialog"]))
                        {
                            await Launcher.OpenAsync(url);
                        }
                    }
                    else
                    {
                        // When confirmation is suppressed and the device-auth string is "ON",
                        // PushAuthFlg must succeed before the page opens.
                        if (Settings.GetDeviceAuthString() == "ON")
                        {// 生体認証ストリング取得　ON
                            if (await App.Instance.PushAuthFlg())
                            {
                                await Launcher.OpenAsync(url);
                            }

                        }
                        else
                        {
                            await Launcher.OpenAsync(url);
                        }
                    }
                }
                else
                {

                    if (!Settings.GetIsIosShowDialog())
                    {
                        
                        // The pending iOS confirmation is kept in the static showingAlert. The
                        // switch below compares its result with literal Japanese labels.
                        showingAlert = IDialogService.Display(String.Empty, Translator.Instance["RCAPI_019"], Translator.Instance["txt_bt_ok_dialog"], Translator.Instance["txt_bt_cancel_dialog"], Translator.Instance["txt_nocheck_dialog"]);
                        switch (await showingAlert)
                        {
                            case "OK":
                                await Launcher.OpenAsync(url);
                                break;
                            case "キャンセル":
                                break;
                            case "今後は確認しない":
                                // The checkbox choice sets the iOS suppression flag before
                                // opening, so later links skip the dialog.
                                Settings.SetIsIOsShowDialog(true);
                                await Launcher.OpenAsync(url);
                                break;
                        }
                    }
                    else
                    {
                        await Launcher.OpenAsync(url);

                    }
                }
            }
            catch (Exception e)
            {
                Log.Debug($"{e}", "OpenURLBrowser");

            }
        }





        public static Task<string> showingAlert = null;
        public static async void LogInUrlSchemeCheck(string targetUrl)
        {
            try
            {
                string[] array = { $"value=" };
                string[] arr = targetUrl.Split(array, StringSplitOptions.None);
                // The text after the last "value=" is URL-decoded and then AES-decrypted by Utils
                // into the payload.
                string value = Utils.URLDecryptAES256(System.Web.HttpUtility.UrlDecode(arr[arr.Length - 1]));

                // A login payload holds a 14-character yyyyMMddHHmmss timestamp at positions 0 to
                // 13, a 6-character brand ID at 14 to 19, and the user ID from 20 on.
                if (targetUrl.StartsWith($"teldavoapp://login"))
                {
                    string systemTime = value.Substring(0, 14);
                    string brandId = value.Substring(14, 6);
                    string userId = value.Substring(20);
                    DateTime systemDT = DateTime.ParseExact(systemTime, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
                    DateTime nowDT = DateTime.Now;


                    // compareTime returns true when the link is older than ten minutes and has
                    // already shown an alert. Only fresh links call the easy-login API, and stale
                    // ones go straight to EasyLoginEvent.
                    if (!compareTime(systemDT, nowDT))
                    {
                        var model = new WA0030Request()
                        {
                            Brand_id = int.Parse(brandId),
                            User_id = long.Parse(userId)
                        };
                        // Non-numeric brand or user IDs make the Parse calls throw, which ends in
                        // the catch below.
                        NewLoginModel.EasyLogInAsync(model, NewLoginModel.EasyLoginEvent);
                    }
                    else
                    {
                        NewLoginModel.EasyLoginEvent();
                    }

                }
                else if (targetUrl.StartsWith($"teldavoapp://otlogin"))
                {
                    // A one-time-login payload holds the same 14-character timestamp, followed by
                    // the password from position 14 on.
                    string systemTime = value.Substring(0, 14);
                    string otPassword = value.Substring(14);
                    DateTime systemDT = DateTime.ParseExact(systemTime, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
                    DateTime nowDT = DateTime.Now;

                    if (!compareTime(systemDT, nowDT))
                    {
                        var model = new WA0020Request()
                        {
                            Onetime_password = otPassword
                        };

                        NewLoginModel.OneTimePassWordAsync(model, NewLoginModel.EasyLoginEvent);
                    }
                    else
                    {
                        NewLoginModel.EasyLoginEvent();
                    }

                }



            }
            catch (Exception)
            {
                // Any failure shows RCAPI_033 with no accept button. A false result, from Close or
                // because another dialog is showing, moves to the guide screen.
                if (!await AlertDialog.DisplayAlert(String.Empty, Translator.Instance["RCAPI_033"], null, Translator.Instance["btn_close"]))
                {
                    await App.GetTransition<INewLoginTransition>()?.ToGuideAsync();
                }

            }
        }


        public static async void TransLationToProDetail(string targetUrl)
        {
            try
            {
                string[] array1 = { $"SHGRID=" };
                string[] array2 = { $"&GROUP_CD=" };
                string shgrid = string.Empty;
                string groupcd = string.Empty;

                // Without GROUP_CD, shgrid is everything after the last "SHGRID=". If that marker
                // is absent, the whole URL becomes shgrid.
                if (!targetUrl.Contains("&GROUP_CD="))
                {
                    var SHGRID_ARRAY = targetUrl.Split(array1, StringSplitOptions.None);
                    shgrid = SHGRID_ARRAY[SHGRID_ARRAY.Length - 1];

                    if (!string.IsNullOrWhiteSpace(shgrid))
                    {
                        try
                        {
                            // An empty group code is passed. The return inside the inner catch
                            // also stops the RCAPI_026 alert below from showing.
                            await App.GetTransition<INoticeDetailTransition>()?.ToProductDetailAsync(shgrid, groupcd, null, null, null);
                            return;
                        }
                        catch (Exception e)
                        {
                            Log.Debug($"{e}", "TransLationToProDetail");
                            return;

                        }
                    }
                }
                else
                {
                    var SHGRID_ARRAY = targetUrl.Split(array1, StringSplitOptions.None);
                    // For example, "...SHGRID=123&GROUP_CD=G9" gives shgrid "123" and groupcd
                    // "G9", which go to the external product-detail transition.
                    var shgridAndGroupCd = SHGRID_ARRAY[SHGRID_ARRAY.Length - 1].Split(array2, StringSplitOptions.None);
                    shgrid = shgridAndGroupCd[0];
                    groupcd = shgridAndGroupCd[shgridAndGroupCd.Length - 1];

                    if (!string.IsNullOrWhiteSpace(shgrid))
                    {
                        await App.GetTransition<INoticeDetailTransition>()?.ToProductDetailExternalAsync(shgrid, groupcd, null);
                        return;
                    }
                }
                // Reached only when shgrid is blank. The user sees RCAPI_026 and the code is
                // recorded after the dialog closes.
                await AlertDialog.DisplayAlert(string.Empty, Translator.Instance["RCAPI_026"], Translator.Instance["btn_close"]);
                Settings.SetCloseErrorCode("RCAPI_026");

            }
            catch (Exception e)
            {
                Log.Debug($"{e}", "TransLationToProDetail");

            }
        }

        public static bool compareTime(DateTime systemTime, DateTime nowTime)
        {
            try
            {
                // For example, a 12:00 link checked at 12:11 is 11 minutes old and returns true,
                // while exactly 10 minutes returns false. Future timestamps give a negative span
                // and also return false.
                TimeSpan timeSpan = nowTime - systemTime;
                if (timeSpan.TotalMinutes > 10)
                {
                    // The alert is not awaited, so the method returns true while the dialog is
                    // still open.
                    AlertDialog.DisplayAlert(String.Empty, Translator.Instance["RCAPI_034"], Translator.Instance["btn_close"]);
                    Settings.SetCloseErrorCode("RCAPI_034");
                    return true;
                }

            }
            catch (Exception e)
            {
                Log.Debug($"{e}", "compareTime");

            }
            return false;
        }

        /// <summary>
        /// After this reset, TapPushTransitionCheck ignores scheme URLs until ResumeFromURL runs
        /// again.
        /// </summary>
        public static void PageNavigationFinished()
        {
            URL = null;
            SCHEME_NATIGATION_FLG = false;
        }
        private static void OpenUrlInBrowser(string targetUrl)
        {
            try
            {
                string[] array = { $"//" };
                string[] arr = targetUrl.Split(array, StringSplitOptions.None);
                if (targetUrl.StartsWith("https", StringComparison.Ordinal))
                {
                    targetUrl = "https://" + arr[arr.Length - 1];
                }
                else
                {
                    targetUrl = "http://" + arr[arr.Length - 1];
                }
                if (targetUrl.EndsWith("/", StringComparison.Ordinal))
                {
                    targetUrl = targetUrl.Substring(0, targetUrl.Length - 1);
                }
                // The launch is not awaited, and the navigation state is cleared straight away.
                Launcher.OpenAsync(new Uri(targetUrl));
                PageNavigationFinished();
            }

            catch (Exception e)
            {
                // Failures are passed to DBExceptionCheck, which alerts only for database
                // exceptions.
                ExceptionCheck.DBExceptionCheck(e);
            }
        }
        private static void OpenUrlInBrowserWithUserAuth(string targetUrl)
        {
            try
            {
                string[] array = { $"//" };
                string[] arr = targetUrl.Split(array, StringSplitOptions.None);
                if (targetUrl.StartsWith("https", StringComparison.Ordinal))
                {
                    targetUrl = "https://" + arr[arr.Length - 1];
                }
                else
                {
                    targetUrl = "http://" + arr[arr.Length - 1];
                }
                if (targetUrl.EndsWith("/", StringComparison.Ordinal))
                {
                    targetUrl = targetUrl.Substring(0, targetUrl.Length - 1);
                }
                // Uses the same normalization as OpenUrlInBrowser, but hands the result to
                // Utils.ScreenTransition instead of the system browser.
                Utils.ScreenTransition(targetUrl);
                PageNavigationFinished();
            }

            catch (Exception e)
            {
                ExceptionCheck.DBExceptionCheck(e);
            }
        }
        private static void OpenOtherAppWithSchemeAsync(string targetUrl)
        {
            // Passes the URL unchanged to OpenAppFromScheme. This path does not clear the
            // navigation state.
            OpenAppFromScheme openAppFromScheme = new OpenAppFromScheme();
            openAppFromScheme.Open(targetUrl);
        }
    }

}
