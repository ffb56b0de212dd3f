/*
 * Wraps MAUI alert dialogs and the browser-launch confirmation behind static methods. Two static
 * flags, isShowing and isShowingNoInternet, stop a second OK/Cancel dialog of the same kind from
 * opening while one is up. A blocked call resolves to false at once. When there is no MainPage,
 * calls go to an IDisplayAlertService taken from DependencyService. ShowLoginBrowserDialog uses
 * IDialogService to ask before opening a fixed login URL and remembers the answer through
 * Settings. ShowDialogView shows an error and records its code after the dialog closes.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using Microsoft.Maui.Devices;
using Microsoft.Maui.ApplicationModel;
using VallaTro.AppLog;
using VallaTro.Resx;

namespace VallaTro.Service
{
    /// <summary>
    /// ポップアップ表示
    /// </summary>
    public class AlertDialog
    {
        /// <summary>
        /// ポップアップ表示中フラグ
        /// </summary>
        public static bool isShowing = false;

        /// <summary>
        /// ポップアップ表示中フラグ(No Internet)
        /// </summary>
        public static bool isShowingNoInternet = false;

        /// <summary>
        /// OKダイアログの表示
        /// </summary>
        /// <param name="title">タイトル</param>
        /// <param name="message">メッセージ</param>
        /// <param name="cancel">ボタンの表示</param>
        /// <returns></returns>
        public static Task DisplayAlert(string title, string message, string cancel)
        {
            // The single-button alert has no flag guard and reads MainPage directly, so it needs a
            // page to be set already.
            return Application.Current.MainPage.DisplayAlert(title, message, cancel);
        }

        /// <summary>
        /// OK/Cancelダイアログの表示
        /// </summary>
        /// <param name="title">タイトル</param>
        /// <param name="message">メッセージ</param>
        /// <param name="accept">OKボタンの表示</param>
        /// <param name="cancel">Cancelボタンの表示</param>
        /// <returns></returns>
        public static Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            if (!isShowing)
            {
                // The flag is raised before the dialog appears, so any call made while it is open
                // takes the else branch and gets false.
                isShowing = true;
                if (Application.Current.MainPage == null)
                {
                    // The fallback path clears the flag at once, so dialogs from the dependency
                    // service are never guarded against overlap.
                    isShowing = false;
                    return DependencyService.Get<IDisplayAlertService>().DisplayAlert(title, message, accept, cancel);
                }
                else
                {
                    // The continuation clears the flag when the dialog finishes. task.Result then
                    // hands the button choice on, or rethrows if the dialog task faulted.
                    return Application.Current.MainPage.DisplayAlert(title, message, accept, cancel).
                        ContinueWith(task =>
                        {
                            isShowing = false;
                            return task.Result;
                        });
                }
            }
            else
            {
                // An already-completed task with false lets a blocked caller treat the call the
                // same as a Cancel tap.
                TaskCompletionSource<bool> tsc = new TaskCompletionSource<bool>();
                tsc.TrySetResult(false);
                return tsc.Task;
            }
        }

        /// <summary>
        /// OK/Cancelダイアログの表示
        /// </summary>
        /// <param name="title">タイトル</param>
        /// <param name="message">メッセージ</param>
        /// <param name="accept">OKボタンの表示</param>
        /// <param name="cancel">Cancelボタンの表示</param>
        /// <returns></returns>
        public static Task<bool> DisplayAlertNoInternet(string title, string message, string accept, string cancel)
        {
            // Uses its own flag, so a no-internet dialog can still appear while an ordinary
            // OK/Cancel dialog is open, and the reverse.
            if (!isShowingNoInternet)
            {
                isShowingNoInternet = true;
                if (Application.Current.MainPage == null)
                {
                    isShowingNoInternet = false;
                    return DependencyService.Get<IDisplayAlertService>().DisplayAlert(title, message, accept, cancel);
                }
                else
                {
                    TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
                    // The dialog is posted to the main thread. The TaskCompletionSource lets the
                    // caller receive a task straight away, and it completes once the user answers.
                    Microsoft.Maui.Controls.Device.BeginInvokeOnMainThread(async () =>
                    {
                        var result = await Application.Current.MainPage.DisplayAlert(title, message, accept, cancel).
                        ContinueWith(task =>
                        {
                            isShowingNoInternet = false;
                            return task.Result;
                        });
                        tcs.TrySetResult(result);
                    });
                    return tcs.Task;
                }
            }
            else
            {
                TaskCompletionSource<bool> tsc = new TaskCompletionSource<bool>();
                tsc.TrySetResult(false);
                return tsc.Task;
            }
        }

        /// <summary>
        /// ログインブラウザダイアログ
        /// </summary>

        public static async void ShowLoginBrowserDialog(Action callBack = null)
        {
            try
            {
                var Url = new Uri("https://www.members-portal.example/share/AASC10511.cfm");

                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    // On Android, a true setting skips the confirmation and opens the browser
                    // directly.
                    bool isShowDialog = Settings.GetIsShowDialog();
                    Log.Debug("isshowdialog----->", isShowDialog.ToString());
                    if (!isShowDialog)
                    {
                        // Display returns the label of the tapped button or checkbox option, so
                        // the comparisons below match those literal strings.
                        string answer = await IDialogService.Display(String.Empty, Translator.Instance["RCAPI_004"], "OK", "キャンセル", "今後は確認しない");

                        if (answer.Equals("OK"))
                        {
                            await Launcher.OpenAsync(Url);
                        }
                        else if (answer.Equals("キャンセル"))
                        {
                            callBack?.Invoke();
                        }

                        // The close code is recorded after any answer. The checkbox answer matches
                        // neither branch above, so on Android it only reaches this line.
                        Settings.SetCloseErrorCode("RCAPI_004");

                    }
                    else
                    {
                        await Launcher.OpenAsync(Url);
                    }
                }
                else
                {
                    // iOS keeps its own suppression setting, separate from the Android one.
                    if (!Settings.GetIsIosShowDialog())
                    {
                        string answer = await IDialogService.Display(String.Empty, Translator.Instance["RCAPI_004"], "OK", "キャンセル", "今後は確認しない");
                        // Unlike the Android path, the close code is stored before the answer is
                        // examined.
                        Settings.SetCloseErrorCode("RCAPI_004");
                        switch (answer)
                        {
                            case "OK":
                                await Launcher.OpenAsync(Url);
                                break;
                            case "キャンセル":
                                callBack?.Invoke();
                                break;
                            case "今後は確認しない":
                                await Launcher.OpenAsync(Url);
                                // Choosing the checkbox option opens the page and also sets the
                                // iOS flag, so later calls skip the dialog.
                                Settings.SetIsIOsShowDialog(true);
                                break;
                        }
                    }
                    else
                    {
                        await Launcher.OpenAsync(Url);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including one from Launcher, is only logged. The method is async
                // void, so callers cannot await it or observe errors.
                Log.Debug($"{e}", "ShowLoginBrowserDialog");
            }
        }
        /// <summary>
        /// The error code is stored only after the close button is tapped, because the alert is
        /// awaited first.
        /// </summary>
        public static async void ShowDialogView(string ErrorMessage, string ErrorCode)
        {
            await DisplayAlert(null, ErrorMessage, Translator.Instance["btn_close"]);
            Settings.SetCloseErrorCode(ErrorCode);
        }
    }
}
