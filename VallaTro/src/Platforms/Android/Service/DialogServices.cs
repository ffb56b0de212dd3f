/*
 * Android dialogs: short or long toasts, a native alert for when no MainPage is available, and
 * ReproSeting. ReproSeting offers an action sheet with a "don't ask again" option and keeps a
 * persisted instance ID.
 */
using Android.Widget;
using VallaTro.Service;
using Application = Android.App.Application;

namespace VallaTro.Platforms.Android.Service
{
    /// <summary>
    /// トースト表示
    /// </summary>
    public class MessagePopupService : IMessagePopup
    {
        public void MessagePopup(string message, bool isLong)
        {
            // isLong selects Toast length Long; otherwise the length is Short.
            Toast.MakeText(Application.Context, message, isLong ? ToastLength.Long : ToastLength.Short).Show();
        }
    }

    /// <summary>
    /// 画面（MainPage）が無い時のアラート
    /// </summary>
    public class DisplayAlertService : IDisplayAlertService
    {
        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var tcs = new TaskCompletionSource<bool>();
            // The alert is built on the main thread against Platform.CurrentActivity. The returned
            // task completes only when the user taps one of the two buttons.
            Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() =>
            {
                // Not cancelable, so the back key or a tap outside cannot close the dialog and
                // leave the task unfinished.
                new global::Android.App.AlertDialog.Builder(Microsoft.Maui.ApplicationModel.Platform.CurrentActivity)
                    .SetTitle(title)
                    .SetMessage(message)
                    .SetPositiveButton(accept, (s, e) => tcs.TrySetResult(true))
                    .SetNegativeButton(cancel, (s, e) => tcs.TrySetResult(false))
                    .SetCancelable(false)
                    .Show();
            });
            return tcs.Task;
        }
    }

    /// <summary>
    /// 「今後は確認しない」付きの確認ダイアログ、Repro インスタンスID
    /// </summary>
    public class ReproSeting : IReproSeting
    {
        public async Task<string> Display(string title, string message, string ok, string cancel, string checkBoxMessage)
        {
            // The sheet has a title but no message line, so the message shows only when title is
            // empty. ok and checkBoxMessage are its two buttons.
            var answer = await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayActionSheet(string.IsNullOrEmpty(title) ? message : title, cancel, null, ok, checkBoxMessage);
            if (answer == checkBoxMessage)
            {
                // チェックを入れて OK
                Settings.SetIsShowDialog(true);
                return ok;
            }
            // Choosing ok returns ok. Cancelling, or dismissing the sheet, which yields null,
            // returns cancel.
            return answer ?? cancel;
        }

        public string getInstanceId()
        {
            var id = Preferences.Get("REPRO_INSTANCE_ID", "");
            if (string.IsNullOrEmpty(id))
            {
                // A hyphenated GUID, kept under REPRO_INSTANCE_ID so later calls return the same
                // ID.
                id = Guid.NewGuid().ToString();
                Preferences.Set("REPRO_INSTANCE_ID", id);
            }
            return id;
        }
    }
}
