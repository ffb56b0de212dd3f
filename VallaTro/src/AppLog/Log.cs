/*
 * Defines the app's logging entry points: debug, trace, method start and end, warning, error, page
 * view and event. The Caller attributes fill in the calling member, source file path and line
 * number at each call site, so callers pass only a message and, where taken, an exception. The
 * method bodies are empty, so a call writes nothing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace VallaTro.AppLog
{
    public static class Log
    {
        /// <summary>
        /// Millisecond timestamp pattern, the same one DebugLogSend.FORMAT uses.
        /// </summary>
        static string FORMAT = "yyyy/MM/dd HH:mm:ss.fff";

        static string MakeText(string message,
                                   string output,
                                   string fileName,
                                   string memberName,
                                   int lineNumber)
        {
            return $"[{output}]\t{fileName}\t{memberName}\t{lineNumber}\t{message}";
        }

        public static void Debug(string message,
                                     [CallerMemberName] string memberName = "",
                                     [CallerFilePath] string filePath = "",
                                     [CallerLineNumber] int lineNumber = 0)
        {
        }

        public static void Trace(string message = "",
                                     [CallerMemberName] string memberName = "",
                                     [CallerFilePath] string filePath = "",
                                     [CallerLineNumber] int lineNumber = 0)
        {
        }

        public static void Start(string message = "",
                                 [CallerMemberName] string memberName = "",
												 [CallerFilePath] string filePath = "",
                                 [CallerLineNumber] int lineNumber = 0)
        {
        }

        public static void End(string message = "",
                               [CallerMemberName] string memberName = "",
                                       [CallerFilePath] string filePath = "",
                               [CallerLineNumber] int lineNumber = 0)
        {
        }

        public static void Warn( string message = "",
                                 System.Exception ex = null,
                                 [CallerMemberName] string memberName = "",
                                 [CallerFilePath] string filePath = "",
                                 [CallerLineNumber] int lineNumber = 0 )
        {
        }

        /// <summary>
        /// Callers should pass only message and ex; passing the trailing arguments explicitly
        /// replaces the details filled in from the call site.
        /// </summary>
        public static void Error( string message = "",
                                  System.Exception ex = null,
                                  [CallerMemberName] string memberName = "",
												[CallerFilePath] string filePath = "",
                                  [CallerLineNumber] int lineNumber = 0 )
        {
        }

        /// <summary>
        ///ページビュー
        /// </summary>
        /// <param name="pageID">Page I.</param>
        /// <param name="filePath">File path.</param>
        public static void View(PageID pageID,
                                [CallerFilePath] string filePath = "")
        {
        }

        public static void Event(String eventName)
        {
        }
    }
}
