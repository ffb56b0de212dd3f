/*
 * Converts between DateTime and text using two fixed patterns: a display form with seconds, and a
 * compact API form running from year to minute. The public wrappers choose the pattern and
 * delegate to GetString or GetDate, which always format and parse with the ja-JP culture. Failures
 * are handled differently in each direction: formatting errors are thrown to the caller, while
 * parsing errors are logged and turned into a default DateTime.
 */
using System;
using System.Globalization;
using VallaTro.Service;

namespace VallaTro.AppDateTime
{
    /// <summary>
    /// DateTime型と文字列の相互変換クラス
    /// </summary>

    public static class AppDateTimeConverter
    {
        /// <summary> 表示用DateTimeフォーマット </summary>
        static readonly string DISPLAY_DATE_TIME = "yyyy/MM/dd HH:mm:ss";

        /// <summary> IPC/アナリティクス用DateTimeフォーマット </summary>
        static readonly string API_DATE_TIME = "yyyyMMddHHmm";

        /// <summary>
        /// A fixed culture keeps separators and digits the same whatever the device's regional
        /// settings are; the default calendar of ja-JP is Gregorian.
        /// </summary>
        static private readonly CultureInfo cultureInfo = new CultureInfo("ja-JP");

        /// <summary>
        /// 日時を表示用文字列に変換する
        /// </summary>
        /// <returns>DateTimeオブジェクトを表示用文字列に変換した結果</returns>
        public static string GetDisplayDateTime(DateTime dateTime)
        {
            return GetString(dateTime, DISPLAY_DATE_TIME);
        }

        /// <summary>
        /// 日時をIPC/アナリティクス用文字列に変換する
        /// </summary>
        /// <returns>DateTimeオブジェクトをIPC/アナリティクス用文字列に変換した結果</returns>
        public static string GetApiDateTime(DateTime dateTime)
        {
            // The API pattern gives 12 digits with no separators and drops seconds, so a round
            // trip through GetApiDateTime(string) returns the time truncated to the minute.
            return GetString(dateTime, API_DATE_TIME);
        }

        /// <summary>
        /// 表示用文字列からDateTimeオブジェクトに変換する
        /// </summary>
        /// <returns>表示用文字列をDateTimeオブジェクトに変換した結果</returns>
        public static DateTime GetDisplayDateTime(string text)
        {
            return GetDate(text, DISPLAY_DATE_TIME);
        }

        /// <summary>
        /// IPC/アナリティクス用文字列からDateTimeオブジェクトに変換する
        /// </summary>
        /// <returns>IPC/アナリティクス用文字列をDateTimeオブジェクトに変換した結果</returns>
        public static DateTime GetApiDateTime(string text)
        {
            return GetDate(text, API_DATE_TIME);
        }

        /// <summary>
        ///  指定したフォーマットで日時を文字列に変換する
        /// </summary>
        /// <returns>DateTimeオブジェクトを指定したフォーマットの文字列に変換した結果</returns>
        /// <param name="dateTime">日時</param>
        /// <param name="format">変換対象の書式指定文字列</param>
        public static string GetString(DateTime dateTime, string format)
        {
            try
            {
                return dateTime.ToString(format, cultureInfo);
            }
            catch (FormatException exception)
            {
                // An invalid pattern (FormatException) or a date outside the calendar's range
                // (ArgumentOutOfRangeException) is wrapped in AppDateTimeConverterException, with
                // the original exception kept as InnerException.
                throw new AppDateTimeConverterException(exception);
            }
            catch (ArgumentOutOfRangeException exception)
            {
                throw new AppDateTimeConverterException(exception);
            }
            catch(System.Exception exception)
            {
                VallaTro.Service.ExceptionCheck.DBExceptionCheck(exception, VallaTro.AppLog.PageID.Other );
                // Other exceptions are logged first and then rethrown with a bare throw, which
                // keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        ///  指定したフォーマットで文字列を日時へ変換する
        /// </summary>
        /// <returns>指定したフォーマットの文字列をDateTimeオブジェクトに変換した結果</returns>
        /// <param name="text">変換対象の文字列</param>
        /// <param name="format">変換対象の書式指定文字列</param>
        private static DateTime GetDate(string text, string format)
        {
            try
            {
                return DateTime.ParseExact(text, format, cultureInfo);
            }
            catch (ArgumentNullException exception)
            {
                VallaTro.Service.ExceptionCheck.DBExceptionCheck(exception, VallaTro.AppLog.PageID.Other);
            }
            catch (FormatException exception)
            {
                VallaTro.Service.ExceptionCheck.DBExceptionCheck(exception, VallaTro.AppLog.PageID.Other);
            }

            // Null text, or text that does not match the pattern exactly, yields new DateTime(),
            // that is DateTime.MinValue, so callers must read that value as a parse failure.
            return new DateTime();
        }
    }
}
