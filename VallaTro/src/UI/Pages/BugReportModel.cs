/*
 * The model for the inquiry and bug-report screen. It records an event and moves to the inquiry
 * screen, guarded by IsBusy. It also builds a multi-line text of user, device and app details for
 * the view model to display, and copies that text to the clipboard on a long press.
 */
using VallaTro.Models.TeldaVo;
using VallaTro.Resx;
using VallaTro.Service;
using System;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;

namespace VallaTro.UI.Pages
{
    /// <summary>
    /// お問い合わせ画面のModelクラス
    /// </summary>
    public class BugReportModel : BaseModel
    {
        //Braze Eventkey
        private const string event_ev_inquiry = "EV_inquiry"; //問い合わせ画面へ

        public BugReportModel() { }
        /// <summary>
        /// This factory is the only place in this file that creates the view model this model
        /// serves.
        /// </summary>
        internal static BugReprotViewModel ViewModelInstance()
        {
            return new BugReprotViewModel();
        }
        /// <summary>
        /// お問い合わせ画面呼び出し処理
        /// </summary>
        public void ToInquiryAsync()
        {
            AppLog.Log.Start();
            // A tap that arrives while a transition is still running is ignored.
            if (IsBusy)
            {
                AppLog.Log.End("busy");
                return;
            }

            try
            {
                AppLog.Log.Event("問い合わせ画面へクリック");

                //Brazeイベント登録
                AppLog.DebugLogSend.Log(event_ev_inquiry, null,
                    VallaTro.AppLog.MethodBraze.logCustomEvent,
                    VallaTro.AppLog.MethodFirebase.logEvent);

                IsBusy = true;

                // If no IGuideTransition is registered, ?. skips navigation and no error is
                // raised. IsBusy is cleared in finally right after this call returns.
                App.GetTransition<IGuideTransition>()?.Transition_MEN07();
            }
            catch (Exception e)
            {
                // Exceptions go to ExceptionCheck with PageID.Other and are not rethrown.
                ExceptionCheck.DBExceptionCheck(e, AppLog.PageID.Other);
            }
            finally
            {
                AppLog.Log.End();
                IsBusy = false;
            }
        }

        internal void LongPress(BugReprotViewModel viewModel)
        {
            // The popup is shown without waiting for the copy to finish.
            Clipboard.SetTextAsync(viewModel.ShowText);
            DependencyService.Get<IMessagePopup>().MessagePopup(Translator.Instance["bug_report_copy_message"], false);
        }

        /// <summary>
        /// BugReportViewModelで表示させる際にクラスで作った文字列に変換する
        /// </summary>
        internal string SetShowText()
        {
            // Each field after the first starts with a newline, so the text starts with "ID:" and
            // shows one field per line.
            try
            {
                // If any lookup below throws, the whole method returns an empty string rather than
                // partial text.
                string userId = $"ID:{App.Instance.userItem.User_id.Value.ToString()}";
                string instanceId = $"{Environment.NewLine}インスタンスID:{IDialogService.GetInstanceID()}";
                string deviceId = $"{Environment.NewLine}デバイスID:{DependencyService.Get<IGetDeviceID>().GetDeviceIDMethod()}";
                string deviceModel = $"{Environment.NewLine}デバイスモデル:{Microsoft.Maui.Devices.DeviceInfo.Model}";
                string productName = $"{Environment.NewLine}製品名:{Microsoft.Maui.Devices.DeviceInfo.Manufacturer}";
                // The locale line and the language line further down both print
                // CultureInfo.CurrentCulture, so they show the same value.
                string local = $"{Environment.NewLine}ロケール:"+ $"{System.Globalization.CultureInfo.CurrentCulture}";
                string timezone = $"{Environment.NewLine}タイムゾーン:"+ $"{TimeZoneInfo.Local}";
                string deviceType = $"{Environment.NewLine}機種:{Microsoft.Maui.Devices.DeviceInfo.Idiom.ToString()}";
                string brandId = $"{Environment.NewLine}ブランドID:{App.Instance.userItem.Brand_id.Value.ToString()}";
                string appVersion = $"{Environment.NewLine}アプリバージョン:{DependencyService.Get<IAppVersionService>().GetLocalAppVersion()}";
                string Os = $"{Environment.NewLine}OS:{Microsoft.Maui.Controls.Device.RuntimePlatform}";
                string OsVersion = $"{Environment.NewLine}OSバージョン:{Microsoft.Maui.Devices.DeviceInfo.VersionString}";
                string Language = $"{Environment.NewLine}言語:{System.Globalization.CultureInfo.CurrentCulture?.ToString()}";
                // These four values are read from Settings and are written elsewhere in the app.
                string closeShgrid = $"{Environment.NewLine}申込No:{Settings.GetCloseShgrid()}";
                string closeGroupCd = $"{Environment.NewLine}特典グループコード:{Settings.GetCloseGroupCd()}";
                string closeErrorCode = $"{Environment.NewLine}エラーコード:{Settings.GetCloseErrorCode()}";
                string deviceAuth = $"{Environment.NewLine}端末認証:{Settings.GetDeviceAuthString()}";

                return userId + instanceId + deviceId + deviceModel + productName + local + timezone + deviceType + brandId + appVersion + Os + OsVersion + 
                                Language + closeShgrid + closeGroupCd + closeErrorCode + deviceAuth;
            }
            catch (Exception ex)
            {
                AppLog.Log.Debug($"{ex}");
                return "";
            }
        }
    }
}
