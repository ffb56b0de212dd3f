// Stand-in for Android (Mono.Android, AndroidX.AppCompat): Application, the activity lifecycle and the alert dialog.
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public class Application : Context
    {
        /// <summary>The application context (set when the application is created).</summary>
        public static Context Context { get; private set; } = new Context();

        public Application()
        {
            Context = this;
        }

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }
        public Views.LayoutInflater LayoutInflater => new Views.LayoutInflater(this);

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnNewIntent(Intent intent) { }

        // the system side of the lifecycle (what Android's Instrumentation calls); the device program uses these
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        public void PerformResume() => OnResume();
        public void PerformPause() => OnPause();
        public void PerformNewIntent(Intent intent) => OnNewIntent(intent);
    }

    public class AlertDialog
    {
        /// <summary>The device program shows the dialog (title, message, buttons) and answers with the button pressed.</summary>
        public static Func<string, string, string[], Task<string>> Shown;

        public class Builder
        {
            private string title, message, positive, negative;
            private EventHandler<DialogClickEventArgs> onPositive, onNegative;

            public Builder(Context context) { }

            public Builder SetTitle(string text) { title = text; return this; }
            public Builder SetMessage(string text) { message = text; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { positive = text; onPositive = handler; return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { negative = text; onNegative = handler; return this; }
            /// <summary>
            /// The argument is ignored; on Android it decides whether the back key can cancel the
            /// dialog.
            /// </summary>
            public Builder SetCancelable(bool cancelable) => this;

            public AlertDialog Show()
            {
                // Unlike Android, where each button runs only its own handler, any answer other
                // than the positive text runs the negative handler, and nothing runs if Shown is
                // unset.
                Shown?.Invoke(title, message, new[] { positive, negative })?.ContinueWith(answer =>
                    (answer.Result == positive ? onPositive : onNegative)?.Invoke(this, new DialogClickEventArgs()), TaskScheduler.FromCurrentSynchronizationContext());
                return new AlertDialog();
            }
        }
    }
}

namespace Android.Content
{
    public class DialogClickEventArgs : System.EventArgs
    {
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }
}
