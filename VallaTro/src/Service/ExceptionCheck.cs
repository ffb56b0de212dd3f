/*
 * Turns database read and write exceptions into a close-only localized alert and reports whether
 * it handled the exception, so callers can skip their own error handling.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using VallaTro.AppLog;
using VallaTro.Resx;

namespace VallaTro.Service
{
    public static class ExceptionCheck
    {
        /// <summary>
        /// DB例外処理
        /// </summary>
        public static bool DBExceptionCheck(Exception ex, PageID pageID = PageID.Other)
        {

            try
            {
                // The alert is not awaited, so true is returned as soon as the alert is requested.
                // Other exception types fall through to false.
                if (ex is DBWriteException)
                {
                    Application.Current.MainPage.DisplayAlert(string.Empty, Translator.Instance["db_write_error"], Translator.Instance["btn_close"]);
                    return true;
                }
                if (ex is DBReadException)
                {
                    Application.Current.MainPage.DisplayAlert(string.Empty, Translator.Instance["db_read_error"], Translator.Instance["btn_close"]);
                    return true;
                }

            }
            catch (Exception e)
            {
                // A failure while showing the alert is logged and reported as not handled.
                Log.Debug($"{e}", "DBExceptionCheck");
                return false;
            }
            return false;
        }
    }
}
