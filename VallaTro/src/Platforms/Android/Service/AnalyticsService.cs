/*
 * Android analytics sink. The Firebase-named methods only write a text line through Log.Event,
 * with parameters formatted as key=value pairs. The Braze methods call the Braze SDK for the
 * application context: custom events, user switching and custom user attributes. The wrapper
 * methods forward to the basic ones, so both share the same formatting.
 */
using Com.Braze;
using Com.Braze.Models.Outgoing;
using VallaTro.AppLog;
using VallaTro.Service;
using Application = Android.App.Application;

namespace VallaTro.Platforms.Android.Service
{
    /// <summary>
    /// Firebase はログへ、Braze は Braze SDK へ送信
    /// </summary>
    public class AnalyticsService : IAnalyticsService
    {
        /// <summary>
        /// Looked up on each access, not cached, so every Braze call goes through GetInstance.
        /// </summary>
        private static Braze Braze => Braze.GetInstance(Application.Context);

        private static string Join(Dictionary<string, string> parameters)
        {
            // Null gives "". Otherwise the pairs are joined by commas in dictionary order, so
            // {id:1, tab:home} becomes "id=1,tab=home".
            return parameters == null ? "" : string.Join(",", parameters.Select(p => $"{p.Key}={p.Value}"));
        }

        public void SetUserId(string userId)
        {
            Log.Event($"firebase setUserId {userId}");
        }

        public void LogEvent(string eventName, Dictionary<string, string> parameters)
        {
            Log.Event($"firebase logEvent {eventName} {Join(parameters)}");
        }

        public void setFirebaseAnalyticsUserproperty(string eventName, Dictionary<string, string> parameters)
        {
            // eventName is not used; only the parameters are logged.
            Log.Event($"firebase setUserProperty {Join(parameters)}");
        }

        public void setFirebaseAnalyticsLogEvent(string eventName, Dictionary<string, string> parameters)
        {
            LogEvent(eventName, parameters);
        }

        public void setFirebaseAnalyticsUserProfile(string eventName, Dictionary<string, string> parameters)
        {
            setFirebaseAnalyticsUserproperty(eventName, parameters);
        }

        public void setBrazeAnalyticsLogCustomEvent(string eventName, Dictionary<string, string> parameters)
        {
            var properties = new BrazeProperties();
            // Null parameters become an empty property set, so the event is still logged, just
            // without properties.
            foreach (var p in parameters ?? new Dictionary<string, string>())
                properties.AddProperty(p.Key, p.Value);
            Braze.LogCustomEvent(eventName, properties);
        }

        public void setBrazeAnalyticsChangeUser(string eventName, Dictionary<string, string> parameters)
        {
            // Only the user_id key is read. Without it nothing changes, and other keys are
            // ignored.
            if (parameters != null && parameters.TryGetValue("user_id", out var userId))
                Braze.ChangeUser(userId);
        }

        public void setBrazeAnalyticsSetCustomUserAttribute(string eventName, Dictionary<string, string> parameters)
        {
            var user = Braze.CurrentUser;
            // Without a current Braze user or parameters nothing is set. Otherwise each pair
            // becomes a string attribute.
            if (user == null || parameters == null)
                return;
            foreach (var p in parameters)
                user.SetCustomUserAttribute(p.Key, p.Value);
        }
    }
}
