// Stand-in for Android (Mono.Android, AndroidX.AppCompat): Application and the activity lifecycle.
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
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }
}
