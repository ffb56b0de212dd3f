/*
 * Shows a coupon's web content in a WebView and keeps a loading indicator in step with its
 * navigation. The constructor has the view model load the coupon from the id and link path, then
 * keeps the link path for the browser button and the page ID for logging. Buttons open the link
 * externally, reload the WebView or pass the view model's shgrid to a transition. Each button
 * handler catches exceptions and only logs them.
 */
using VallaTro.AppLog;
using VallaTro.Resx;
using VallaTro.UI.Views;
using System;

namespace VallaTro.UI.Pages;

public partial class WebviewCouponDetailPage : ContentPage
{
    PageID pageID;
    string memberID = "UnregisteredUser";
    string contractCode = "UncontractedUser";
    string linkpath;
    public WebviewCouponDetailViewModel ViewModel { get; set; }

    public WebviewCouponDetailPage(string id, string linkpath, PageID pageID)
    {
        NavigationPage.SetHasBackButton(this, false);
        InitializeComponent();
        this.ViewModel = WebviewCouponDetailViewModel.NewInstance();
        this.BindingContext = this.ViewModel;

        // ギフト券情報を読み込む
        try
        {
            // If loading throws, the Android image change is skipped, but pageID and linkpath are
            // still set below.
            ViewModel.LoadWebviewCoupon(id, linkpath);
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                this.ImageOfOpenBrowser.Source = "btn_browser";
            }
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}");
        }

        this.pageID = pageID;
        this.linkpath = linkpath;
        Log.View(pageID);
    }

    private void WebviewLoaded(object sender, WebNavigatedEventArgs e)
    {
        //webviewのローディングが終了したときにindicatorをoff
        this.ViewModel.IsIndicatorActive = false;
    }

    private void WebviewLoading(object sender, WebNavigatingEventArgs e)
    {
        try
        {
            // 表示前にOffの場合ONにする
            Uri uri = new(e.Url);
            // Uri.Segments keep trailing slashes, so only a final segment named exactly
            // stallion_loader matches, e.g. /a/stallion_loader but not /stallion_loader/x.
            if (Array.IndexOf(uri.Segments, "stallion_loader") >= 0)
            {
                // 該当ページ表示時は、インジケータを表示しない
                this.ViewModel.IsIndicatorActive = false;
                return;
            }
            this.ViewModel.IsIndicatorActive = true;
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}");
        }
    }

    /// <summary>
    /// ブラウザ起動ボタンの実装
    /// </summary>
    private void OpenBrowserClicked(object sender, EventArgs e)
    {
        try
        {
            // The Uri constructor throws on a null or malformed linkpath, which the catch logs.
            Launcher.OpenAsync(new Uri(linkpath));
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}");
        }
    }

    /// <summary>
    /// リロードボタンの実装
    /// </summary>
    public void RefreshClicked(object sender, EventArgs e)
    {
        try
        {
            this.NameOfCouponDetailWebview.Reload();
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}");
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
    }

    private void WebViewCouponDetailButton_Clicked(object sender, EventArgs e)
    {
        try
        {
            // お預かり券を取得
            var transition = App.GetTransition<IWebviewCouponDetailPageTransition>();
            // The null-conditional call does nothing when no transition is returned.
            transition?.CouponDetailToRecipe(this.ViewModel.shgrid);
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}");
        }
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        try
        {
            base.OnSizeAllocated(width, height);
            // Holds the button at a 5:1 width-to-height ratio, e.g. a width of 300 gives a height
            // request of 60.
            double buttonHeight = this.ButtonToReceipt.Width / 5;
            if (this.ButtonToReceipt.Height != buttonHeight)
            {
                this.ButtonToReceipt.HeightRequest = buttonHeight;
            }
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}");
        }
    }
}
