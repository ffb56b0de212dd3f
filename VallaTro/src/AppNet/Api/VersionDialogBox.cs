/*
 * Wraps one alert with a single button; callers can await the returned Task to wait until the user
 * dismisses it.
 */
using Microsoft.Maui.Controls;

namespace VallaTro.AppNet.Api
{
    /// <summary>
    /// 強制アップデートのダイアログ(ボタン押下まで待つ)
    /// </summary>
    public class VersionDialogBox
    {
        private readonly string title;
        private readonly string message;
        private readonly string buttonText;

        public VersionDialogBox(string title, string message, string buttonText)
        {
            this.title = title;
            this.message = message;
            this.buttonText = buttonText;
        }

        /// <summary>
        /// ダイアログを表示し、ボタンが押されたら完了する
        /// </summary>
        public Task Show()
        {
            // Requires Application.Current.MainPage to be set; a null title is replaced with an
            // empty string.
            return Application.Current.MainPage.DisplayAlert(title ?? string.Empty, message, buttonText);
        }
    }
}
