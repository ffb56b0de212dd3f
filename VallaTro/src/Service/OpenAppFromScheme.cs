/*
 * Opens an external URL through the MAUI Launcher when the platform reports it can. Otherwise it
 * shows a localized alert with only a close button. Any failure is logged and swallowed.
 */
using Microsoft.Maui.ApplicationModel;
using VallaTro.AppLog;
using VallaTro.Resx;

namespace VallaTro.Service
{
    /// <summary>
    /// URLスキームで他のアプリを開く
    /// </summary>
    public class OpenAppFromScheme
    {
        /// <summary>
        /// 開けるアプリがあれば開き、無ければその旨を表示する
        /// </summary>
        public async void Open(string url)
        {
            // Log.Start is paired with Log.End in the finally block, so every path, including
            // exceptions, closes the log scope.
            Log.Start(url);
            try
            {
                // Blank or whitespace URLs skip CanOpenAsync and go straight to the alert.
                if (!string.IsNullOrWhiteSpace(url) && await Launcher.CanOpenAsync(url))
                {
                    await Launcher.OpenAsync(url);
                }
                else
                {
                    await AlertDialog.DisplayAlert(string.Empty, Translator.Instance["err_msg_out_app_cannot_open"], Translator.Instance["btn_close"]);
                }
            }
            catch (Exception ex)
            {
                // Open is async void, so an exception escaping here would be raised on the
                // synchronization context rather than returned to the caller.
                Log.Error("", ex);
            }
            finally
            {
                Log.End();
            }
        }
    }
}
