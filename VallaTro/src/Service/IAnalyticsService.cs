/*
 * Analytics contract with a Firebase group and a Braze group of methods. Seven of its eight
 * methods take an event name plus a string-to-string parameter dictionary.
 */
using System.Collections.Generic;

namespace VallaTro.Service
{
    /// <summary>
    /// アナリティクス（Firebase / Braze）送信
    /// </summary>
    public interface IAnalyticsService
    {
        void SetUserId(string userId);
        void LogEvent(string eventName, Dictionary<string, string> parameters);
        /// <summary>
        /// The Android implementation logs only the parameters here and ignores eventName.
        /// </summary>
        void setFirebaseAnalyticsUserproperty(string eventName, Dictionary<string, string> parameters);
        void setFirebaseAnalyticsLogEvent(string eventName, Dictionary<string, string> parameters);
        void setFirebaseAnalyticsUserProfile(string eventName, Dictionary<string, string> parameters);
        void setBrazeAnalyticsLogCustomEvent(string eventName, Dictionary<string, string> parameters);
        void setBrazeAnalyticsChangeUser(string eventName, Dictionary<string, string> parameters);
        void setBrazeAnalyticsSetCustomUserAttribute(string eventName, Dictionary<string, string> parameters);
    }
}
