/*
 * Drives the main tab shell's app-lock flow and a few shell actions. When the app returns to the
 * foreground, it checks the stored authentication method and may start a device-lock prompt. That
 * prompt runs as one shared task held in App.Instance.Auth, together with the IsAuthed,
 * IsAuthUnUsed and isShowingAlert flags. Going to the background resets those flags, so the next
 * foreground pass prompts again. The class also opens the member site, refreshes the notice icon
 * and prunes cached search results older than one hour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using VallaTro.AppLog;
using VallaTro.AppNet.Api;
using VallaTro.DB;
using VallaTro.Models;
using VallaTro.Resx;
using VallaTro.Service;
using VallaTro.UI.Views;

namespace VallaTro.UI.Pages
{
    /// <summary>
    /// Shell-level command handlers that share App.Instance state with the rest of the app and
    /// signal other parts through MessagingCenter.
    /// </summary>
    public class AppShellModel:BaseModel
    {
        private const string header_notice_icon_tap = "ヘッダー処理お知らせ取得";
        /// <summary>
        /// Re-entry guard for ForeGroundCommandAsync only, kept apart from IsBusy so foreground
        /// handling does not block the click and feed commands.
        /// </summary>
        private bool IsBackGroundBusy = false;

        //イベント名
        private const string event_EV_tab_website = "EV_tab_website";
        //カスタムキー
        const string key_brand_id = "brand_ID";

        private TopicVersionResponse VersionResponse = null;

        /// <summary>
        /// Does nothing once the user is authenticated. RunAuth is async void and is not awaited,
        /// so the finally clears IsBackGroundBusy as soon as the prompt has been started, not when
        /// it ends.
        /// </summary>
        public async void ForeGroundCommandAsync()
        {
            if (App.Instance.IsAuthed == false)
            {
                AppLog.Log.Start();

                if (IsBackGroundBusy)
                {
                    AppLog.Log.End("busy");
                    return;
                }
                try
                {
                    IsBackGroundBusy = true;

                    // Only method "AUTH_METHOD_A" with a loaded user triggers the prompt, so the
                    // default "AUTH_METHOD_Init" and the "AUTH_METHOD_B" written by RunAuth both
                    // skip it.
                    if (Auth_Method == "AUTH_METHOD_A" && App.Instance.userItem != null)
                    {//第一認証方式
                        ToRunAuth();
                    }

                }
                catch (Exception ex)
                {
                    AppLog.Log.Debug($"{ex}");
                }
                finally
                {

                    AppLog.Log.Event("メイン(タブ)画面 ForeGround End");

                    AppLog.Log.End();
                    IsBackGroundBusy = false;
                }
            }
        }

        /// <summary>
        /// Clears the authenticated flags so the next foreground pass asks again.
        /// </summary>
        public async void BackGroundCommandAsync(AppShellViewModel viewModel)
        {
            App.Instance.IsAuthed = false;
            App.Instance.IsAuthUnUsed = false;

            // Only a finished Auth task is dropped. One still running stays in place, and RunAuth
            // reuses it instead of opening a second prompt.
            if (App.Instance.Auth != null
    && App.Instance.Auth.Status == TaskStatus.RanToCompletion)
            {
                App.Instance.Auth = null;
            }



            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // On iOS, CheckIndex survives one background trip when iosJumpMapPage is set. The
                // flag is then consumed, so the next trip clears CheckIndex as on other platforms.
                if (!App.Instance.iosJumpMapPage)
                {
                    App.Instance.CheckIndex = null;
                }
                else
                {
                    App.Instance.iosJumpMapPage = false;
                }
            }
            else
            {
                App.Instance.CheckIndex = null;
            }
        }
        public void MemberSiteClickedCommand(AppShellViewModel viewModel)
        {
            Utils.ScreenTransition("https://members.example/fkr/apps/top/AASC20111.cfm");
        }

        /// <summary>
        /// IsBusy ignores a second tap while the first is being handled. The analytics event is
        /// sent before the page transition, so it is logged even if the transition throws. Any
        /// exception goes to DBExceptionCheck for PageID.Main.
        /// </summary>
        public void ReceiptClickedCommandAsync(AppShellViewModel viewModel)
        {

            AppLog.Log.Start();
            if (IsBusy)
            {

                AppLog.Log.End("busy");
                return;
            }
            try
            {
                // EV_tab_website 会員サイトアクセスログ
                DebugLogSend.Log(event_EV_tab_website, null, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
                AppLog.Log.Event("会員サイトへを押下するイベント");

                IsBusy = true;

                App.GetTransition<ISideMenuTransition>()?.TeldavoSitePageTransition();

            }
            catch (Exception ex)
            {
                Service.ExceptionCheck.DBExceptionCheck(ex, PageID.Main);
            }
            finally
            {
                AppLog.Log.End();
                IsBusy = false;

            }
        }

        /// <summary>
        /// Returns "AUTH_METHOD_Init" when nothing has been stored yet.
        /// </summary>
        public string Auth_Method
        {
            get
            {
                return Preferences.Get("AUTH_METHOD", "AUTH_METHOD_Init");
            }

        }

        /// <summary>
        /// Maps the result to AuthStatus values: no usable authentication gives UnUsed (2), a
        /// refused or failed prompt gives Unsuccessful (1), and a passed prompt gives Successful
        /// (0).
        /// </summary>
        public async Task<int> AuthAsync()
        {
            var authService = DependencyService.Get<IAuthenticationService>();
            if (authService.IsAvailable())

            {
                bool authResult = await authService.IsAuthenticatedAsync(Translator.Instance["sub_Auth"], Translator.Instance["Auth_Explain"]);
                if (authResult == false)
                {
                    return (int)AuthStatus.Unsuccessful;
                }
            }
            else
            {
                return (int)AuthStatus.UnUsed;

            }
            return (int)AuthStatus.Successful;
        }

        /// <summary>
        /// Values are implicit (0, 1, 2), and RunAuth compares the integer task result against
        /// them.
        /// </summary>
        enum AuthStatus
        {
            Successful,
            Unsuccessful,
            UnUsed,
        }

        /// <summary>
        /// 32.1.2.1メイン安全のためのは、端末スクリーンロック機能の検証
        /// </summary>
        public void ToRunAuth()
        {
            // Skips the prompt while an alert is on screen or after success, so prompts do not
            // stack.
            if (App.Instance.isShowingAlert == false
    && App.Instance.IsAuthed == false)
            {
                RunAuth();
            }
        }

        /// <summary>
        /// 32.1.2.1メイン安全のためのは、端末スクリーンロック機能の検証
        /// </summary>
        async private void RunAuth()
        {

            try
            {



                // A new prompt starts only when no shared task exists. Otherwise the existing
                // task's outcome is handled below.
                if (App.Instance.Auth == null)
                {
                    App.Instance.Auth = Task.Run(() =>
                    {
                        return AuthAsync();
                    });
                    await App.Instance.Auth;
                }



                    // A task that has not completed, or that faulted, is left alone, and nothing
                    // is shown.
                    if (App.Instance.Auth.Status == TaskStatus.RanToCompletion)
                {
                    switch (App.Instance.Auth.Result)
                    {
                        // On failure an alert is shown, the task is cleared and RunAuth is called
                        // again without being awaited. The prompt repeats until the user passes or
                        // authentication becomes unavailable.
                        case (int)AuthStatus.Unsuccessful: //認証失敗
                            App.Instance.isShowingAlert = true;
                            await DisplayAlert("認証してください。", "", "OK");
                            App.Instance.isShowingAlert = false;
                            App.Instance.Auth = null;
                            RunAuth();
                            break;
                        // Device authentication is unavailable, so the platform-specific
                        // explanation is shown.
                        case (int)AuthStatus.UnUsed:

                            string message = "";
                            if (DeviceInfo.Platform == DevicePlatform.Android)
                            {
                                message = Translator.Instance["Auth_Alert_Android"];
                            }
                            else
                            {
                                message = Translator.Instance["Auth_Alert_iOS"];
                            }


                            if (App.Instance.isShowingAlert == false)
                            {
                                App.Instance.isShowingAlert = true;
                                if (DeviceInfo.Platform == DevicePlatform.Android)
                                {
                                    await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert(null, message, Translator.Instance["btn_close"]);
                                    App.Instance.isShowingAlert = false;
                                }
                                else
                                {
                                    // On iOS the alert is queued on the main thread, so
                                    // isShowingAlert is reset only inside the callback, after the
                                    // user closes it.
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert(null, message, Translator.Instance["btn_close"]);
                                        App.Instance.isShowingAlert = false;
                                    });
                                }
                            }


                            // Switching to "AUTH_METHOD_B" stops later foreground passes from
                            // prompting, because only method A triggers ToRunAuth.
                            Preferences.Set("AUTH_METHOD", "AUTH_METHOD_B");
                            // The stack check matches any page whose ToString contains
                            // "AuthSetting". When that page is already open, a message is sent to
                            // it instead of pushing a duplicate.
                            if (!(Application.Current as App).applicationCoordinator.GetNavigationPage().NavigationStack.Any(a => a != null && a.ToString().Contains("AuthSetting")))
                            {
                                await App.GetTransition<ISideMenuTransition>()?.AuthSettingTransition();
                            }
                            else
                            {
                                MessagingCenter.Send(this, "FORE_GROUND_AUTH_SWITCH_CHECK");
                            }


                            App.Instance.IsAuthUnUsed = true;
                            App.Instance.Auth = null;

                            return;
                        // Success sets IsAuthed, so further foreground passes return early, and
                        // AUTH_UNLOCK is broadcast to listeners.
                        case (int)AuthStatus.Successful: //認証成功
                            App.Instance.IsAuthed = true;
                            MessagingCenter.Send(this, "AUTH_UNLOCK");
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                AppLog.Log.Debug($"{ex}");

            }
    }


        /// <summary>
        /// Guarded by IsBusy. Exceptions are swallowed, and IsBusy is reset after the catch, so a
        /// failure still frees the guard. The notice-icon message is sent only when the try block
        /// completes.
        /// </summary>
        public async Task getNewFeedsFromServer()
        {
            AppLog.Log.Start();

            if (IsBusy)
            {
                AppLog.Log.End("busy");
                return;
            }

            IsBusy = true;

            try
            {
                AppLog.Log.Event("get newsFeeds-------");

                // Reloads the user from the database before reading its id. A null user item
                // throws here, which the empty catch absorbs.
                App.Instance.userItem = await App.DataBase.GetUserItemAsync();
                var id = App.Instance.userItem.User_id;


                List<NewsFeeds> newsFeeds =new List<NewsFeeds>();

                List<NewsFeeds> clearNewsFeeds = new List<NewsFeeds>();

                DateTime now = DateTime.Now.ToLocalTime();

                foreach (var item in newsFeeds)
                {


                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        // On iOS the date is cut to its first 10 characters with dashes turned
                        // into dots, for example "yyyy-MM-dd..." becomes "yyyy.MM.dd".
                        item.startDate = item.startDate.Substring(0, 10).Replace("-", ".");
                    }



                    var feed = new NewsFeeds();
                    feed.read = item.read;
                    feed.id = item.id;
                    feed.title = item.title;
                    feed.body = item.body;
                    feed.image_url = item.image_url;
                    feed.link_url = item.link_url;
                    feed.startDate = item.startDate;
                    feed.shown = item.shown;
                    feed.summary = item.summary;


                    DateTime startTime = DateTime.Parse(feed.startDate);
                    TimeSpan elapsed = now - startTime;


                    // Keeps feeds started within 30 days: 12 days elapsed is kept, and 30.5 days
                    // is dropped.
                    if (30 >= elapsed.TotalDays)
                    {
                        clearNewsFeeds.Add(feed);
                    }
                }


                MessagingCenter.Send(this, MessengerKeys.NOTICE_ICON_CHANGED);

            }
            catch (Exception)
            {
            }

            IsBusy = false;
        }

        /// <summary>
        /// お気に入りIDの更新API
        /// </summary>
        public async void UpdateProduceFav()
        {
            await AppNet.Network.UpdateFavDate();
        }

        /// <summary>
        /// Drops cached searches that are older than one hour and have result items. A parse error
        /// aborts the rest of the pass through the outer catch.
        /// </summary>
        public void toCheckCommonResults()
        {
            try
            {
                DateTime nowTime = DateTime.Now;

                if (App.Instance.commonResults != null)
                {
                    foreach (var searchCommonResult in App.Instance.commonResults)
                    {
                        if (searchCommonResult.searchResultItems != null)
                        {
                            DateTime SearchTime = DateTime.ParseExact(searchCommonResult.keywordsSearchConditions.Search_time, "yyyyMMddHHmmsss", System.Globalization.CultureInfo.InvariantCulture);

                            bool isTimeOut = IsOut(SearchTime, nowTime);

                            // FindAll builds a new list that omits only the timed-out entry. The
                            // foreach keeps enumerating the original list, so reassigning the
                            // field does not break the loop.
                            App.Instance.commonResults = App.Instance.commonResults.FindAll(condation => condation != searchCommonResult || !isTimeOut);

                        }
                    }
                }

            }
            catch (Exception ex)
            {
                AppLog.Log.Debug($"{ex}");

            }

        }
        /// <summary>
        /// True only when strictly more than one hour has passed. For example, 61 minutes gives
        /// true and exactly 60 minutes gives false.
        /// </summary>
        private static bool IsOut(DateTime SearchTime, DateTime nowTime)
        {

            try
            {
                if ((nowTime - SearchTime).TotalHours > 1)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                AppLog.Log.Debug($"{ex}");
            }
            return false;

        }
    }
}
