using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Mopups.Services;
using VallaTro.AppLog;
using VallaTro.Data;
using VallaTro.UI.Pages;
using VallaTro.UI.Views.ToolbarModel;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// 各タブ画面上部のツールバー(タイトル・お知らせボタン・メニューボタン)
    /// </summary>
    public class Toolbar : ContentView
    {
        private const string notice_on = "icon_notice_on";
        private const string notice_off = "icon_notice_off";
        private const string menu = "icon_menu";

        private readonly CustomLabel xTitle;
        private readonly CustomLabel xSubTitle;
        private readonly Image xNoticeButton;
        private readonly Image xMenuButton;
        /// <summary>
        /// Shared by both buttons: while one handler is running, taps on either button are ignored.
        /// </summary>
        private bool isBusy;

        /// <summary>
        /// The label is written only by this callback, which runs only when the value actually
        /// changes.
        /// </summary>
        public static readonly BindableProperty LblTitleProperty =
            BindableProperty.Create(nameof(LblTitle), typeof(string), typeof(Toolbar), default(string),
                propertyChanged: (b, o, n) => (b as Toolbar).xTitle.Text = (string)n);

        public string LblTitle
        {
            get { return (string)GetValue(LblTitleProperty); }
            set { SetValue(LblTitleProperty, value); }
        }

        public static readonly BindableProperty LblSubTitleProperty =
            BindableProperty.Create(nameof(LblSubTitle), typeof(string), typeof(Toolbar), default(string),
                propertyChanged: (b, o, n) => (b as Toolbar).xSubTitle.Text = (string)n);

        public string LblSubTitle
        {
            get { return (string)GetValue(LblSubTitleProperty); }
            set { SetValue(LblSubTitleProperty, value); }
        }

        /// <summary>
        /// Each change re-runs UpdateNoticeButton, which also shows or hides the button.
        /// </summary>
        public static readonly BindableProperty NeedNoticeCountButtonProperty =
            BindableProperty.Create(nameof(NeedNoticeCountButton), typeof(bool), typeof(Toolbar), false,
                propertyChanged: (b, o, n) => (b as Toolbar).UpdateNoticeButton());

        /// <summary>
        /// お知らせボタン(未読ありで表示が変わる)を出すか
        /// </summary>
        public bool NeedNoticeCountButton
        {
            get { return (bool)GetValue(NeedNoticeCountButtonProperty); }
            set { SetValue(NeedNoticeCountButtonProperty, value); }
        }

        public static readonly BindableProperty NeedRightButtonProperty =
            BindableProperty.Create(nameof(NeedRightButton), typeof(bool), typeof(Toolbar), false,
                propertyChanged: (b, o, n) => (b as Toolbar).xMenuButton.IsVisible = (bool)n);

        /// <summary>
        /// 右端のメニューボタンを出すか
        /// </summary>
        public bool NeedRightButton
        {
            get { return (bool)GetValue(NeedRightButtonProperty); }
            set { SetValue(NeedRightButtonProperty, value); }
        }

        public Toolbar()
        {
            xTitle = new CustomLabel { FontSize = 18, FontAttributes = FontAttributes.Bold, CharacterSpacing = 1, TextColor = Color.FromArgb("#222222") };
            xSubTitle = new CustomLabel { FontSize = 10, TextColor = Color.FromArgb("#222222") };
            var titles = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.Center };
            titles.Children.Add(xTitle);
            titles.Children.Add(xSubTitle);

            // Starts hidden and is shown only once NeedNoticeCountButton changes to true.
            xNoticeButton = new Image { Source = notice_off, WidthRequest = 24, HeightRequest = 24, IsVisible = false, VerticalOptions = LayoutOptions.Center };
            var noticeTap = new TapGestureRecognizer();
            noticeTap.Tapped += NoticeButton_Tapped;
            xNoticeButton.GestureRecognizers.Add(noticeTap);

            // Starts hidden and is shown only once NeedRightButton changes to true.
            xMenuButton = new Image { Source = menu, WidthRequest = 24, HeightRequest = 24, IsVisible = false, VerticalOptions = LayoutOptions.Center };
            var menuTap = new TapGestureRecognizer();
            menuTap.Tapped += MenuButton_Tapped;
            xMenuButton.GestureRecognizers.Add(menuTap);

            var grid = new Grid { Padding = new Thickness(15, 0), ColumnSpacing = 20 };
            // The star column takes the remaining width, keeping both buttons at the right edge.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.Add(titles, 0, 0);
            grid.Add(xNoticeButton, 1, 0);
            grid.Add(xMenuButton, 2, 0);
            Content = grid;

            // 未読状態が変わったらお知らせボタンを更新
            MessagingCenter.Subscribe<MyShell>(this, MessengerKeys.NOTICE_ICON_CHANGED, (sender) => UpdateNoticeButton());
            MessagingCenter.Subscribe<AppShellModel>(this, MessengerKeys.NOTICE_ICON_CHANGED, (sender) => UpdateNoticeButton());
            // Subscriptions are keyed by sender type, so each publisher needs its own Subscribe.
            MessagingCenter.Subscribe<DorreRexDataBase>(this, "NOTICE_COUNT_UPDATED", (sender) => UpdateNoticeButton());
        }

        /// <summary>
        /// お知らせボタンの表示と未読アイコンの切り替え
        /// </summary>
        private void UpdateNoticeButton()
        {
            // Set before the early return so switching the flag off also hides the button.
            xNoticeButton.IsVisible = NeedNoticeCountButton;
            if (!NeedNoticeCountButton)
            {
                return;
            }

            bool hasUnread = false;
            // A failed unread check is only logged; the button then shows the off icon.
            try
            {
                hasUnread = DependencyService.Get<IToolbarDeleagte>().checkNewFeeds(true);
            }
            catch (Exception ex)
            {
                Log.Debug($"{ex}");
            }
            xNoticeButton.Source = hasUnread ? notice_on : notice_off;
        }

        /// <summary>
        /// お知らせボタン押下
        /// </summary>
        private async void NoticeButton_Tapped(object sender, EventArgs e)
        {
            // Tap handlers run on the UI thread, so this check-and-set does not race with the
            // other button.
            if (isBusy)
            {
                return;
            }
            Log.Event("お知らせボタン押下イベント");
            try
            {
                isBusy = true;
                await App.GetTransition<IToolbarTransition>()?.NoticeTransition();
            }
            catch (Exception ex)
            {
                Log.Debug($"{ex}");
            }
            finally
            {
                isBusy = false;
            }
        }

        /// <summary>
        /// メニューボタン押下(Androidはポップアップのサイドメニュー、それ以外はシェルのフライアウト)
        /// </summary>
        private async void MenuButton_Tapped(object sender, EventArgs e)
        {
            if (isBusy)
            {
                return;
            }
            Log.Event("メニューボタン押下イベント");
            try
            {
                isBusy = true;
                // Android opens a popup side menu; elsewhere the shell flyout opens, or nothing
                // happens when MyShell.Instance is null.
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    await MopupService.Instance.PushAsync(new FlyoutPageAndroid());
                }
                else if (MyShell.Instance != null)
                {
                    // Opening the flyout returns immediately, so busy is cleared right after.
                    MyShell.Instance.FlyoutIsPresented = true;
                }
            }
            catch (Exception ex)
            {
                Log.Debug($"{ex}");
            }
            finally
            {
                isBusy = false;
            }
        }
    }
}
