/*
 * Shows the notice list page and records analytics for it. The constructor builds the view model
 * through NoticeListModel's factory and binds it. It then logs one of two event pairs, chosen by
 * whether the toolbar delegate reports new feeds, and hands the XAML content card view to the view
 * model. Each appearance logs the screen event again. A swipe asks the content card service to
 * refresh and then hands the view over again. The view model forwards detail navigation and
 * closing to its model.
 */
using VallaTro.Models;
using VallaTro.AppLog;
using VallaTro.Service;
using VallaTro.UI.Views;

namespace VallaTro.UI.Pages;

public partial class NoticeListPage : ContentPage
{
    private const string event_pv_news_show = "NOT01_お知らせ";
    private const string event_pv_news = "PV_news";
    private const string event_pv_news_HIT0_show = "NOT01_お知らせ_HIT0";
    private const string event_pv_news_HIT0 = "PV_news_HIT0";
    public NoticeListViewModel viewModel { get; set; }
    public NoticeListPage()
	{
		InitializeComponent();
        viewModel = NoticeListViewModel.NewInstance();
        BindingContext = viewModel;
        setIsCardShow();
        // This must come after InitializeComponent, which creates xContentCardView. The view model
        // only holds this reference, so the swipe handler assigns it again after a refresh.
        viewModel.ContentCardView = xContentCardView;
	}

    /// <summary>
    /// 通知の有無によってログを変える
    /// </summary>
    private void setIsCardShow()
    {
        if (DependencyService.Get<IToolbarDeleagte>().checkNewFeeds(false))
        {
            // Each outcome sends two events: the screen name to Firebase only, then the page-view
            // name to Braze only as a custom event.
            DebugLogSend.Log(event_pv_news_show, null, MethodBraze.empty, MethodFirebase.logEvent);
            DebugLogSend.Log(event_pv_news, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
        }
        else
        {
            DebugLogSend.Log(event_pv_news_HIT0_show, null, MethodBraze.empty, MethodFirebase.logEvent);
            DebugLogSend.Log(event_pv_news_HIT0, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        DebugLogSend.Log(event_pv_news_show, null, MethodBraze.empty, MethodFirebase.logEvent);
    }

    //0件の場合スワイプ更新(日跨ぎ想定)
    private void Swiped(object sender, SwipedEventArgs e)
    {
        Log.Event("おしらせ０件の場合スワイプ更新");
        DependencyService.Get<IContentCardUpdate>().UpdateContent();
        viewModel.ContentCardView = xContentCardView;
    }
}

public class NoticeListViewModel : BaseViewModel
{
    public NoticeListModel Model = new NoticeListModel();
    public NoticeContentCardView ContentCardView;

    List<NewsFeeds> _NewFeedsList;

    public NoticeListViewModel()
	{
    }

    public static NoticeListViewModel NewInstance()
    {
        return NoticeListModel.NewViewModelInstance();
    }

    public List<NewsFeeds> NewFeedsList
    {
        get { return _NewFeedsList; }
        set { _NewFeedsList = value; OnPropertyChanged("NewFeedsList"); }
    }

    public void ToNoticeDetailCommand(string id, string startDate)
    {
        Model.ToNoticeDetail(id, startDate);
    }

    public void ToNoticeDetailCommand(string id, string title,string description, string url,string imageUrl)
    {
        Model.ToNoticeDetail(id, title, description, url, imageUrl);
    }

    internal void Close()
    {
        Model.Close();
    }
}
