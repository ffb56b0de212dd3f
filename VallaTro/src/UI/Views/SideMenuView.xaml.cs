/*
 * Builds the side menu when the view is constructed. SetList adds eight tappable rows in a fixed
 * order into xSideMenuStackLayout, and each row is a localized label followed by a thin divider.
 * Each label's text is bound through Translator.Instance using a bracketed key from sideMenuPairs.
 * Each row's tap handler is chosen by its enum value and forwards to a SideMenuViewModel command.
 * IsLanguageListViewCoverVisible shows or hides a language list; while the list is open, the view
 * listens for the shell's side-menu-closed message so that closing the menu covers the list again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using VallaTro.Resx;

namespace VallaTro.UI.Views;

public partial class SideMenuView : ContentView
{
    double _LayoutHeight;
    SideMenuViewModel viewModel;

    /// <summary>
    /// Raises a change notification on every set, even when the value is unchanged, so bindings to
    /// it refresh.
    /// </summary>
    public double LayoutHeight
    {
        get => _LayoutHeight;
        set
        {
            _LayoutHeight = value;
            OnPropertyChanged(nameof(LayoutHeight));
        }
    }

    /// <summary>
    /// One value per menu row. Each value is a key into sideMenuPairs and a case in the tap-handler
    /// switch in AddContentView, so a new row needs an entry in both.
    /// </summary>
    enum ContentViewType
    {
        /// <summary>
        /// 取扱説明
        /// </summary>
        sidemenu_treatment,
        /// <summary>
        /// よくある質問
        /// </summary>
        sidemenu_qa,
        /// <summary>
        /// プライバシーポリシー
        /// </summary>
        sidemenu_privacy_policy,
        /// <summary>
        /// 利用規約
        /// </summary>
        sidemenu_use_agreement,
        /// <summary>
        /// セキュリティ
        /// </summary>
        sidemenu_security,
        /// <summary>
        /// ご意見・ご要望
        /// </summary>
        sidemenu_report,
        /// <summary>
        /// クラブオフ公式サイト
        /// </summary>
        sidemenu_teldavo_site,
        /// <summary>
        /// ライセンス情報
        /// </summary>
        sidemenu_license,
    }

    /// <summary>
    /// Maps each row to a binding path in bracket form, which binds the label text to an indexer on
    /// Translator.Instance. AddContentView looks entries up by enum, so a row with no entry here
    /// throws KeyNotFoundException.
    /// </summary>
    Dictionary<ContentViewType, string> sideMenuPairs = new Dictionary<ContentViewType, string>
    {
        { ContentViewType.sidemenu_treatment, "[sidemenu_treatment]" },
        { ContentViewType.sidemenu_qa, "[sidemenu_qa]" },
        { ContentViewType.sidemenu_privacy_policy, "[sidemenu_privacy_policy]" },
        { ContentViewType.sidemenu_use_agreement, "[sidemenu_use_agreement]" },
        { ContentViewType.sidemenu_security, "[sidemenu_security]" },
        { ContentViewType.sidemenu_report, "[sidemenu_report]" },
        { ContentViewType.sidemenu_teldavo_site, "[sidemenu_teldavo_site]" },
        { ContentViewType.sidemenu_license, "[sidemenu_license]" }
    };

    public SideMenuView()
    {
        // Set before InitializeComponent so the cover starts visible. The setter also unsubscribes
        // from SIDE_MENU_CLOSED, which has no subscription yet at this point.
        IsLanguageListViewCoverVisible = true;
        InitializeComponent();
        viewModel = new SideMenuViewModel();
        // Runs after InitializeComponent because the rows are added to xSideMenuStackLayout, which
        // InitializeComponent creates from the markup.
        SetList();
    }
    /// <summary>
    /// Default left, top and bottom margin of every row label; on small iOS screens only the left
    /// value is overridden.
    /// </summary>
    double labelpadding = 16;
    /// <summary>
    /// Rows appear on screen in the order of these calls. Each call appends a row and then a
    /// divider, so eight rows give sixteen children.
    /// </summary>
    void SetList()
    {
        AddContentView(ContentViewType.sidemenu_treatment);
        AddContentView(ContentViewType.sidemenu_qa);
        AddContentView(ContentViewType.sidemenu_privacy_policy);
        AddContentView(ContentViewType.sidemenu_use_agreement);
        AddContentView(ContentViewType.sidemenu_security);
        AddContentView(ContentViewType.sidemenu_report);
        AddContentView(ContentViewType.sidemenu_teldavo_site);
        AddContentView(ContentViewType.sidemenu_license);
    }
    void AddContentView(ContentViewType ContentViewType)
    {
        TapGestureRecognizer tapGesture = new TapGestureRecognizer();
        Label menuLabel = new Label();
        menuLabel.HorizontalTextAlignment = TextAlignment.Start;
        menuLabel.VerticalTextAlignment = TextAlignment.Center;
        menuLabel.CharacterSpacing = 2;
        // A path such as [sidemenu_qa] binds to the indexer of Translator.Instance with the key
        // sidemenu_qa, not to a named property.
        menuLabel.SetBinding(Label.TextProperty, new Binding(sideMenuPairs[ContentViewType]  ,source: Translator.Instance ));
        menuLabel.Margin = new Microsoft.Maui.Thickness(labelpadding, labelpadding ,0 ,labelpadding);
        menuLabel.TextColor = Microsoft.Maui.Graphics.Color.FromArgb("#222222");
        menuLabel.FontSize = 18;
        StackLayout xStack = new StackLayout();
        xStack.Orientation = StackOrientation.Horizontal;

        // Only the external-site row gets a horizontal stack with a 20x20 icon pushed to the end.
        // For every other row, xStack stays empty and is never attached.
        if (ContentViewType.Equals(ContentViewType.sidemenu_teldavo_site))
        {
            menuLabel.HorizontalOptions = LayoutOptions.Start;
            Image xImage = new Image();
            xImage.Margin = new Thickness(0, 0, 15, 0);
            xImage.Source = ImageSource.FromFile("external_site_01.png");
            xImage.HorizontalOptions = LayoutOptions.EndAndExpand;
            xImage.VerticalOptions = LayoutOptions.CenterAndExpand;
            xImage.HeightRequest = 20;
            xImage.WidthRequest = 20;

            xStack.Children.Add(menuLabel);
            xStack.Children.Add(xImage);
        }

        // On iOS the left margin shrinks according to the main page size, which is read once here
        // at construction. A page of 320x568 or smaller gets 15; otherwise a page up to 375x667
        // gets 21 (375x667 gives 21). A page such as 414x896 keeps 16. Both width and height must
        // be within a limit for it to apply.
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            double width = Application.Current.MainPage.Width;
            double height = Application.Current.MainPage.Height;

            AppLog.Log.Debug($"width:" + width.ToString() + "height:" + height.ToString());
            if ((width <= 320) &&
                (height <= 568))
            {
                menuLabel.Margin = new Thickness(15, labelpadding, 0, labelpadding);
            }
            else if ((width <= 375) &&
                (height <= 667))
            {
                menuLabel.Margin = new Thickness(21, labelpadding, 0, labelpadding);
            }
        }

        // Attaches the handler that matches the row. The recognizer goes on the wrapper built
        // below, so a tap anywhere in the row's container fires it, not only a tap on the text.
        switch (ContentViewType)
        {
            case SideMenuView.ContentViewType.sidemenu_treatment:
                tapGesture.Tapped += Treatment_Tapped;
                break;
            case SideMenuView.ContentViewType.sidemenu_qa:
                tapGesture.Tapped += Qa_Tapped;
                break;
            case SideMenuView.ContentViewType.sidemenu_privacy_policy:
                tapGesture.Tapped += Privacy_Tapped;
                break;
            case SideMenuView.ContentViewType.sidemenu_use_agreement:
                tapGesture.Tapped += Use_Agreement_Tapped;
                break;
            case SideMenuView.ContentViewType.sidemenu_security:
                tapGesture.Tapped += Security_Tapped;
                break;
            case SideMenuView.ContentViewType.sidemenu_report:
                tapGesture.Tapped += Report_Tapped;
                break;
            case SideMenuView.ContentViewType.sidemenu_teldavo_site:
                tapGesture.Tapped += Teldavo_Site_Tapped;
                break;
            case SideMenuView.ContentViewType.sidemenu_license:
                tapGesture.Tapped += License_Tapped;
                break;
        }
        // Wraps either the stack or the bare label, so every row has the same container type to
        // carry the recognizer.
        ContentView sl = new ContentView();
        if (ContentViewType.Equals(ContentViewType.sidemenu_teldavo_site))
        {
            sl.Content = xStack;
        }
        else
        {
            sl.Content = menuLabel;
        }
        sl.GestureRecognizers.Add(tapGesture);
        xSideMenuStackLayout.Children.Add(sl);
       
        AddBoxView();

    }

    /// <summary>
    /// Appends a 0.6-high full-width divider after each row. It is inset 16 on the left to line up
    /// with the default label margin and 10 on the right.
    /// </summary>
    void AddBoxView()
    {
        BoxView boxview = new BoxView();
        boxview.BackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb("#222222");
        boxview.HeightRequest = 0.6;
        boxview.HorizontalOptions = LayoutOptions.Fill;
        boxview.Margin = new Thickness(16, 0, 10, 0);
        xSideMenuStackLayout.Children.Add(boxview);
    }


    /// <summary>
    /// Toggles the cover. Hiding the cover also starts listening for the menu to close, as
    /// described at IsLanguageListViewCoverVisible.
    /// </summary>
    void Language_Tapped(object sender, System.EventArgs e)
    {
        IsLanguageListViewCoverVisible = !IsLanguageListViewCoverVisible;
    }

    /// <summary>
    /// Unlike the other row handlers, this one does not set App.Instance.guideSlideMenu before
    /// calling the view model.
    /// </summary>
    private void Teldavo_Site_Tapped(object sender, System.EventArgs e)

    {
        viewModel.TeldavoSiteCommand();
    }


    /**
     * 取扱説明 Event Handler
     */
    private void Treatment_Tapped(object sender, EventArgs e)

    {
        App.Instance.guideSlideMenu = true;//スライドメニューから「ガイドページ」に遷移する際に「true」とする。
        viewModel.TreatmentCommand();
    }
    /**
     * 利用規約 Event Handler
     */
    private void Use_Agreement_Tapped(object sender, EventArgs e)

    {
        App.Instance.guideSlideMenu = true;//スライドメニューから「ガイドページ」に遷移する際に「true」とする。
        viewModel.UseAgreementCommand();
    }
    /**
     * セキュリティ Event Handler
     */
    private void Security_Tapped(object sender, EventArgs e)

    {
        App.Instance.guideSlideMenu = true;//スライドメニューから「ガイドページ」に遷移する際に「true」とする。
        viewModel.SecurityCommand();
    }
    /**
     * ご意見ご要望 Event Handler
     */
    private void Report_Tapped(object sender, EventArgs e)

    {
        App.Instance.guideSlideMenu = true;//スライドメニューから「ガイドページ」に遷移する際に「true」とする。
        viewModel.ReportCommand();
    }
    /**
     * よくある質問 Event Handler
     */
    private void Qa_Tapped(object sender, EventArgs e)

    {
        App.Instance.guideSlideMenu = true;//スライドメニューから「ガイドページ」に遷移する際に「true」とする。
        viewModel.QaCommand();
    }
    /**
     * プライバシーポリシー Event Handler
     */
    private void Privacy_Tapped(object sender, EventArgs e)

    {
        App.Instance.guideSlideMenu = true;//スライドメニューから「ガイドページ」に遷移する際に「true」とする。
        viewModel.PrivacyCommand();
    }
    /**
     * ポリシー Event Handler
     */
    private void Poricy_Tapped(object sender, EventArgs e)

    {
        App.Instance.guideSlideMenu = true;//スライドメニューから「ガイドページ」に遷移する際に「true」とする。
        viewModel.PoricyCommand();
    }
    /**
     * ライセンス情報 Event Handler
     */
    private void License_Tapped(object sender, EventArgs e)
    {
        App.Instance.guideSlideMenu = true;//スライドメニューから「ガイドページ」に遷移する際に「true」とする。
        viewModel.LicenseCommand();
    }

    /// <summary>
    /// Builds a new Command on every read. The parameter must be a string holding an integer
    /// language number: int.Parse throws FormatException otherwise, and a non-string parameter
    /// fails the cast. After the language is switched, the cover is shown again, which closes the
    /// list and removes the SIDE_MENU_CLOSED subscription.
    /// </summary>
    public Command LanguageChangedCommand
    {
        get
        {
            return new Command((obj) =>
            {
                int language = int.Parse((String)obj);
                Translator.Instance.SetLanguage(language, forced: false, isSetting: true);
                IsLanguageListViewCoverVisible = true;
            });
        }
    }

    /// <summary>
    /// Two-way bindable properties with null defaults that back Command and CommandParameter, so
    /// both can be bound from markup.
    /// </summary>
    public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(SideMenuView), null, BindingMode.TwoWay, (BindableProperty.ValidateValueDelegate?)null, (BindableProperty.BindingPropertyChangedDelegate?)null, (BindableProperty.BindingPropertyChangingDelegate?)null, (BindableProperty.CoerceValueDelegate?)null, (BindableProperty.CreateDefaultValueDelegate?)null);
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(SideMenuView), null, BindingMode.TwoWay, (BindableProperty.ValidateValueDelegate?)null, (BindableProperty.BindingPropertyChangedDelegate?)null, (BindableProperty.BindingPropertyChangingDelegate?)null, (BindableProperty.CoerceValueDelegate?)null, (BindableProperty.CreateDefaultValueDelegate?)null);
    public ICommand Command
    {
        get
        {
            return (ICommand)GetValue(CommandProperty);
        }
        set
        {
            SetValue(CommandProperty, value);
        }
    }
    public object CommandParameter
    {
        get
        {
            return GetValue(CommandParameterProperty);
        }
        set
        {
            SetValue(CommandParameterProperty, value);
        }
    }

    bool _isLanguageListViewCoverVisible;
    /// <summary>
    /// False means the language list is showing. Setting false subscribes to SIDE_MENU_CLOSED from
    /// MyShell, so closing the menu sets this back to true. Setting true removes that subscription.
    /// The change notification is raised on every set, including repeated values.
    /// </summary>
    public bool IsLanguageListViewCoverVisible
    {
        get
        {
            return _isLanguageListViewCoverVisible;
        }
        set
        {
            _isLanguageListViewCoverVisible = value;
            if (value)
            {
                MessagingCenter.Unsubscribe<MyShell>(this, "SIDE_MENU_CLOSED");
            }
            else
            {
                MessagingCenter.Subscribe<MyShell>(this, "SIDE_MENU_CLOSED", (sender) =>
                {
                    IsLanguageListViewCoverVisible = true;
                });
            }
            OnPropertyChanged("IsLanguageListViewCoverVisible");
        }
    }
}
