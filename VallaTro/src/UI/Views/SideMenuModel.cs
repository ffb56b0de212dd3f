/*
 * Handles taps on side-menu entries, one handler per entry plus a generic one. Each handler logs
 * its start, refuses to run while the IsBusy flag from BaseModel is set, and sends an event name
 * from the constants below through DebugLogSend. On Android it then closes the menu popup, and it
 * asks the ISideMenuTransition that App returns to navigate. Exceptions go to ExceptionCheck with
 * PageID.Main, and the finally block clears IsBusy and the view model's indicator so the next tap
 * can run. CommandAsync uses the same guard, but it awaits a transition task that the caller
 * supplies.
 */
using VallaTro.AppLog;
using VallaTro.Service;
using VallaTro.UI.Pages;
using System.Collections.Generic;

namespace VallaTro.UI.Views
{
    public class SideMenuModel : BaseModel
    {
        #region log message const data
        /// <summary>
        /// Event names passed to DebugLogSend.Log by the handlers below, each handler sending the
        /// one tied to its menu entry.
        /// </summary>
        private const string event_ev_help = "EV_help";
        private const string event_ev_faq = "EV_faq";
        private const string event_ev_privacy_policy = "EV_privacy_policy";
        private const string event_ev_terms = "EV_terms";
        private const string event_ev_setting = "EV_setting";
        private const string event_ev_inquiry = "EV_inquiry";
        private const string event_ev_website = "EV_website";
        /// <summary>
        /// Dictionary key under which TeldavoSiteCommandAsync attaches the user's brand id to the
        /// website event.
        /// </summary>
        private const string key_brand_id = "brand_ID";
        private const string event_ev_license = "EV_license";
        #endregion

        #region セキュリティ認証
        /// <summary>
        /// セキュリティ認証押下
        /// </summary>
        public async void SecurityAuthCommandAsync(SideMenuViewModel viewModel)
        {
            // Start is logged before the busy check, so a rejected tap still leaves a Start and an
            // End("busy") pair in the log.
            Log.Start();
            // The busy return sits outside the try, so this call's finally does not run, and
            // IsBusy and IsIndicatorActive stay as the running handler left them until that
            // handler's own finally clears them.
            if (IsBusy)
            {
                Log.End("busy");
                return;
            }

            try
            {
                Log.Event($"Securityを押下するイベント");
                DebugLogSend.Log(event_ev_setting);
                // The flag is set before the first await, so when taps arrive on one thread, a
                // second tap made while this one awaits sees IsBusy true and returns at the check
                // above.
                IsBusy = true;

                // Only Android pops the menu popup before navigating, and it waits for the pop to
                // finish so the new page is pushed after the popup is gone; other platforms go
                // straight to the transition.
                if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
                {
                    await CloseMenu();
                }

                // The transition is awaited, so IsBusy stays true and the finally block waits
                // until navigation completes or throws.
                await App.GetTransition<ISideMenuTransition>()?.SecuritySettingTransition();
            }
            catch (Exception ex)
            {
                // The method is async void, so an exception cannot reach the caller; it is caught
                // here and handed to ExceptionCheck with the main page id.
                ExceptionCheck.DBExceptionCheck(ex, PageID.Main);
            }
            finally
            {
                // 処理終了ログ出力
                Log.End();
                // Resetting in finally frees the handlers for the next tap whether the navigation
                // succeeded or threw.
                IsBusy = false;
                // The indicator flag on the passed view model is cleared on every path through the
                // try, including the exception path.
                viewModel.IsIndicatorActive = false;
            }
        }
        #endregion

        #region 利用規約
        /// <summary>
        /// 利用規約押下
        /// </summary>
        internal async void UseAgreementCommandAsync(SideMenuViewModel viewModel)
        {
            // Same guard, logging and cleanup sequence as SecurityAuthCommandAsync, here for the
            // terms-of-use entry.
            Log.Start();
            if (IsBusy)
            {
                Log.End("busy");
                return;
            }

            try
            {
                Log.Event($"UseAgreementを押下するイベント");
                DebugLogSend.Log(event_ev_terms);
                IsBusy = true;

                if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
                {
                    await CloseMenu();
                }

                // Awaited like the security transition, so cleanup waits for the terms page
                // navigation.
                await App.GetTransition<ISideMenuTransition>()?.UseAgreementPageTransition();
            }
            catch (Exception ex)
            {
                ExceptionCheck.DBExceptionCheck(ex, PageID.Main);
            }
            finally
            {
                // 処理終了ログ出力
                Log.End();
                IsBusy = false;
                viewModel.IsIndicatorActive = false;
            }
        }
        #endregion

        /// <summary>
        /// サイドメニューを閉じる
        /// </summary>
        /// <returns></returns>
        private async Task CloseMenu()
        {
            // Pops the topmost popup from the Mopups stack; the handlers call this expecting the
            // side menu to be that popup.
            await Mopups.Services.MopupService.Instance.PopAsync();
        }

        #region Clubオフサイト
        /// <summary>
        /// Clubオフサイト押下
        /// </summary>
        public async void TeldavoSiteCommandAsync(SideMenuViewModel viewModel)
        {
            // Same sequence as the other handlers, but its event also carries the user's brand id.
            Log.Start();
            if (IsBusy)
            {
                Log.End("busy");
                return;
            }

            try
            {
                Log.Event($"TeldavoSiteを押下するイベント");
                // The brand id is read from App.Instance.userItem and turned into a string before
                // IsBusy is set; if this throws, catch and finally still run, and finally clears
                // IsBusy.
                DebugLogSend.Log(event_ev_website, new Dictionary<string, string>() { { key_brand_id, App.Instance.userItem.Brand_id.ToString() } });
                IsBusy = true;

                if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
                {
                    await CloseMenu();
                }

                // Awaited, so the busy flag covers the whole site transition.
                await App.GetTransition<ISideMenuTransition>()?.TeldavoSitePageTransition();
            }
            catch (Exception ex)
            {
                ExceptionCheck.DBExceptionCheck(ex, PageID.Main);
            }
            finally
            {
                // 処理終了ログ出力
                Log.End();
                IsBusy = false;
                viewModel.IsIndicatorActive = false;
            }
        }
        #endregion

        #region ライセンス
        /// <summary>
        /// ライセンス押下
        /// </summary>
        public async void LicenseCommandAsync(SideMenuViewModel viewModel)
        {
            // License entry: same guard and Android menu close as the others.
            Log.Start();
            if (IsBusy)
            {
                Log.End("busy");
                return;
            }

            try
            {
                Log.Event($"Licenseを押下するイベント");
                DebugLogSend.Log(event_ev_license);
                IsBusy = true;

                if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
                {
                    await CloseMenu();
                }

                // This transition call is not awaited, so the finally block runs as soon as the
                // call returns, not when navigation finishes.
                App.GetTransition<ISideMenuTransition>()?.Transition_MEN08();
            }
            catch (Exception ex)
            {
                ExceptionCheck.DBExceptionCheck(ex, PageID.Main);
            }
            finally
            {
                // 処理終了ログ出力
                Log.End();
                IsBusy = false;
                viewModel.IsIndicatorActive = false;
            }
        }
        #endregion

        #region 報告
        /// <summary>
        /// 報告押下
        /// </summary>
        public async void ReportCommandAsync(SideMenuViewModel viewModel)
        {
            // Report entry: it sends the inquiry event name, then navigates to the report page.
            Log.Start();
            if (IsBusy)
            {
                Log.End("busy");
                return;
            }

            try
            {
                Log.Event($"Reportを押下するイベント");
                DebugLogSend.Log(event_ev_inquiry);
                IsBusy = true;

                if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
                {
                    await CloseMenu();
                }

                // Like the license handler, the call is not awaited, so IsBusy is cleared right
                // after the call returns.
                App.GetTransition<ISideMenuTransition>()?.ReportPageTransition();
            }
            catch (Exception ex)
            {
                ExceptionCheck.DBExceptionCheck(ex, PageID.Main);
            }
            finally
            {
                // 処理終了ログ出力
                Log.End();
                IsBusy = false;
                viewModel.IsIndicatorActive = false;
            }
        }
        #endregion

        #region FAQ
        /// <summary>
        /// FAQ押下
        /// </summary>
        public async void QaCommandAsync(SideMenuViewModel viewModel)
        {
            // This handler sends the FAQ event, then awaits QaPageTransition.
            Log.Start();
            if (IsBusy)
            {
                Log.End("busy");
                return;
            }

            try
            {
                Log.Event($"Profileを押下するイベント");
                DebugLogSend.Log(event_ev_faq);
                IsBusy = true;

                if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
                {
                    await CloseMenu();
                }

                // Awaited, so the busy flag holds until the QA page transition completes.
                await App.GetTransition<ISideMenuTransition>()?.QaPageTransition();
            }
            catch (Exception ex)
            {
                ExceptionCheck.DBExceptionCheck(ex, PageID.Main);
            }
            finally
            {
                // 処理終了ログ出力
                Log.End();
                IsBusy = false;
                viewModel.IsIndicatorActive = false;
            }
        }
        #endregion

        #region よくある質問
        /// <summary>
        /// よくある質問押下
        /// </summary>
        public async void FaqCommandAsync(SideMenuViewModel viewModel)
        {
            // This handler sends event_ev_privacy_policy and awaits PrivacyPolicyPageTransition,
            // the same pair PoricyCommandAsync uses.
            Log.Start();
            if (IsBusy)
            {
                Log.End("busy");
                return;
            }

            try
            {
                Log.Event($"FAQを押下するイベント");
                DebugLogSend.Log(event_ev_privacy_policy);
                IsBusy = true;

                if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
                {
                    await CloseMenu();
                }

                await App.GetTransition<ISideMenuTransition>()?.PrivacyPolicyPageTransition();
            }
            catch (Exception ex)
            {
                ExceptionCheck.DBExceptionCheck(ex, PageID.Main);
            }
            finally
            {
                // 処理終了ログ出力
                Log.End();
                IsBusy = false;
                viewModel.IsIndicatorActive = false;
            }
        }
        #endregion

        #region プライバシーポリシー
        /// <summary>
        /// プライバシーポリシー
        /// </summary>
        public async void PoricyCommandAsync(SideMenuViewModel viewModel)
        {
            // Privacy policy entry: it follows the same guard and cleanup sequence as the other
            // handlers.
            Log.Start();
            if (IsBusy)
            {
                Log.End("busy");
                return;
            }

            try
            {
                Log.Event($"Poricyを押下するイベント");
                DebugLogSend.Log(event_ev_privacy_policy);
                IsBusy = true;

                if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
                {
                    await CloseMenu();
                }

                await App.GetTransition<ISideMenuTransition>()?.PrivacyPolicyPageTransition();
            }
            catch (Exception ex)
            {
                ExceptionCheck.DBExceptionCheck(ex, PageID.Main);
            }
            finally
            {
                // 処理終了ログ出力
                Log.End();
                IsBusy = false;
                viewModel.IsIndicatorActive = false;
            }
        }
        #endregion

        #region 使い方
        /// <summary>
        /// 使い方
        /// </summary>
        public async void TreatmentAsync(SideMenuViewModel viewModel)
        {
            // Usage guide entry: it sends the help event, then awaits the treatment page
            // transition.
            Log.Start();
            if (IsBusy)
            {
                Log.End("busy");
                return;
            }

            try
            {
                Log.Event($"Treatmentを押下するイベント");
                DebugLogSend.Log(event_ev_help );
                IsBusy = true;

                if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
                {
                    await CloseMenu();
                }

                await App.GetTransition<ISideMenuTransition>()?.TreatmentPageTransition();
            }
            catch (Exception ex)
            {
                ExceptionCheck.DBExceptionCheck(ex, PageID.Main);
            }
            finally
            {
                // 処理終了ログ出力
                Log.End();
                IsBusy = false;
                viewModel.IsIndicatorActive = false;
            }
        }
        #endregion

        #region 汎用コマンド
        /// <summary>
        /// 汎用コマンド
        /// </summary>
        public async void CommandAsync(SideMenuViewModel viewModel, Task PageTransition,string debugInfo)
        {
            // The generic handler does not look up a transition itself; it awaits the Task the
            // caller passes in. It sends no DebugLogSend event and does not close the menu on
            // Android; debugInfo only fills in the Log.Event text.
            Log.Start();
            if (IsBusy)
            {
                Log.End("busy");
                return;
            }

            try
            {
                Log.Event($"{debugInfo}を押下するイベント");
                IsBusy = true;

               // Awaiting the supplied task brings any exception it ends with into the catch block
               // below, and it keeps IsBusy set until the task completes.
               await PageTransition;
            }
            catch (Exception ex)
            {
                ExceptionCheck.DBExceptionCheck(ex, PageID.Main);
            }
            finally
            {
                // 処理終了ログ出力
                Log.End();
                // As in the other handlers, this clears the busy flag and the indicator whether
                // the awaited task succeeded or failed.
                IsBusy = false;
                viewModel.IsIndicatorActive = false;
            }
        }
        #endregion
    }
}
