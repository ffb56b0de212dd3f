// Stand-in for Android (Mono.Android): Context, Intent, ActivityFlags, Bundle and Uri.
using System;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public virtual PM.PackageManager PackageManager { get; } = new PM.PackageManager();

        /// <summary>The installed app (the assembly of its Application class) and its resources.</summary>
        public virtual string PackageName => "jp.co.vallatro.app";
        public virtual Res.Resources Resources => Res.Resources.Of(Android.App.Application.Context.GetType().Assembly);

        /// <summary>The device program wires this to its event line (settings: ACTION).</summary>
        public static Action<Intent> Started;

        /// <summary>
        /// This stub launches nothing and checks no flags; it only hands the intent to Started,
        /// unlike Android, which starts the activity that matches the intent.
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            Started?.Invoke(intent);
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionMain = "android.intent.action.MAIN";

        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public ActivityFlags Flags { get; set; }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public override string ToString() => Data == null ? Action : $"{Action} {Data}";
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string text;

        private Uri(string s) { text = s; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => text;
    }
}
