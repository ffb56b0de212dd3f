/*
 * The view model for the authentication setting screen. It exposes the stored auth method and a
 * set of layout values that the page binds to. Auth_Method reads and writes the "AUTH_METHOD"
 * preference directly, and each write runs InitializeCommand again. InitializeCommand keeps a
 * reference to the page's Switch and hands itself to a private AuthSettingModel, which sets the
 * switch. The margin and font-size properties only store values and raise change notifications.
 */
using System;
using VallaTro.Models;


namespace VallaTro.UI.Pages
{
    public class AuthSettingViewModel : BaseViewModel
    {

        /// <summary>
        /// mvvm通用枠用ViewModelのインスタンス生成処理
        /// </summary>
        public new static AuthSettingViewModel NewInstance()
        {
            return AuthSettingModel.NewViewModelInstance();
        }

        /// <summary>
        /// 環境設定画面・初期表示処理
        /// </summary>
        public void InitializeCommand(Microsoft.Maui.Controls.Switch authSwitch = null)
        {
            try
            {
                // The switch is kept from the first call. Later calls from the Auth_Method setter
                // pass no argument, and this check stops them from overwriting the stored switch
                // with null.
                if (this.authSwitch == null)
                {
                    this.authSwitch = authSwitch;
                }

                model.InitializeCommandAsync(this);

            }
            catch (Exception ex)
            {
                AppLog.Log.Debug($"{ex}");
            }
        }

        /// <summary>
        /// The property has no backing field; its value lives in platform Preferences, so it
        /// survives app restarts. When the key is missing the getter returns "AUTH_METHOD_Init",
        /// which the model treats as off.
        /// </summary>
        public string Auth_Method
        {
            get
            {
                return Microsoft.Maui.Storage.Preferences.Get("AUTH_METHOD", "AUTH_METHOD_Init");
            }

            set
            {
                Microsoft.Maui.Storage.Preferences.Set("AUTH_METHOD", value);
                // Writing the property moves the switch at once to match the new value. No
                // OnPropertyChanged is raised for Auth_Method, so the switch is the only part of
                // the page that reacts.
                InitializeCommand();
            }

        }

        /// <summary>
        /// 処理中を解除
        /// </summary>
        public void ResetIsBusy()
        {
            model.ResetIsBusy();
        }

        /// <summary>
        /// This is a public field, not a property, so bindings cannot observe it. InitializeCommand
        /// sets it and AuthSettingModel reads it.
        /// </summary>
        public Microsoft.Maui.Controls.Switch authSwitch;

        /// <summary>
        /// 背景線のMARGIN
        /// </summary>
        public Thickness BoxViewMargin
        {
            get
            {
                return _BoxViewMargin;
            }
            set
            {
                _BoxViewMargin = value;
                OnPropertyChanged(nameof(BoxViewMargin));
            }
        }

        #region Labelの座標
        public Thickness MEN05_02LabelMargin
        {
            get
            {
                return _MEN05_02LabelMargin;
            }
            set
            {
                _MEN05_02LabelMargin = value;
                OnPropertyChanged(nameof(MEN05_02LabelMargin));
            }
        }

        /// <summary>
        /// MEN05_02LabelFontSize
        /// </summary>
        public double MEN05_02LabelFontSize
        {
            get
            {
                return _MEN05_02LabelFontSize;
            }
            set
            {
                _MEN05_02LabelFontSize = value;
                OnPropertyChanged(nameof(MEN05_02LabelFontSize));
            }
        }

        public Thickness MEN05_03LabelMargin
        {
            get
            {
                return _MEN05_03LabelMargin;
            }
            set
            {
                _MEN05_03LabelMargin = value;
                OnPropertyChanged(nameof(MEN05_03LabelMargin));
            }
        }

        /// <summary>
        /// MEN05_03LabelFontSize
        /// </summary>
        public double MEN05_03LabelFontSize
        {
            get
            {
                return _MEN05_03LabelFontSize;
            }
            set
            {
                _MEN05_03LabelFontSize = value;
                OnPropertyChanged(nameof(MEN05_03LabelFontSize));
            }
        }

        public Thickness MEN05_04LabelMargin
        {
            get
            {
                return _MEN05_04LabelMargin;
            }
            set
            {
                _MEN05_04LabelMargin = value;
                OnPropertyChanged(nameof(MEN05_04LabelMargin));
            }
        }

        /// <summary>
        /// MEN05_04LabelFontSize
        /// </summary>
        public double MEN05_04LabelFontSize
        {
            get
            {
                return _MEN05_04LabelFontSize;
            }
            set
            {
                _MEN05_04LabelFontSize = value;
                OnPropertyChanged(nameof(MEN05_04LabelFontSize));
            }
        }

        public Thickness MEN05_05LabelMargin
        {
            get
            {
                return _MEN05_05LabelMargin;
            }
            set
            {
                _MEN05_05LabelMargin = value;
                OnPropertyChanged(nameof(MEN05_05LabelMargin));
            }
        }

        /// <summary>
        /// MEN05_05LabelFontSize
        /// </summary>
        public double MEN05_05LabelFontSize
        {
            get
            {
                return _MEN05_05LabelFontSize;
            }
            set
            {
                _MEN05_05LabelFontSize = value;
                OnPropertyChanged(nameof(MEN05_05LabelFontSize));
            }
        }

        /// <summary>
        /// This is the only button margin in the region; the others are label margins, plus the
        /// switch and logout-button margins further down.
        /// </summary>
        public Thickness MEN05_06ButtonMargin
        {
            get
            {
                return _MEN05_06ButtonMargin;
            }
            set
            {
                _MEN05_06ButtonMargin = value;
                OnPropertyChanged(nameof(MEN05_06ButtonMargin));
            }
        }

        /// <summary>
        /// xSwitch_AuthMargin
        /// </summary>
        public Thickness xSwitch_AuthMargin
        {
            get
            {
                return _xSwitch_AuthMargin;
            }
            set
            {
                _xSwitch_AuthMargin = value;
                OnPropertyChanged(nameof(xSwitch_AuthMargin));
            }
        }

        /// <summary>
        /// ログアウトボタンMargin
        /// </summary>
        public Thickness xLogoutBtnMargin
        {
            get
            {
                return _xLogoutBtnMargin;
            }
            set
            {
                _xLogoutBtnMargin = value;
                OnPropertyChanged(nameof(xLogoutBtnMargin));
            }
        }

        /// <summary>
        /// MEN05_07LabelFontSize
        /// </summary>
        public double MEN05_07LabelFontSize
        {
            get
            {
                return _MEN05_07LabelFontSize;
            }
            set
            {
                _MEN05_07LabelFontSize = value;
                OnPropertyChanged(nameof(MEN05_07LabelFontSize));
            }
        }

        public Thickness MEN05_07LabelMargin
        {
            get
            {
                return _MEN05_07LabelMargin;
            }
            set
            {
                _MEN05_07LabelMargin = value;
                OnPropertyChanged(nameof(MEN05_07LabelMargin));
            }
        }

        #endregion

        /// <summary>
        /// Each view model creates its own model, so the IsBusy guard applies per view model
        /// instance, not across screens.
        /// </summary>
        private AuthSettingModel model = new AuthSettingModel();

        /// <summary>
        /// プロパティ初期化
        /// </summary>
        private Thickness _BoxViewMargin { get; set; } = new Thickness(0, -10, 0, 0);
        /// <summary>
        /// The defaults use Thickness(left, top, right, bottom). For example, (0, 0, 0, 10) leaves
        /// 10 units below the label, and the BoxViewMargin default of (0, -10, 0, 0) above pulls
        /// the background line up by 10.
        /// </summary>
        private Thickness _MEN05_02LabelMargin { get; set; } = new Thickness(0, 0, 0, 10);
        private double _MEN05_02LabelFontSize { get; set; } = 15;
        private Thickness _MEN05_03LabelMargin { get; set; } = new Thickness(0, 0, 0, 7);
        private double _MEN05_03LabelFontSize { get; set; } = 15;
        private Thickness _MEN05_04LabelMargin { get; set; } = new Thickness(0, 0, 0, 10);
        private double _MEN05_04LabelFontSize { get; set; } = 15;
        private Thickness _MEN05_05LabelMargin { get; set; } = new Thickness(0, 0, 0, 6);
        /// <summary>
        /// This label defaults to 13, smaller than the 15 used by the MEN05_02 to MEN05_04 labels.
        /// </summary>
        private double _MEN05_05LabelFontSize { get; set; } = 13;
        private Thickness _MEN05_06ButtonMargin { get; set; } = new Thickness(0, 5, 0, 5);
        private Thickness _xSwitch_AuthMargin { get; set; } = new Thickness(0, 20, 0, 0);
        private Thickness _xLogoutBtnMargin { get; set; } = new Thickness(5, 0, 5, 5);
        private double _MEN05_07LabelFontSize { get; set; } = 14;
        /// <summary>
        /// This margin is (10, 0, 10, 30): 10 units on each side and 30 below the label.
        /// </summary>
        private Thickness _MEN05_07LabelMargin { get; set; } = new Thickness(10, 0, 10, 30);
    }
}
