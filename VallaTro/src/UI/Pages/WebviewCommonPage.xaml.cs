/*
 * Shows a URL in a web view under a header built in code. Depending on isTitleInMiddle, the header
 * is either a centered title or a left column with a translated caption over a title bound to the
 * web view's PageTitle. Both headers' close taps, like Btn_closeOnClick, run
 * WebviewCommonPageCloseCommand on the view model that the constructor sets as BindingContext. On
 * Android a pinch recognizer zooms the web view. Helpers navigate back or forward, reload, open
 * the URL externally or show a connection error alert.
 */
using System;
using System.Diagnostics;
using VallaTro;
using VallaTro.Resx;
using VallaTro.AppLog;
using VallaTro.UI.Views;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls;
using System.Web;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace VallaTro.UI.Pages;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class WebviewCommonPage : ContentPage
{
    /// <summary>
    /// Translation recorded when the last pinch completed; the Running branch adds these to the web
    /// view's X and Y.
    /// </summary>
    private double xOffset = 0;
    private double yOffset = 0;

    public WebviewCommonPageViewModel ViewModel { get; set; }

    public WebviewCommonPage(bool isTitleInMiddle, string url, string title, string subTitle, PageID pageID)
    {
        InitializeComponent();
        ViewModel = WebviewCommonPageViewModel.NewInstance();
        BindingContext = ViewModel;
        // Either header replaces Cont.Content. xlabel still receives the title argument in both
        // cases.
        if (isTitleInMiddle)
        {
            setCenterTitleView(title);
        }
        else
        {
            setLeftTitleView(title, subTitle);
        }
        xlabel.Text = title;
        NameOfWebview.Source = url;
        // Pinch-to-zoom is attached only on Android; on other platforms this page adds no pinch
        // recognizer.
        if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            PinchGestureRecognizer pinchGesture = new PinchGestureRecognizer();
            pinchGesture.PinchUpdated += OnPinchUpdated;
            NameOfWebview.GestureRecognizers.Add(pinchGesture);
        }
    }

    /// <summary>
    /// currentScale persists across gestures, so a new pinch continues from the last zoom.
    /// startScale is the view's Scale when the current pinch began.
    /// </summary>
    double currentScale = 1;
    double startScale = 1;
    void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
    {
        try
        {
            if (e.Status == GestureStatus.Started)
            {
                // Store the current scale factor applied to the wrapped user interface element,
                // and zero the components for the center point of the translate transform.
                startScale = NameOfWebview.Scale;
                // Anchoring at 0,0 makes scaling grow from the web view's top-left corner instead
                // of its center.
                NameOfWebview.AnchorX = 0;
                NameOfWebview.AnchorY = 0;
            }
            if (e.Status == GestureStatus.Running)
            {
                // Calculate the scale factor to be applied.
                currentScale += (e.Scale - 1) * startScale;
                // e.Scale is relative to the previous update, so changes accumulate. With
                // startScale 1, updates of 1.1 then 0.95 give 1.1 then 1.05. Max stops zooming
                // below original size, so a following 0.9 gives 1 rather than 0.95.
                currentScale = Math.Max(1, currentScale);

                // The ScaleOrigin is in relative coordinates to the wrapped user interface element,
                // so get the X pixel coordinate.
                double renderedX = NameOfWebview.X + xOffset;
                double deltaX = renderedX / Width;
                double deltaWidth = Width / (NameOfWebview.Width * startScale);
                double originX = (e.ScaleOrigin.X - deltaX) * deltaWidth;

                // The ScaleOrigin is in relative coordinates to the wrapped user interface element,
                // so get the Y pixel coordinate.
                double renderedY = NameOfWebview.Y + yOffset;
                double deltaY = renderedY / Height;
                double deltaHeight = Height / (NameOfWebview.Height * startScale);
                double originY = (e.ScaleOrigin.Y - deltaY) * deltaHeight;

                NameOfWebview.Scale = currentScale;
            }
            if (e.Status == GestureStatus.Completed)
            {
                // Store the translation delta's of the wrapped user interface element.
                xOffset = NameOfWebview.TranslationX;
                yOffset = NameOfWebview.TranslationY;
            }
        }
        catch (Exception ex)
        {
            // Exceptions from a pinch update are logged and not rethrown.
            Log.Debug($"{ex}", "OnPinchUpdated");
        }
    }

    /// <summary>
    /// Puts the centered title beside a 50 by 30 tappable area holding the cross01 image. A failure
    /// is only logged, leaving Cont's previous content.
    /// </summary>
    void setCenterTitleView(string title)
    {
        try
        {
            StackLayout StackParent = new StackLayout() { Padding = new Thickness(20, 0, 0, 0) };
            StackParent.Orientation = StackOrientation.Horizontal;
            Label labelTitle = new Label
            {
                Text = title,
                FontSize = 18,
                TextColor = Colors.White,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            AbsoluteLayout layoutIconClose = new AbsoluteLayout()
            {
                HeightRequest = 30,
                WidthRequest = 50,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.End
            };
            Microsoft.Maui.Controls.Image closImage = new Microsoft.Maui.Controls.Image
            {
                Source = "cross01",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = 6
            };
            layoutIconClose.Children.Add(closImage);
            var tapCls = new TapGestureRecognizer();
            // The command name resolves against the binding context inherited from the page, which
            // is the view model.
            tapCls.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("WebviewCommonPageCloseCommand"));
            layoutIconClose.GestureRecognizers.Add(tapCls);
            StackParent.Children.Add(labelTitle);
            StackParent.Children.Add(layoutIconClose);

            Cont.Content = StackParent;
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}", "setCenterTitleView");
        }
    }
    /// <summary>
    /// Builds a vertical column with a small caption from the translator key privacy_title above
    /// the main title. It adds the same close area, using the icon_close image.
    /// </summary>
    void setLeftTitleView(string title, string subTitle)
    {
        try
        { 
            StackLayout StackParent = new StackLayout() { Padding = new Thickness(20, 0, 0, 0) };
            StackParent.Orientation = StackOrientation.Horizontal;
            StackLayout StackChid = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Label labelSubTitle = new Label
            {
                TextColor = Colors.White,
                Text = Translator.Instance["privacy_title"],
                FontSize = 12
            };
            Label labelTitle = new Label
            {
                TextColor = Colors.White,
                FontSize = 18
            };
            // With the web view as binding source, the main title follows its PageTitle property
            // rather than the title argument.
            labelTitle.SetBinding(Label.TextProperty, new Binding("PageTitle", source: NameOfWebview));
            
            AbsoluteLayout layoutIconClose = new AbsoluteLayout()
            {
                HeightRequest = 30,
                WidthRequest = 50,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.End
            };
            Microsoft.Maui.Controls.Image closImage = new Microsoft.Maui.Controls.Image
            {
                Source = "icon_close",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = 6
            };
            layoutIconClose.Children.Add(closImage);
            var tapCls = new TapGestureRecognizer();
            tapCls.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("WebviewCommonPageCloseCommand"));
            layoutIconClose.GestureRecognizers.Add(tapCls);
            StackChid.Children.Add(labelSubTitle);
            StackChid.Children.Add(labelTitle);
            StackParent.Children.Add(StackChid);
            StackParent.Children.Add(layoutIconClose);

            Cont.Content = StackParent;
        }
        catch (Exception ex) { Log.Debug($"{ex}", "setLeftTitleView"); }
    }
    /// <summary>
    /// Navigation is attempted only when the web view reports history in that direction; otherwise
    /// these calls do nothing.
    /// </summary>
    void GoBackClicked()
    {
        if (this.NameOfWebview.CanGoBack)
        {
            NameOfWebview.GoBack();
        }
    }
    void GoForwardClicked()
    {
        if (this.NameOfWebview.CanGoForward)
        {
            NameOfWebview.GoForward();
        }
    }
    /// <summary>
    /// new Uri throws for a null or malformed string; that exception is caught and logged.
    /// </summary>
    void OpenBrowserClicked(string url)
    {
        try
        {
            Launcher.OpenAsync(new Uri(url));
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}", "OpenBrowserClicked");
        }
    }
    public void RefreshClicked()
    {
        NameOfWebview.Reload();
    }
    /// <summary>
    /// Runs the same view model command as the header close taps; exceptions are logged and not
    /// rethrown.
    /// </summary>
    void Btn_closeOnClick(System.Object sender, System.EventArgs e)
    {
        try
        {
            ViewModel.WebviewCommonPageCloseCommand.Execute(sender);
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}", "Btn_closeOnClick");
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
    }

    /// <summary>
    /// Alert title and message come from the translator; the error argument is not shown.
    /// </summary>
    public void _OnReceivedError(string error)
    {
        DisplayAlert(Translator.Instance["Translator.Instance"], Translator.Instance["err_msg_server_cannot_connect"], "OK");
    }

}
