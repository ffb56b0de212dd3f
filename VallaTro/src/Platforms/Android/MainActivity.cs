/*
 * Main Android activity. It publishes itself as a static instance, starts map SDK setup on a
 * background thread, and passes any incoming link URL to CustomScheme's buffer. A link that
 * arrives while the app is already running is followed at once, unless the splash page is showing.
 * Every resume broadcasts FORE_GROUND with App.Instance as sender.
 */
using Android.Content;
using Android.OS;
using Com.Lanbevo.Android.Zms.Maps;
using VallaTro.Platforms.Android.Service;
using VallaTro.Service;
using VallaTro.UI.Pages;
using VallaTro.UI.Views;

namespace VallaTro.Android
{
    // AndroidManifest: MainLauncher, LaunchMode SingleTask,
    // IntentFilter ACTION_VIEW / DEFAULT, BROWSABLE / DataScheme "teldavoapp"
    public class MainActivity : MauiAppCompatActivity
    {
        public static MainActivity Instance { get; private set; }

        public Context MainActivityContext => this;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Set before base.OnCreate, so anything that reads MainActivity.Instance during or
            // after startup gets this activity. A later activity instance replaces it.
            Instance = this;
            IDialogService.getInstance(new ReproSeting());
            base.OnCreate(savedInstanceState);

            // 地図 SDK の初期化（失敗時は近くの特典の再読込で LANBEVOMapViewHandler が再初期化する: MAP_INITIALIZATION）
            Task.Run(() =>
            {
                // Only a return of 0 clears mapInitializationFail; any other result leaves the
                // flag as it was. OnCreate does not wait for this task to finish.
                if (MapInitializer.Initialize(MainActivityContext, @"core.its-mo.com", @"YOUR_LANBEVO_CLIENT_ID", @"YOUR_LANBEVO_SECRET_KEY") == 0)
                {
                    App.Instance.mapInitializationFail = false;
                }
            });

            // 起動時のディープリンクはスプラッシュ・ログイン後に処理する（RunCustomScheme）
            if (Intent?.Data != null)
            {
                CustomScheme.SetActivity_Buffer(Intent.Data.ToString());
            }
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            if (intent?.Data == null)
                return;

            CustomScheme.SetActivity_Buffer(intent.Data.ToString());
            // スプラッシュ表示中ならスプラッシュの処理後に遷移
            if (!(App.Current.MainPage is NavigationPage nav && nav.CurrentPage is SplashPage))
            {
                MyShell.RunCustomScheme();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            MessagingCenter.Send(App.Instance, "FORE_GROUND");
        }
    }
}
