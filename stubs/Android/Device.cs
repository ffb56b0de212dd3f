// Stand-in for Android (AndroidX.Biometric, AndroidX.Core): the device lock / biometrics and the notification setting.
// What the user has enrolled and how a prompt ends are device settings: the device program sets the hooks.
using System;
using Android.App;
using Android.Content;

namespace AndroidX.Biometric
{
    public class BiometricManager : Java.Lang.Object
    {
        public const int BiometricSuccess = 0;
        public const int BiometricErrorNoneEnrolled = 11;

        public static class Authenticators
        {
            public const int BiometricWeak = 0x00FF;
            public const int DeviceCredential = 0x8000;
        }

        /// <summary>Device setting: a biometric or screen lock is enrolled.</summary>
        public static Func<bool> Enrolled = () => true;

        public static BiometricManager From(Context context) => new BiometricManager();

        /// <summary>
        /// This stub ignores the authenticators asked for and only reports the Enrolled setting,
        /// unlike AndroidX, which checks each requested kind against the device.
        /// </summary>
        public int CanAuthenticate(int authenticators) => Enrolled() ? BiometricSuccess : BiometricErrorNoneEnrolled;
    }

    public class BiometricPrompt : Java.Lang.Object
    {
        public const int ErrorUserCanceled = 10;

        /// <summary>Device setting: the user's answer to a prompt (title -> recognised).</summary>
        public static Func<string, bool> User = title => true;

        private readonly AuthenticationCallback callback;

        public BiometricPrompt(Activity activity, AuthenticationCallback callback)
        {
            this.callback = callback;
        }

        public void Authenticate(PromptInfo info)
        {
            if (BiometricManager.From(null).CanAuthenticate(info.AllowedAuthenticators) != BiometricManager.BiometricSuccess)
                callback.OnAuthenticationError(BiometricManager.BiometricErrorNoneEnrolled, "No biometrics enrolled");
            else if (User(info.Title))
                callback.OnAuthenticationSucceeded(new AuthenticationResult());
            else
            {
                callback.OnAuthenticationFailed();
                callback.OnAuthenticationError(ErrorUserCanceled, "Authentication canceled by user");
            }
        }

        public abstract class AuthenticationCallback : Java.Lang.Object
        {
            public virtual void OnAuthenticationSucceeded(AuthenticationResult result) { }
            public virtual void OnAuthenticationFailed() { }
            public virtual void OnAuthenticationError(int errorCode, string errString) { }
        }

        public class AuthenticationResult : Java.Lang.Object
        {
        }

        public class PromptInfo : Java.Lang.Object
        {
            public string Title { get; private set; }
            public string Subtitle { get; private set; }
            public int AllowedAuthenticators { get; private set; }

            public class Builder : Java.Lang.Object
            {
                private readonly PromptInfo info = new PromptInfo();
                public Builder SetTitle(string title) { info.Title = title; return this; }
                public Builder SetSubtitle(string subtitle) { info.Subtitle = subtitle; return this; }
                public Builder SetAllowedAuthenticators(int authenticators) { info.AllowedAuthenticators = authenticators; return this; }
                /// <summary>
                /// Build checks nothing in this stub, unlike AndroidX, which throws when the title
                /// is empty.
                /// </summary>
                public PromptInfo Build() => info;
            }
        }
    }
}

namespace AndroidX.Core.App
{
    public class NotificationManagerCompat : Java.Lang.Object
    {
        /// <summary>Device setting: notifications allowed for this app.</summary>
        public static bool Enabled = true;

        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        public bool AreNotificationsEnabled() => Enabled;
    }
}
