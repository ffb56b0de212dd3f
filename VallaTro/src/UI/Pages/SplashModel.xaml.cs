/*
 * Splash screen page that starts the splash logic through SplashViewModel as soon as it is
 * constructed. It passes four callbacks whose array positions the model uses as walkthrough,
 * login, home and user agreement. Each callback starts a dispatcher timer of startTime seconds and
 * pushes its target page on the first tick. OnAppearing runs a 3-second animation whose scale is
 * picked from the platform and the display's pixel size, with the image fading in part way
 * through. The GoXamarin handler given to the view model does nothing when raised.
 */
namespace VallaTro.UI.Pages;

using AppLog;

using VallaTro.Service;

public partial class SplashPage : ContentPage
{
    int _startTime { get; set; }
    /// <summary>
    /// The getter ignores any stored value and rewrites _startTime on every read: 0 on iOS, 1 on
    /// other platforms. A value given to the setter is therefore replaced on the next read.
    /// </summary>
    public int startTime
    {
        get
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                _startTime = 0;
            }
            else
            {
                _startTime = 1;
            }

            return _startTime;
        }
        set
        {
            _startTime = value;
            OnPropertyChanged("startTime");
        }
    }
    public SplashPage()
    {
        InitializeComponent();
        // LoadSplash is async void and is not awaited, so the constructor returns while the
        // startup logic is still running.
        LoadSplash();
    }

    /// <summary>
    /// コルーチン
    /// </summary>
    public async void LoadSplash()
    {
        var splashViewModel = new SplashViewModel(GoXamarin);

        // Array order matters: the model calls index 0 for walkthrough, 1 for login, 2 for home
        // and 3 for the user agreement.
        splashViewModel.executeSplashLogicAsync(new Action[]
        {
            new Action(this.SplashCallBackToWalkthrough),
            new Action(this.SplashCallBackToLagin),
            new Action(this.SplashCallBackToHome),
            new Action(this.SplashCallBackUserAgreementPage)
        });
    }

    /// <summary>
    /// Xamarin ページの表示
    ///<summary>
    public void GoXamarin(XamarinInitPage page)
    {

    }

    /// <summary>
    /// SPLASH画面アニメーション
    ///<summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();

        // AnimationIsRunningメソッドは、指定したIAnimatableが実行中のアニメーションを持っているかどうかを確認するために使用
        if (this.AnimationIsRunning("TransitionAnimation"))
        {
            return;
        }

        // 画面サイズに合わせて拡大率を変える
        double maxScale = 1.2;
        double maxScaleY = 1.2;
        var displayInfo = DeviceDisplay.MainDisplayInfo;
        // The display size is in pixels and is truncated to int before the Android comparisons.
        int width = (int)displayInfo.Width;
        int height = (int)displayInfo.Height;

        if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            // 480 ✕ 800
            // 720 ✕ 1280
            // 768 ✕ 1024
            // 800 ✕ 1280

            // 1080 ✕ 1920
            // 1080 ✕ 1920   
            // 1080 ✕ 2340
            // 1080 ✕ 2400
            // 1080 ✕ 2520

            // 1200 ✕ 1920

            // 1440 ✕ 2560
            // 1440 ✕ 2880
            // 1440 ✕ 2960
            // 1440 ✕ 3040

            // 1536 ✕ 2048
            // 1600 ✕ 2560
            if (width <= 480)
            {
                maxScale = 0.9;
                maxScaleY = 0.9;
            }
            else if (width <= 720)
            {
                maxScale = 0.9;
                maxScaleY = 0.9;
            }
            else if (width <= 768)
            {
                maxScale = 1.0;
                maxScaleY = 1.0;
            }
            else if (width <= 800)
            {
                maxScale = 1.2;
                maxScaleY = 1.2;
            }

            else if (width <= 1080 && height <= 2280)
            {
                maxScale = 1.0;
                maxScaleY = 1.0;
            }
            else if (width <= 1080 && height <= 2340)
            {
                maxScale = 0.9;
                maxScaleY = 0.9;
            }
            else if (width <= 1080 && height <= 2400)
            {
                maxScale = 1.18;
                maxScaleY = 1.18;
            }
            else if (width <= 1080 && height <= 2520)
            {
                maxScale = 1.18;
                maxScaleY = 1.18;
            }

            else if (width <= 1200 && height <= 1920)
            {
                maxScale = 1.3;
                maxScaleY = 1.3;
            }

            else if (width <= 1440 && height <= 2560)
            {
                maxScale = 1.0;
                maxScaleY = 1.0;
            }
            else if (width <= 1440 && height <= 2880)
            {
                maxScale = 1.0;
                maxScaleY = 1.0;
            }
            else if (width <= 1440 && height <= 2960)
            {
                maxScale = 1.18;
                maxScaleY = 1.18;
            }
            else if (width <= 1440 && height <= 3040)
            {
                maxScale = 1.0;
                maxScaleY = 1.0;
            }

            else if (width <= 1536 && height <= 2048)
            {
                maxScale = 1.4;
                maxScaleY = 1.4;
            }
            else if (width <= 1600 && height <= 2560)
            {
                maxScale = 1.7;
                maxScaleY = 1.7;
            }
            else
            {
                // 標準
                maxScale = 1.0;
                maxScaleY = 1.0;
            }
        }
        else if (DeviceInfo.Platform == DevicePlatform.iOS)
        {

            /*
            iPhone 機種 Resolution  pt
             
            iPhone3GS 	320 x 480px 	320 x 480 pt
            iPhone4S 	640 x 960 px 	640 x 960 pt
            iPhone5S 	640 x 1136 px 	640 x 1136 pt
            iPhone6 	750 x 1334 px 	375 x 667 pt
            iPhone6Plus 	1125 x 2001 px 	375 x 667 pt
            iPhoneX 	1125 x 2436 px 	375 x 812 pt
            iPhone11 	828 x 1792 px 	414 x 896 pt
            iPhone11Pro 	1125 x 2436 px 	375 x 812 pt
            iPhone11ProMAX 	1242 x 2668 px 	414 x 896 pt
             */
            if (displayInfo.Width <= 640)
            {
                maxScale = 1.0;
                maxScaleY = 1.0;
            }
            else if (displayInfo.Width <= 750)
            {
                maxScale = 1.0;
                maxScaleY = 1.0;
            }
            else if (displayInfo.Width <= 1125)
            {
                maxScale = 1.06;
                maxScaleY = 1.06;
            }
            else if (displayInfo.Width <= 1290)
            {
                maxScale = 1.1;
                maxScaleY = 1.1;
            }
            else
            {
                // 標準
                maxScale = 1.1;
                maxScaleY = 1.1;
            }
        }

        // Every branch sets maxScale and maxScaleY to the same value, so the scale stays fixed at
        // the chosen size for the whole animation.
        Animation animation = new Animation(v =>
        {
            splash.Scale = v;
        }, maxScale, maxScaleY);

        // fade inするアニメーションを追加
        animation.Add(0.2, 0.4, new Animation(v =>
        {
            splash.Opacity = v;
        }, 0, 1, Easing.CubicIn));

        // Named "TransitionAnimation" so that OnAppearing can detect it with AnimationIsRunning;
        // 16 ms per frame is about 60 updates per second.
        animation.Commit(
            this,
            "TransitionAnimation",
            // 更新周期
            rate: 16,

            // 3000ms
            length: 3000,
            easing: null,
            // 終了時処理(メソッド)、パラメータ：アニメーションの最終的な値と最後のフレームがアニメーションを終了する前に終了したかどうか
            finished: null,
            // アニメーションを停止するかを決定するために定期的に呼び出されるhandleの定義
            repeat: null);
    }

    /// <summary>
    ///  ウォークスルーページへ
    ///</summary>
    public void SplashCallBackToWalkthrough()
    {
        // ビューモデルのトランスレーション
        var timerShow = Application.Current.Dispatcher.CreateTimer();
        // The delay is 0 s on iOS and 1 s elsewhere. Stopping inside the first tick makes the page
        // push only once, and PushAsync is not awaited.
        timerShow.Interval = TimeSpan.FromSeconds(startTime);
        timerShow.Tick += (sender, e) =>
        {

            // ウォークスルーページへ
            Navigation.PushAsync(new WalkThroughPage(true));

            timerShow.Stop();
        };
        timerShow.Start();
    }

    ///<summary>
    /// ログインページへ
    ///<summary>
    public void SplashCallBackToLagin()
    {
        // ビューモデルのトランスレーション
        var timerShow = Application.Current.Dispatcher.CreateTimer();
        // Same one-shot timer pattern as the walkthrough callback, pushing the login page instead.
        timerShow.Interval = TimeSpan.FromSeconds(startTime);
        timerShow.Tick += (sender, e) =>
        {

            // ログインページへ　　　
            Navigation.PushAsync(new NewLoginPage());

            timerShow.Stop();

        };
        timerShow.Start();
    }

    ///<summary>
    /// ホームページへ
    ///<summary>
    public void SplashCallBackToHome()
    {
        // ビューモデルのトランスレーション
        var timerShow = Application.Current.Dispatcher.CreateTimer();
        // Same one-shot timer pattern, pushing the home page.
        timerShow.Interval = TimeSpan.FromSeconds(startTime);
        timerShow.Tick += (sender, e) =>
        {

            // ホームページへ
            Navigation.PushAsync(new HOM01_HomePage());

            timerShow.Stop();

        };
        timerShow.Start();
    }

    /// <summary>
    /// 利用規約ページへ
    ///</summary>
    public void SplashCallBackUserAgreementPage()
    {
        // ビューモデルのトランスレーション
        var timerShow = Application.Current.Dispatcher.CreateTimer();
        // Same one-shot timer pattern, pushing the user agreement page.
        timerShow.Interval = TimeSpan.FromSeconds(startTime);
        timerShow.Tick += (sender, e) =>
        {

            // 利用規約ページへ
            Navigation.PushAsync(new UserAgreementPage(true));

            timerShow.Stop();

        };
        timerShow.Start();
    }
}
