/*
 * Gives the guide screen three actions: opening the inquiry screen, copying the diagnostic text
 * and building that text. The view model calls these methods and passes itself in. SetShowText
 * fills in the platform-specific web-login text and returns a block of user and device details.
 * LongPress later copies the view model's ShowText to the clipboard.
 */
using Microsoft.Maui.ApplicationModel.DataTransfer;
using VallaTro.AppLog;
using VallaTro.Resx;
using VallaTro.Service;
using System.Globalization;

namespace VallaTro.UI.Pages
{
    public class GuideModel : BaseModel
    {

        private const string event_ng_login_inquiry = "EV_NG_login_inquiry";
        public GuideModel()
        {

        }

        public static GuideViewModel GuideInstance()
        {
            return new GuideViewModel();
        }

        /// <summary>
        /// IsBusy makes repeated taps return at once while a transition is running. Clearing it in
        /// finally releases the guard even when the transition throws.
        /// </summary>
        public void ToInquiryAsync()
        {
            Log.Start();
            if (IsBusy)
            {
                Log.End("busy");
                return;
            }
            try
            {
                Log.Event("問い合わせ画面へクリック");
                IsBusy = true;

                // When no IGuideTransition is registered, the null-conditional call skips the
                // transition, but the analytics event is still logged.
                App.GetTransition<IGuideTransition>()?.Transition_MEN07();
                DebugLogSend.Log(event_ng_login_inquiry, null, MethodBraze.logCustomEvent, MethodFirebase.logEvent);

            }
            catch (Exception ex)
            {
                ExceptionCheck.DBExceptionCheck(ex, PageID.Other);
            }
            finally
            {
                Log.End();
                IsBusy = false;
            }

        }

        /// <summary>
        /// Copies the view model's current ShowText and shows a confirmation popup. Any exception
        /// thrown here is only logged.
        /// </summary>
        internal void LongPress(GuideViewModel viewModel)
        {
            try
            {
                Clipboard.SetTextAsync(viewModel.ShowText);
                DependencyService.Get<IMessagePopup>().MessagePopup(Translator.Instance["bug_report_copy_message"], false);
            }
            catch (Exception ex)
            {
                Log.Debug($"{ex.ToString()}");
            }
        }

        /// <summary>
        /// Returns an empty string if any step throws, because showText is assigned only once the
        /// whole text has been built.
        /// </summary>
        internal async Task<string> SetShowText(GuideViewModel viewModel)
        {
            var showText = "";

            try
            {
                var androidShowText = Translator.Instance["txt_guide_android"];
                var iosShowText = Translator.Instance["txt_guide_ios"];

                // This sets a side effect on the view model that is separate from the returned
                // text.
                viewModel.WebLogInText = DeviceInfo.Platform == DevicePlatform.Android ? androidShowText : iosShowText;

                var userId = string.Empty;
                var brandId = string.Empty;

                // Reloads the user from the database into the app-wide userItem, so other code
                // that reads it sees the fresh value. With no stored user, the ID and brand lines
                // are left blank.
                App.Instance.userItem = await App.DataBase.GetUserItemAsync();

                if (App.Instance.userItem == null)
                {
                    userId = string.Empty;
                    brandId = string.Empty;
                }
                else
                {
                    userId = App.Instance.userItem.User_id.ToString();
                    brandId = App.Instance.userItem.Brand_id.ToString();
                }

                var user = $"ID：{userId}";

                var instanseID = $"{Environment.NewLine}インスタンスID:{IDialogService.GetInstanceID()}";

                var deviceID = $"{Environment.NewLine}デバイスID:{DependencyService.Get<IGetDeviceID>().GetDeviceIDMethod()}";

                var model = $"{Environment.NewLine}デバイスモデル:{DeviceInfo.Model}";

                var manufacturer = $"{Environment.NewLine}製品名:{DeviceInfo.Manufacturer}";

                var locale = $"{Environment.NewLine}ロケール:{CultureInfo.CurrentCulture}";

                var timeZone = $"{Environment.NewLine}タイムゾーン:{TimeZoneInfo.Local}";

                var deviceType = $"{Environment.NewLine}機種:{DeviceInfo.Idiom}";

                var brandIdText = $"{Environment.NewLine}ブランドID:{brandId}";

                var appVersion = $"{Environment.NewLine}アプリバージョン:{DependencyService.Get<IAppVersionService>().GetLocalAppVersion()}";

                var OS = $"{Environment.NewLine}OS:{Device.RuntimePlatform}";

                var OSVersion = $"{Environment.NewLine}OSバージョン:{DeviceInfo.VersionString}";

                var language = $"{Environment.NewLine}言語:{CultureInfo.CurrentCulture}";

                var shgrid = $"{Environment.NewLine}申込No:{Settings.GetCloseShgrid()}";

                var groupCD = $"{Environment.NewLine}特典グループコード:{Settings.GetCloseGroupCd()}";

                var errorCode = $"{Environment.NewLine}エラーコード:{Settings.GetCloseErrorCode()}";

                var deviceAuth = $"{Environment.NewLine}端末認証:{Settings.GetDeviceAuthString()}";

                // Every part after the first begins with a newline, so a user ID of 42 gives
                // "ID：42" on the first line, followed by one labelled line for each item in this
                // order.
                showText = user + instanseID + deviceID + model + manufacturer + locale + timeZone + deviceType + brandIdText + appVersion + OS + OSVersion + language + shgrid + groupCD + errorCode + deviceAuth;
            }
            catch (Exception ex)
            {
                Log.Debug($"{ex.ToString()}");
            }

            return showText;
        }
    }
}
