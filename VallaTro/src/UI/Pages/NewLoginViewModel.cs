/*
 * Backs the login page with bindable state: commands that hand taps on login, help, key entry and
 * the title to one shared NewLoginModel, a one-time-password string, and a set of layout values.
 * Each layout getter reads the platform and the main display's pixel size on every read. It walks
 * a chain of width and height thresholds, stores the chosen margin, padding, row height or size in
 * its backing field and returns it. When no threshold matches, the field's current value (its
 * initializer or whatever the setter last stored) comes back unchanged. Setters store and raise
 * PropertyChanged, but getters raise nothing, so a recomputed value reaches the view only when the
 * binding reads the property again.
 */
using System;
using System.Diagnostics;
using System.Net.Http;

using Microsoft.Maui;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;

using VallaTro.Service;
using VallaTro.AppLog;

namespace VallaTro.UI.Pages
{
	/// <summary>
	/// ログイン画面用のViewModelクラス
	/// </summary>
	public class NewLoginViewModel : BaseViewModel
	{
		/// <summary>
		/// Event identifier handed to DebugLogSend.Log when the four-tap title sequence completes
		/// in TittleClicked.
		/// </summary>
		private const string event_wellcome_app = "EV_wellcome_app";

		/// <summary>
		/// All commands, ResetBusy, CheckIsLogin and EnterClicked route to this one instance, so
		/// state the model keeps between calls is shared across them for the life of this view
		/// model.
		/// </summary>
		public NewLoginModel model = new NewLoginModel();
        #region シークレットコマンド用の変数

        /// <summary>
        /// タイトル位置のクリック数
        /// </summary>
        int CurrentClickCount =0;

        /// <summary>
        /// 接続間隔
        /// </summary>
        const long CLICK_INTERVAL = 1000;

        //クリック回数
        const int CLICK_COUNT = 4;

        /// <summary>
        /// 時間計測用変数
        /// </summary>
        Stopwatch? stopWatch;

        /// <summary>
        /// フレームのスペース変数
        /// </summary>
        Thickness _Frame_MarginFirst = new Thickness(0, 0, 0, 0);
        /// <summary>
        /// Starting value of Frame_MarginSec; its getter leaves it in place for Android screens up
        /// to 1080x2160 and for any screen outside every threshold band.
        /// </summary>
        Thickness _Frame_MarginSec = new Thickness(15, 15, 15, -5);
        Thickness _Padding_Frame = new Thickness(0, 0, 0, 0);
        Thickness _PaddingSec_Frame = new Thickness(0, 0, 0, 0);
        /// <summary>
        /// Star weights returned by HeightFirst and HeightSec when no platform or size branch
        /// matches, for example on a platform other than iOS or Android.
        /// </summary>
        GridLength _HeightFirst { get; set; } = new GridLength(3, GridUnitType.Star);
        GridLength _HeightSec { get; set; } = new GridLength(4, GridUnitType.Star);

        /// <summary>
        /// ボタンのスペース変数
        /// </summary>
        Thickness _Margin_Button = new Thickness(45, 15, 45, 15);
        /// <summary>
        /// Used by GuideText2_Margin only on Android and on iOS screens outside both bands;
        /// matching iOS screens get a fresh Thickness that is never stored here.
        /// </summary>
        Thickness _GuideText2_Margin = new Thickness(0, 0, 0, 0);
        Thickness _HelpIcon_Margin = new Thickness(0, 0, 0, 0);
        /// <summary>
        /// Every matched branch in Stack_Margin sets the top to 7, so this zero top margin only
        /// survives on unmatched screens.
        /// </summary>
        Thickness _Stack_Margin = new Thickness(5, 0, 5, 0);
        /// <summary>
        /// The negative right inset stays on iOS and on Android 1080-wide screens taller than 2340
        /// up to 2520, because CustomLabel_Margin leaves the field untouched there.
        /// </summary>
        Thickness _CustomLabel_Margin = new Thickness(15, 5, -20, 0);

        // 追加: Footer_Bottom_Line の Margin
        Thickness _PaddingThree_Frame = new Thickness(0, 0, 0, 0);

        /// <summary>
        /// Public backing values for AutoSizeFirst and AutoSizeSecond; assigning these directly
        /// skips PropertyChanged, unlike the wrapping properties.
        /// </summary>
        public int _AutoSizeFirst { get; set; } = 180;
        public int _AutoSizeSecond { get; set; } = 120;

        #endregion

        /// <summary>
        /// 初期化
        /// </summary>
        public NewLoginViewModel()
        {
        }

		/// <summary>
		/// Returns whatever NewLoginModel.ViewModelInstance supplies instead of calling the
		/// constructor here.
		/// </summary>
		internal static NewLoginViewModel NewInstance()
		{
			return NewLoginModel.ViewModelInstance();
		}
        #region メソッド、コマンド

        /// <summary>
        /// 隠しコマンドコマンド
        /// </summary>
        public Command HideCommand => new Command(() =>
        {
            // The property body runs on each read, so every read returns a new Command; the tap
            // count survives because it lives in this view model's fields, not in the command.
            TittleClicked();
        });


        /// <summary>
        /// ログイン押下時
        /// </summary>
        public Command LoginClickedCommand => new Command(() =>
        {
            // Hands the login tap to the model; nothing here awaits the call or checks its result.
            model.LoginClickedCommandAsync();
        });

        /// <summary>
        /// ヘルプメニュー押下時コマンド
        /// </summary>
        public Command HelpClickCommand => new Command(() =>
        {
            // Help taps need no view model state, so only the model is involved.
            model.HelpClicked();
        });

        /// <summary>
        /// キー入力後押下コマンド
        /// </summary>
        public Command KeyClickCommand => new Command(() =>
        {
            // Passes this view model to the model, the same call EnterClicked makes, so the key
            // button and the Enter path behave alike.
            model.keyClicked(this);
        });


        /// <summary>
        /// 戻るボタンの押下タイミング修正処理
        /// </summary>
        public void ResetBusy()
        {
            // Delegates entirely to the model; this view model holds no busy flag of its own.
            model.ResetBusy();
        }

        /// <summary>
        /// Backing field for OneTimePassword; it starts as null until the first assignment.
        /// </summary>
        string _OneTimePassword;
        public string OneTimePassword
        {
            set
            {
                // PropertyChanged is raised on every assignment, even when the new value equals
                // the old one.
                _OneTimePassword = value;
                OnPropertyChanged(nameof(OneTimePassword));
            }
            get
            {
                return _OneTimePassword;
            }
        }


        /// <summary>
        /// 4回TapしたらCall Firstのテスト画面を表示する
        /// 参考
        /// https://stackoverflow.com/questions/47437046/xamarin-forms-click-counter
        /// </summary>
        public void TittleClicked()
        {
            // Counts title taps in a window that starts at the first tap: taps at 0, 300, 600 and
            // 900 ms take the count to 1, 2, 3 and 4, and the fourth fires the hidden command.
            try
            {
                // A null stopwatch marks the start of a new sequence, so the first tap creates and
                // starts it.
                if (stopWatch == null)
                {
                    stopWatch = new Stopwatch();
                    stopWatch.Start();
                }
                // The 1000 ms limit is measured from the first tap of the sequence, not between
                // consecutive taps.
                if (stopWatch.ElapsedMilliseconds <= CLICK_INTERVAL)
                {
                    // Pre-increment counts this tap before the compare, so the fourth tap inside
                    // the window reaches CLICK_COUNT.
                    if (++CurrentClickCount >= CLICK_COUNT)
                    {

                        // The event is logged before the model is asked to run the hidden command.
                        DebugLogSend.Log(event_wellcome_app, null, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
                        // Not awaited here; the counters below are reset right after the call
                        // returns.
                        model.HideCommandAsync();
                        stopWatch.Stop();
                        // Clearing the stopwatch and count makes the next tap begin a fresh
                        // window, so a fifth quick tap needs three more to fire again.
                        stopWatch = null;
                        CurrentClickCount = 0;
                    }
                }
                else
                {
                    // A tap after the window closes resets everything and is not itself counted:
                    // after three taps, a tap at 1200 ms leaves count 0 and no stopwatch, so the
                    // following tap starts over.
                    stopWatch.Stop();
                    stopWatch = null;
                    CurrentClickCount = 0;
                }
            }
            catch (Exception e)
            {
                // Any exception is written to the debug log and swallowed, so a failing tap never
                // surfaces to the page.
                Log.Debug($"{e}");
            }
        }

        internal void EnterClicked()
        {
            // Same path as KeyClickCommand, for callers that invoke the view model directly.
            model.keyClicked(this);
        }

        /// <summary>
        /// ログイン済みかどうかを判定し、画面遷移を行う
        /// </summary>
        public void CheckIsLogin()
        {
            // Delegates the logged-in check and any navigation to the model.
            model.CheckIsLogin();
        }

        /// <summary>
        /// Login Frameのデバイス別マージン設定(First)
        /// </summary>
        public Thickness Frame_MarginFirst
        {
            get
            {
                DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                // The int casts truncate any fraction; the iOS branch below compares the raw
                // double width instead.
                int width = (int)mainDisplayInfo.Width;
                int height = (int)mainDisplayInfo.Height;

                // Every iOS band up to 1290 pixels wide yields (0,16,0,8); wider iOS screens keep
                // the field's value.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    // iPhone 5s
                    if (mainDisplayInfo.Width <= 640)
                    {
                        _Frame_MarginFirst = new Thickness(0, 16, 0, 8);
                    }
                    // iPhone 6 & 6s & 7 & 8
                    else if (mainDisplayInfo.Width <= 750)
                    {
                        _Frame_MarginFirst = new Thickness(0, 16, 0, 8);
                    }
                    // iPhone 12 mini & 13 mini
                    else if (mainDisplayInfo.Width <= 1170)
                    {
                        _Frame_MarginFirst = new Thickness(0, 16, 0, 8);
                    }
                    // iPhone 13 & 14 & 15
                    else if (mainDisplayInfo.Width <= 1290)
                    {
                        _Frame_MarginFirst = new Thickness(0, 16, 0, 8);
                    }
                }
                else
                {
                    // First match wins: 1080x2160 gets top 7, 1080x2400 gets top 16, and a width
                    // over 1080 or a height over 2520 leaves the field unchanged.
                    if (width <= 1080 && height <= 2160)
                    {
                        _Frame_MarginFirst = new Thickness(0, 7, 0, 8);
                    }
                    else if (width <= 1080 && height <= 2400)
                    {
                        _Frame_MarginFirst = new Thickness(0, 16, 0, 8);
                    }
                    else if (width <= 1080 && height <= 2520)
                    {
                        _Frame_MarginFirst = new Thickness(0, 16, 0, 8);
                    }
                }
                return _Frame_MarginFirst;
            }
            set
            {
                // A stored value lasts only until the next read on a screen that matches a branch,
                // because the getter then overwrites it.
                _Frame_MarginFirst = value;
                OnPropertyChanged(nameof(Frame_MarginFirst));
            }
        }


        /// <summary>
        /// Login Frameのデバイス別マージン設定(第二)
        /// </summary>
        public Thickness Frame_MarginSec
        {
            get
            {
                DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                int width = (int)mainDisplayInfo.Width;
                int height = (int)mainDisplayInfo.Height;

                // Only iOS widths from 751 to 1170 get top 17; the other iOS bands give top 15.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    // iPhone 5s
                    if (mainDisplayInfo.Width <= 640)
                    {
                        _Frame_MarginSec = new Thickness(15, 15, 15, -5);
                    }
                    // iPhone 6 & 6s & 7 & 8
                    else if (mainDisplayInfo.Width <= 750)
                    {
                        _Frame_MarginSec = new Thickness(15, 15, 15, -5);
                    }
                    // iPhone 12 mini & 13 mini
                    else if (mainDisplayInfo.Width <= 1170)
                    {
                        _Frame_MarginSec = new Thickness(15, 17, 15, -5);
                    }
                    // iPhone 13 & 14 & 15
                    else if (mainDisplayInfo.Width <= 1290)
                    {
                        _Frame_MarginSec = new Thickness(15, 15, 15, -5);
                    }
                }
                else //Android
                {
                    // Screens up to 1080x2160 keep the field's current value, which starts as
                    // (15,15,15,-5).
                    if (width <= 1080 && height <= 2160)//21:9
                    {
                        // not changed
                    }
                    else if (width <= 1080 && height <= 2400)//20:9
                    {
                        _Frame_MarginSec = new Thickness(15, 16, 15, -5);
                    }
                    else if (width <= 1080 && height <= 2520)//21:9
                    {
                        _Frame_MarginSec = new Thickness(15, 16, 15, -5);
                    }
                }
                return _Frame_MarginSec;
            }
            set
            {
                _Frame_MarginSec = value;
                OnPropertyChanged(nameof(Frame_MarginSec));
            }
        }


        /// <summary>
        /// Login Frameのデバイス別マージン設定(Padding)
        /// </summary>
        public Thickness Padding_Frame
        {
            get
            {
                DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                int width = (int)mainDisplayInfo.Width;
                int height = (int)mainDisplayInfo.Height;

                // Only non-iOS screens up to 1080x2160 change this padding; every other screen
                // returns the field as it is.
                if (DeviceInfo.Platform != DevicePlatform.iOS)
                {
                    if (width <= 1080 && height <= 2160)
                    {
                        _Padding_Frame = new Thickness(0, 7, 0, 8);
                    }
                }
                return _Padding_Frame;
            }
            set
            {
                _Padding_Frame = value;
                OnPropertyChanged(nameof(Padding_Frame));
            }
        }


        /// <summary>
        /// Login Frameのデバイス別マージン設定(Padding 第二)
        /// </summary>
        public Thickness PaddingSec_Frame
        {
            get
            {
                DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                int width = (int)mainDisplayInfo.Width;
                int height = (int)mainDisplayInfo.Height;

                if (DeviceInfo.Platform != DevicePlatform.iOS)
                {
                    // Same single band as Padding_Frame, with side padding 10 and bottom 2.
                    if (width <= 1080 && height <= 2160)
                    {
                        _PaddingSec_Frame = new Thickness(10, 10, 10, 2);
                    }
                }
                return _PaddingSec_Frame;
            }
            set
            {
                _PaddingSec_Frame = value;
                OnPropertyChanged(nameof(PaddingSec_Frame));
            }
        }


        /// <summary>
        /// Height設定(First)
        /// </summary>
        public GridLength HeightFirst
        {
            get
            {
                // Reads the current main page before any branch, so this getter needs
                // Application.Current.MainPage to be set.
                double width1 = Application.Current.MainPage.Width;
                DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;

                // Uses DeviceInfo.Current.Platform, and a platform that is neither iOS nor Android
                // keeps the field's 3* weight.
                if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
                {
                    // iPhone 5s
                    if (mainDisplayInfo.Width <= 640)
                    {
                        _HeightFirst = new GridLength(3, GridUnitType.Star);
                    }
                    // iPhone 6 & 6s & 7 & 8
                    else if (mainDisplayInfo.Width <= 750)
                    {
                        _HeightFirst = new GridLength(3, GridUnitType.Star);
                    }
                    // iPhone 12 mini & 13 mini
                    else if (mainDisplayInfo.Width <= 1170)
                    {
                        _HeightFirst = new GridLength(3, GridUnitType.Star);
                    }
                    // iPhone 13 & 14 & 15
                    else if (mainDisplayInfo.Width <= 1290)
                    {
                        _HeightFirst = new GridLength(3, GridUnitType.Star);
                    }
                }
                else if (DeviceInfo.Current.Platform == DevicePlatform.Android)
                {
                    double width = mainDisplayInfo.Width; // 画面の幅
                    double height = mainDisplayInfo.Height; // 画面の高さ

                    // Pixel 7 & 7 Pro
                    if (width <= 1080 && height <= 2160) // 21:9
                    {
                        _HeightFirst = new GridLength(2.8, GridUnitType.Star);
                    }
                    // Pixel 8
                    else if (width <= 1080 && height <= 2400) // 20:9
                    {
                        _HeightFirst = new GridLength(2.8, GridUnitType.Star);
                    }
                    // Pixel 8 Pro
                    else if (width <= 1080 && height <= 2520) // 21:9
                    {
                        _HeightFirst = new GridLength(2.8, GridUnitType.Star);
                    }
                }

                return _HeightFirst;
            }
            set
            {
                _HeightFirst = value;
                OnPropertyChanged(nameof(HeightFirst));
            }
        }


        /// <summary>
        /// Height設定(Sec)
        /// </summary>
        public GridLength HeightSec
        {
            get
            {
                // Like HeightFirst, this needs Application.Current.MainPage to exist when the
                // binding reads it.
                double width1 = Application.Current.MainPage.Width;
                DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;

                if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
                {
                    // iPhone 5s
                    if (mainDisplayInfo.Width <= 640)
                    {
                        _HeightSec = new GridLength(4, GridUnitType.Star);
                    }
                    // iPhone 6 & 6s & 7 & 8
                    else if (mainDisplayInfo.Width <= 750)
                    {
                        _HeightSec = new GridLength(4, GridUnitType.Star);
                    }
                    // iPhone 12 mini & 13 mini
                    else if (mainDisplayInfo.Width <= 1170)
                    {
                        _HeightSec = new GridLength(4, GridUnitType.Star);
                    }
                    // iPhone 13 & 14 & 15
                    else if (mainDisplayInfo.Width <= 1290)
                    {
                        _HeightSec = new GridLength(4, GridUnitType.Star);
                    }
                }
                else if (DeviceInfo.Current.Platform == DevicePlatform.Android)
                {
                    double width = mainDisplayInfo.Width; // 画面の幅
                    double height = mainDisplayInfo.Height; // 画面の高さ

                    // Pixel 7 & 7 Pro
                    if (width <= 1080 && height <= 2160) // 21:9
                    {
                        _HeightSec = new GridLength(4.5, GridUnitType.Star);
                    }
                    // Pixel 7 & 7 Pro
                    else if (width <= 1080 && height <= 2340) // 21:9
                    {
                        _HeightSec = new GridLength(5, GridUnitType.Star);
                    }
                    // Pixel 8
                    else if (width <= 1080 && height <= 2400) // 20:9
                    {
                        _HeightSec = new GridLength(4.5, GridUnitType.Star);
                    }
                    // Pixel 8 Pro
                    else if (width <= 1080 && height <= 2520) // 21:9
                    {
                        _HeightSec = new GridLength(4.5, GridUnitType.Star);
                    }
                }

                return _HeightSec;
            }
            set
            {
                _HeightSec = value;
                OnPropertyChanged(nameof(HeightSec));
            }
        }


        /// <summary>
        /// Button設定(Start Here/Sign Up)
        /// </summary>
        public Thickness Margin_Button
        {
            get
            {
                DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                int width = (int)mainDisplayInfo.Width;
                int height = (int)mainDisplayInfo.Height;

                // iOS widths from 751 to 1170 get top 22; the other iOS bands get top 25.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    // iPhone 5s
                    if (mainDisplayInfo.Width <= 640)
                    {
                        _Margin_Button = new Thickness(45, 25, 45, 15);
                    }
                    // iPhone 6 & 6s & 7 & 8
                    else if (mainDisplayInfo.Width <= 750)
                    {
                        _Margin_Button = new Thickness(45, 25, 45, 15);
                    }
                    // iPhone 12 mini & 13 mini
                    else if (mainDisplayInfo.Width <= 1170)
                    {
                        _Margin_Button = new Thickness(45, 22, 45, 15);
                    }
                    // iPhone 13 & 14 & 15
                    else if (mainDisplayInfo.Width <= 1290)
                    {
                        _Margin_Button = new Thickness(45, 25, 45, 15);
                    }
                }
                else
                {
                    // Android bottom margins are 7, 10, 10 and 15 in order; a 1440x2960 screen
                    // fails the three 1080-wide checks and lands in the last band, which matches
                    // the initial value.
                    if (width <= 1080 && height <= 2160)
                    {
                        _Margin_Button = new Thickness(45, 15, 45, 7);
                    }
                    else if (width <= 1080 && height <= 2400)
                    {
                        _Margin_Button = new Thickness(45, 15, 45, 10);
                    }
                    else if (width <= 1080 && height <= 2520)
                    {
                        _Margin_Button = new Thickness(45, 15, 45, 10);
                    }
                    else if (width <= 1440 && height <= 2960)
                    {
                        _Margin_Button=new Thickness(45, 15, 45, 15);
                    }
                }
                return _Margin_Button;
            }
            set
            {
                _Margin_Button = value;
                OnPropertyChanged(nameof(Margin_Button));
            }
        }


        /// <summary>
        /// GuideText2位置設定(Guide Text2)
        /// </summary>
        public Thickness GuideText2_Margin
        {
            get
            {
                DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                int width = (int)mainDisplayInfo.Width;
                int height = (int)mainDisplayInfo.Height;

                // A 1170x2532 screen fails the width-1125 test and reaches the second band; a
                // 750x1334 screen matches the first band and gets top 7.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    // iPhone 11 & XS & X
                    if (width <= 1125 && height <= 2436)
                    {
                        // Returns directly without storing, so the backing field stays as it was
                        // for later reads.
                        return new Thickness(0, 7, 0, 0);
                    }
                    // iPhone 12 & 13 & 14
                    else if (width <= 1170 && height <= 2532)
                    {
                        return new Thickness(0, 5, 0, 0);
                    }
                }
                else
                {
                    if (width <= 1080 && height <= 2160)
                    {
                        _GuideText2_Margin = new Thickness(0, 5, 0, 0);
                    }
                    else if (width <= 1080 && height <= 2400)
                    {
                        _GuideText2_Margin = new Thickness(0, 5, 0, 0);
                    }
                    else if (width <= 1080 && height <= 2520)
                    {
                        _GuideText2_Margin = new Thickness(0, 5, 0, 0);
                    }
                }
                return _GuideText2_Margin;
            }
            set
            {
                _GuideText2_Margin = value;
                OnPropertyChanged(nameof(GuideText2_Margin));
            }
        }


        /// <summary>
        /// HelpIcon位置設定(HelpIcon)
        /// </summary>
        public Thickness HelpIcon_Margin
        {
            get
            {
                DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                int width = (int)mainDisplayInfo.Width;
                int height = (int)mainDisplayInfo.Height;

                // Every matched band on both platforms gives top 5; unmatched screens return the
                // field.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    // iPhone 11 & XS & X
                    if (width <= 1125 && height <= 2436)
                    {
                        _HelpIcon_Margin = new Thickness(0, 5, 0, 0);
                    }
                    // iPhone 12 & 13 & 14
                    else if (width <= 1170 && height <= 2532)
                    {
                        _HelpIcon_Margin = new Thickness(0, 5, 0, 0);
                    }
                }
                else
                {
                    if (width <= 1080 && height <= 2160)
                    {
                        _HelpIcon_Margin = new Thickness(0, 5, 0, 0);
                    }
                    else if (width <= 1080 && height <= 2400)
                    {
                        _HelpIcon_Margin = new Thickness(0, 5, 0, 0);                        
                    }
                    else if (width <= 1080 && height <= 2520)
                    {
                        _HelpIcon_Margin = new Thickness(0, 5, 0, 0);                        
                    }
                }
                return _HelpIcon_Margin;
            }
            set
            {
                _HelpIcon_Margin = value;
                OnPropertyChanged(nameof(HelpIcon_Margin));
            }
        }


        /// <summary>
        /// Stack幅設定(One Time Password/Call First)
        /// </summary>
        public Thickness Stack_Margin
        {
            get
            {
                DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                int width = (int)mainDisplayInfo.Width;
                int height = (int)mainDisplayInfo.Height;

                // Every matched band gives top 7, so the stored zero top only survives on screens
                // outside the bands.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    // iPhone 11 & XS & X
                    if (width <= 1125 && height <= 2436)
                    {
                        _Stack_Margin = new Thickness(5, 7, 5, 0);
                    }
                    // iPhone 12 & 13 & 14
                    else if (width <= 1170 && height <= 2532)
                    {
                        _Stack_Margin = new Thickness(5, 7, 5, 0);
                    }
                }
                else
                {
                    if (width <= 1080 && height <= 2160)
                    {
                        _Stack_Margin = new Thickness(5, 7, 5, 0);
                    }
                    else if (width <= 1080 && height <= 2400)
                    {
                        _Stack_Margin = new Thickness(5, 7, 5, 0);
                    }
                    else if (width <= 1080 && height <= 2520)
                    {
                        _Stack_Margin = new Thickness(5, 7, 5, 0);
                    }
                }
                return _Stack_Margin;
            }
            set
            {
                _Stack_Margin = value;
                OnPropertyChanged(nameof(Stack_Margin));
            }
        }


        /// <summary>
        /// CustomLabel位置設定(OneTimePassword/ Call First)
        /// </summary>
        public Thickness CustomLabel_Margin
        {
            get
            {
                DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                int width = (int)mainDisplayInfo.Width;
                int height = (int)mainDisplayInfo.Height;

                // iOS never changes this value; on Android, 1080x2400 keeps the field (initially
                // right -20), while 1200x2560 fails the 1080-wide tests and reaches the 1600x2560
                // band.
                if (DeviceInfo.Platform != DevicePlatform.iOS)
                {
                    if (width <= 1080 && height <= 2160)
                    {
                        _CustomLabel_Margin = new Thickness(15, 5, 0, 0);
                    }
                    else if (width <= 1080 && height <= 2340)
                    {
                        _CustomLabel_Margin = new Thickness(15, 5, 0, 0);
                    }
                    else if (width <= 1080 && height <= 2400)
                    {
                        // not changed
                    }
                    else if (width <= 1080 && height <= 2520)
                    {
                        // not changed
                    }
                    else if (width <= 1600 && height <= 2560)
                    {
                        _CustomLabel_Margin = new Thickness(15, 5, 0, 0);
                    }
                }
                return _CustomLabel_Margin;
            }
            set
            {
                _CustomLabel_Margin = value;
                OnPropertyChanged(nameof(CustomLabel_Margin));
            }
        }


        /// <summary>
        /// Footer_Bottom_LineのMargin設定 (Padding)
        /// </summary>
        public Thickness PaddingThree_Frame
        {
            get
            {
                DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                int width = (int)mainDisplayInfo.Width;
                int height = (int)mainDisplayInfo.Height;

                // 1080x2160 keeps the field, 1080x2340 sets all zeros, and 1080x2400 or 1080x2520
                // adds a right padding of 10.
                if (DeviceInfo.Platform != DevicePlatform.iOS)
                {
                    if (width <= 1080 && height <= 2160)
                    {
                        // not changed
                    }
                    else if (width <= 1080 && height <= 2340)
                    {
                        _PaddingThree_Frame = new Thickness(0, 0, 0, 0);
                    }
                    else if (width <= 1080 && height <= 2400)
                    {
                        _PaddingThree_Frame = new Thickness(0, 0, 10, 0);
                    }
                    else if (width <= 1080 && height <= 2520)
                    {
                        _PaddingThree_Frame = new Thickness(0, 0, 10, 0);
                    }
                }
                return _PaddingThree_Frame;
            }
            set
            {
                _PaddingThree_Frame = value;
                OnPropertyChanged(nameof(PaddingThree_Frame));
            }
        }


        /// <summary>
        /// AutoSize設定(AutoSizeFirst)
        /// </summary>
        public int AutoSizeFirst
        {
            get
            {
                DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;

                // Only iOS changes this size: widths from 751 to 1170 get 160, the other bands
                // 180, and Android always returns the field.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    // iPhone 5s
                    if (mainDisplayInfo.Width <= 640)
                    {
                        _AutoSizeFirst = 180;
                    }
                    // iPhone 6 & 6s & 7 & 8
                    else if (mainDisplayInfo.Width <= 750)
                    {
                        _AutoSizeFirst = 180;
                    }
                    // iPhone 12 mini & 13 mini
                    else if (mainDisplayInfo.Width <= 1170)
                    {
                        _AutoSizeFirst = 160;
                    }
                    // iPhone 13 & 14 & 15
                    else if (mainDisplayInfo.Width <= 1290)
                    {
                        _AutoSizeFirst = 180;
                    }
                }
                return _AutoSizeFirst;
            }
            set
            {
                _AutoSizeFirst = value;
                OnPropertyChanged(nameof(AutoSizeFirst));
            }
        }

        /// <summary>
        /// AutoSize設定(AutoSizeSecond)
        /// </summary>
        public int AutoSizeSecond
        {
            get
            {
                DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;

                // Follows AutoSizeFirst: iOS widths from 751 to 1170 get 110, the other bands 120,
                // and every other case returns the field.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    // iPhone 5s
                    if (mainDisplayInfo.Width <= 640)
                    {
                        _AutoSizeSecond = 120;
                    }
                    // iPhone 6 & 6s & 7 & 8
                    else if (mainDisplayInfo.Width <= 750)
                    {
                        _AutoSizeSecond = 120;
                    }
                    // iPhone 12 mini & 13 mini
                    else if (mainDisplayInfo.Width <= 1170)
                    {
                        _AutoSizeSecond = 110;
                    }
                    // iPhone 13 & 14 & 15
                    else if (mainDisplayInfo.Width <= 1290)
                    {
                        _AutoSizeSecond = 120;
                    }
                }
                return _AutoSizeSecond;
            }
            set
            {
                _AutoSizeSecond = value;
                OnPropertyChanged(nameof(AutoSizeSecond));
            }
        }

        #endregion
    }
}
