/*
 * Builds the notice detail screen from values passed by the caller. Image, title and description
 * are set directly on named controls, while id and link go into a new NoticeDetailViewModel, bound
 * as the page's context, so the button command can use them. The button is hidden when the link is
 * blank or the literal text "null".
 */
using VallaTro.AppLog;
using VallaTro.Resx;
using VallaTro.Service;
using VallaTro.UI.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Microsoft.Maui.Graphics;

namespace VallaTro.UI.Pages;

public partial class NoticeDetailPage : ContentPage
{
    const string event_pv_news_detail_show = "NOT02_お知らせ詳細";
    const string event_pv_news_detail = "PV_news_detail";

    public NoticeDetailViewModel viewModel { get; set; }

    public NoticeDetailPage(string id, string title, string description, string url, string imageUrl)
    {
        InitializeComponent();


        this.viewModel = NoticeDetailViewModel.NewInstance();
        this.BindingContext = this.viewModel;
        this.xImage.Source = imageUrl;
        this.xHeaderText.Text = title;
        this.xNoticeDetail.Text = description;
        this.viewModel.Id = id;
        this.viewModel.LinkUrl = url;

        if (string.IsNullOrWhiteSpace(this.viewModel.LinkUrl) || this.viewModel.LinkUrl.Equals("null"))
        {
            this.viewModel.ButtonIsVisible = false;
        }
        else
        {
            this.viewModel.ButtonIsVisible = true;
        }


        // The two page-view events are split by service: the first is logged to Firebase only, the
        // second as a Braze custom event only.
        DebugLogSend.Log(event_pv_news_detail_show, null, MethodBraze.empty, MethodFirebase.logEvent);
        DebugLogSend.Log(event_pv_news_detail, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
    }
}
