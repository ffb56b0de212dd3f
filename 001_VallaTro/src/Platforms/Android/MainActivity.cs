using Android.Content;
using Android.OS;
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
            Instance = this;
            IDialogService.getInstance(new ReproSeting());
            base.OnCreate(savedInstanceState);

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
