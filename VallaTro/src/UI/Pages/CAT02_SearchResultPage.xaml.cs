/*
 * Shows the product results for one category and adds a keyword search bar whose suggestions are
 * drawn from a shared cache. The constructor builds the view model, loads the first page of
 * category results and subscribes to two messages. Typing two or more characters calls
 * StartSearch. It either finds matching entries in App.Instance.commonResults or sends a keyword
 * search request whose callback stores the response in that cache. Both paths set
 * App.Instance.keywordSearchConditions and send SUGGEST_UPDATE, and this page's subscription
 * answers by calling showSugest, which rebuilds SuggestObList from the cache. Scrolling to the
 * last row loads further pages, using the category or the keyword path depending on
 * ViewModel.isKeyWordApi.
 */
using VallaTro.AppLog;
using VallaTro.AppNet.Api;
using VallaTro.Extensions;
using VallaTro.Models.TeldaVo;
using VallaTro.UI.Pages;
using VallaTro.UI.Views;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Web;

namespace VallaTro.UI.Pages;

public partial class CAT02_SearchResultPage
{
    #region const string

    /// <summary>
    /// Keys and event names for the dictionaries passed to DebugLogSend in the tap and narrow-down
    /// handlers.
    /// </summary>
    private const string category_name = "cat_nm";

    private const string category_id = "category";

    private const string sub_category_name = "sub_cat_nm";

    private const string sub_category_id = "sub_category";

    private const string shohin_name = "shohin_name";

    private const string request_no = "request_no";

    private const string coupon_flg = "coupon_flg";

    private const string EV_search_results_filter = "EV_search_results_filter";

    private const string EV_search_results = "EV_search_results";

    private const string EV_text_productchoice = "EV_text_productchoice";

    #endregion const string

    #region Fields

    /// <summary>
    /// The category handed to the constructor, reused for paging reloads and for the category id in
    /// search conditions.
    /// </summary>
    private CAT01_CategoryViewModel.CategoryItem categoryItem;
    /// <summary>
    /// Stays zero until the first iOS SizeChanged event records the content height;
    /// OnContentSizeChanged compares later heights against it.
    /// </summary>
    private double safeContentHeight;
    /// <summary>
    /// Re-entry guard for NarrowDown_Tapped, set before the popup is pushed and cleared once the
    /// push finishes or throws.
    /// </summary>
    private bool isClicked;
    /// <summary>
    /// Cache built by the search callback and assigned to App.Instance.commonResults, holding at
    /// most one entry per keyword string.
    /// </summary>
    private List<SearchCommonResult> results = new List<SearchCommonResult>();
    /// <summary>
    /// Cached entries matching the current keyword, filled by StartSearch; only its count is used,
    /// to decide between the cache and a new request.
    /// </summary>
    private List<SearchCommonResult> CurrentSeachresults = new List<SearchCommonResult>();
    /// <summary>
    /// A single instance reused for every search from this page and assigned by reference to
    /// App.Instance.keywordSearchConditions, so the SUGGEST_UPDATE handler shows suggestions only
    /// while the global conditions equal this object.
    /// </summary>
    private KeywordSearchConditions searchConditionsItem = new KeywordSearchConditions();

    #endregion Fields

    #region プロパティ

    public CAT02_SearchResultPageViewModel ViewModel { get; set; }

    #endregion プロパティ

    #region constructor

    /// <summary>
    /// The binding context is set before view model fields are filled, and the start count is reset
    /// to zero before the initial SetData call, which passes true where paging passes false.
    /// </summary>
    public CAT02_SearchResultPage(CAT01_CategoryViewModel.CategoryItem item)
    {
        InitializeComponent();
        this.categoryItem = item;
        ViewModel = CAT02_SearchResultPageViewModel.NewInstance();
        this.BindingContext = ViewModel;
        ViewModel.PlaceholderText = item.CategoryName;
        ViewModel.modelListView = this.xResultList;
        ViewModel.isKeyWordApi = false;
        Settings.SetStartCount(0);
        ViewModel.SetData(item, ViewModel.isSearchWithNarrow, true);
        // When any search publishes results, suggestions are refreshed from the current bar text
        // only if the published conditions equal this page's own conditions object.
        MessagingCenter.Subscribe<CAT02_SearchResultPage>(this, MessengerKeys.SUGGEST_UPDATE, (sender) =>
          {
              if (App.Instance.keywordSearchConditions.Equals(searchConditionsItem))
              {
                  showSugest(xSearchBar.Text);
              }
          });

        this.xSearchBar.HeightRequest = 38;
        if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            this.xSearchBar.FontSize = 20;
        }
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            this.xSearchBarFrame.HeightRequest = 38;
            this.xSearchBar.FontSize = 18;
        }

        // Clearing the keyword from the shell also hides the suggestion list and shows the result
        // list again.
        MessagingCenter.Subscribe<MyShell>(this, MessengerKeys.CLEAR_KEYWORD, (sender) =>
           {
               xSearchBar.Text = string.Empty;
               ViewModel.isShowSugest = false;
               this.xResultList.IsVisible = true;
           });

        // On iOS, smaller displays get a shorter icon: width at most 640 and height at most 1136
        // gives 70, at most 750 by 1334 gives 80, and larger displays keep the XAML height.
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            if (mainDisplayInfo.Width <= 640 && mainDisplayInfo.Height <= 1136)
                this.IconSize.HeightRequest = 70;
            else if (mainDisplayInfo.Width <= 750 && mainDisplayInfo.Height <= 1334)
                this.IconSize.HeightRequest = 80;
            // Keyboard padding is handled only on iOS, through OnContentSizeChanged.
            this.xContent.SizeChanged += new EventHandler(OnContentSizeChanged);
        }
    }

    #endregion constructor

    protected override void OnAppearing()
    {
        base.OnAppearing();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        MyShell.Instance.toCheckCommonResults();
    }

    /// <summary>
    /// Opens the detail page for a tapped result, passing the category id as a string, then sends
    /// the analytics event; a failed cast or navigation error is only logged.
    /// </summary>
    private void Handle_ResultItemSelected(object sender, ItemTappedEventArgs e)
    {
        try
        {
            ProductResult item = (ProductResult)e.Item;
            App.GetTransition<INoticeDetailTransition>()?.ToProductDetailAsync(item.Request_no.ToString(), item.Vc_tokuten_group_cd ?? "", item,$"{ViewModel.CategoryItem.CategoryID}", null);

            Handle_ResultItemSelectedSendMessage(item);
        }
        catch (Exception ex)
        {
            AppLog.Log.Debug($"{ex}");
        }
    }

    /// <summary>
    /// Awaits the sub-category name lookup before sending the event, so the log is sent after
    /// navigation has already started.
    /// </summary>
    private async void Handle_ResultItemSelectedSendMessage(ProductResult item)
    {
        string subName = await App.DataBase.GetTbSubCategoryNameAsync(item.Subcategory);

        DebugLogSend.Log(EV_search_results, new Dictionary<string, string>{
                { category_name,                   ViewModel.CategoryItem.CategoryName},
                { category_id,                     $"{ViewModel.CategoryItem.CategoryID}"},
                { sub_category_id,                 item.Subcategory},
                { sub_category_name,                subName},
                { shohin_name,                     item.Shohin_name},
                { request_no,                      item.Request_no},
                { coupon_flg,                      item.Copon_flag},
            });
    }

    /// <summary>
    /// Because PushAsync is awaited while isClicked is true, taps that arrive during the push
    /// return at once instead of opening a second popup.
    /// </summary>
    private async void NarrowDown_Tapped(object sender, EventArgs e)
    {
        if (isClicked)
            return; //二重呼出ガード
        isClicked = true;
        try
        {
            AppLog.Log.Trace("絞り込みボタン押下");
            DebugLogSend.Log(EV_search_results_filter);

            await Mopups.Services.MopupService.Instance.PushAsync(new CategorySearchPage(ViewModel, ViewModel.narrowDownConditions));
        }
        catch (Exception ex)
        {
            AppLog.Log.Debug($"{ex}");
        }
        isClicked = false;
    }

    /// <summary>
    /// Loads the next page when the last row appears, the list holds more than five rows and no
    /// load is running. In category mode SetData is called with false; in keyword mode a page is
    /// requested only while total pages exceed the current page, so total 3 and current 3 stops
    /// loading.
    /// </summary>
    private void xResultList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
    {
        try
        {
            if (e.Item == ViewModel.ResultList.Last() && ViewModel.ResultList.Count > 5 && !ViewModel.IsIndicatorActive)
            {
                if (!ViewModel.isKeyWordApi)
                {
                    ViewModel.SetData(categoryItem, ViewModel.isSearchWithNarrow, false);
                }
                else
                {
                    if (Settings.GetTotalPage() > Settings.GetCurrentPage())
                    {
                        ViewModel.SetSearchData(categoryItem, ViewModel.SearchBarText, false);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            AppLog.Log.Debug($"{ex}");
        }
    }

    private async void inputKeyWord_Focused(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Any edit clears the search-button flag, so a later callback may refresh suggestions again.
    /// </summary>
    private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
    {
        var s = (SearchBar)sender;
        ViewModel.isSearchButtonClicked = false;
        // Under two characters no search runs; the suggestions are hidden and sendMessage fires
        // only on a state change. An empty list with the no-goods text not yet shown sends false,
        // while a non-empty list after suggestions or no-goods text sends true.
        if (s.Text.Length < 2)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                bool isShowBefore = ViewModel.isShowSugest;
                ViewModel.isShowSugest = false;
                if (ViewModel.ResultList.Count == 0)
                {
                    if (!ViewModel.IsNoGoodsTextShow)
                    {
                        ViewModel.sendMessage(false);
                    }
                    ViewModel.IsNoGoodsTextShow = true;
                }
                else
                {
                    if (isShowBefore || ViewModel.IsNoGoodsTextShow)
                    {
                        ViewModel.sendMessage(true);
                    }
                    ViewModel.IsNoGoodsTextShow = false;
                }
                ViewModel.IsButtonShow = true;
            });
            return;
        }

        StartSearch(s.Text);
    }

    private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
    {
        // Setting this flag stops the search callback from sending SUGGEST_UPDATE, so suggestions
        // do not reopen over the submitted results.
        ViewModel.isSearchButtonClicked = true;
        AppLog.Log.Trace("キーワード検索ボタンを押下");
        var s = (SearchBar)sender;
        ViewModel.isShowSugest = false;
        if (s.Text != null)
        {
            // Resets both page counters and switches paging to SetSearchData before the first
            // keyword page is requested; null text keeps category paging.
            ViewModel.isKeyWordApi = true;
            Settings.SetCurrentPage(0);
            Settings.SetTotalPage(0);

            ViewModel.SetSearchData(categoryItem, s.Text, true);
        }
        else
        {
            ViewModel.isKeyWordApi = false;
        }
    }

    private async void BackButtonTapped(object sender, EventArgs e)
    {
        ViewModel.ClosePage();
    }

    /// <summary>
    /// Gathers the searchResultItems of every cached entry whose conditions equal the global
    /// conditions into a new SuggestObList; no cache leaves the list unchanged.
    /// </summary>
    public void showSugest(string keyWordText)
    {
        if ((App.Instance.commonResults != null) && (App.Instance.commonResults.Count > 0))
        {
            var obj = new ObservableCollection<VallaTro.Models.TeldaVo.ProductResult>();
            foreach(var item in App.Instance.commonResults.FindAll(condition => condition.keywordsSearchConditions.Equals(App.Instance.keywordSearchConditions)))
            {
                obj.AddRange(item.searchResultItems);
            }
            ViewModel.SuggestObList = obj;
            if (ViewModel.SuggestObList.Count > 0)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    ViewModel.isShowSugest = true;
                    ViewModel.IsNoGoodsTextShow = false;
                    ViewModel.IsButtonShow = false;
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (!ViewModel.IsNoGoodsTextShow)
                    {
                        ViewModel.sendMessage(false);
                    }
                    ViewModel.isShowSugest = false;
                    ViewModel.IsNoGoodsTextShow = true;
                    ViewModel.IsButtonShow = true;
                });
                Settings.SetCurrentPage(0);
            }
        }
        // Runs even after the block above, and main-thread actions run in the order they were
        // queued, so short text hides suggestions queued to show.
        if (string.IsNullOrEmpty(keyWordText) || keyWordText.Length < 2)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                ViewModel.isShowSugest = false;
                if (ViewModel.ResultList.Count > 0)
                {
                    ViewModel.IsNoGoodsTextShow = false;
                }

            });
        }
    }

    private void StartSearch(string keyWordText)
    {
        // User and category fields are refreshed on the shared conditions object each time, before
        // the cache is searched.
        searchConditionsItem.Brand_id = App.Instance.userItem.Brand_id.ToString();
        searchConditionsItem.Fre_kbn = App.Instance.userItem.Fre_kbn;
        searchConditionsItem.Kiki_cd = App.Instance.userItem.Kiki_cd.ToString();
        searchConditionsItem.Ctgr_id = categoryItem.CategoryID.ToString();
        searchConditionsItem.Keyword = keyWordText;

        if (!ViewModel.isSearchWithNarrow)
        {
            // Without narrow-down, a cache entry matches on keyword and category alone.
            CurrentSeachresults = App.Instance.commonResults.FindAll(condition => condition.keywordsSearchConditions.Keyword.Equals(keyWordText) && condition.keywordsSearchConditions.Ctgr_id.Equals(categoryItem.CategoryID));
        }
        else
        {
            // With narrow-down, entries must also match the region codes, sub-category and small
            // filter code from the narrow-down conditions.
            CurrentSeachresults = App.Instance.commonResults.FindAll(condition => condition.keywordsSearchConditions.Keyword.Equals(keyWordText)
            && condition.keywordsSearchConditions.Ctgr_id.Equals(categoryItem.CategoryID)
            && condition.keywordsSearchConditions.Ken_cd.Equals(ViewModel.narrowDownConditions.Ken_cd)
            && condition.keywordsSearchConditions.Local_cd.Equals(ViewModel.narrowDownConditions.local_cd)
            && condition.keywordsSearchConditions.District_cd.Equals(ViewModel.narrowDownConditions.District_cd)
             && condition.keywordsSearchConditions.Sub_ctgr_id.Equals(ViewModel.narrowDownConditions.SubCategory_id)
             && condition.keywordsSearchConditions.Shiborikomi_g_pack.Equals(ViewModel.getSmallshibcd(categoryItem))
            );

        }
        // A cache hit skips the request: publishing the conditions and sending SUGGEST_UPDATE
        // makes this page's subscriber call showSugest.
        if (CurrentSeachresults.Count > 0)
        {

            App.Instance.keywordSearchConditions = searchConditionsItem;
            MessagingCenter.Send<CAT02_SearchResultPage>(this, MessengerKeys.SUGGEST_UPDATE);
        }
        else
        {
            // On a miss the request gets a timestamp and the page after the stored suggest page;
            // narrow-down fields are copied only when narrowing is active.
            searchConditionsItem.Search_time = DateTime.Now.ToString("yyyyMMddHHmmsss");
            searchConditionsItem.Page_num = Settings.GetSugestPage() + 1;
            if (ViewModel.isSearchWithNarrow)
            {
                searchConditionsItem.Local_cd = ViewModel.narrowDownConditions.local_cd.ToString();
                searchConditionsItem.District_cd = ViewModel.narrowDownConditions.District_cd.ToString();
                searchConditionsItem.Ken_cd = ViewModel.narrowDownConditions.Ken_cd.ToString();
                searchConditionsItem.Sub_ctgr_id = ViewModel.narrowDownConditions.SubCategory_id.ToString();
                searchConditionsItem.Shiborikomi_g_pack = ViewModel.getSmallshibcd(categoryItem);

            }
            App.Instance.keywordSearchConditions = searchConditionsItem;
            Task.Delay(500);
            // The callback keeps a non-empty response in the cache. Otherwise a non-OK status
            // stores the error code and logs it, empty values show the no-goods text, code 1000
            // stores the code without logging, and other non-zero codes store and log it.
            BaseModel.keywordSearchCommon(response =>
            {
                try
                {

                    if ((response.searchResultItems != null) && (response.searchResultItems.Count > 0))
                    {
                        // Replaces any earlier entry for the same keyword: with entries for "ab"
                        // and "abc", a new "ab" response leaves "abc" followed by the new "ab".
                        results = results.FindAll(condition => condition.keywordsSearchConditions.Keyword.Equals(response.keywordsSearchConditions.Keyword) == false);

                        results.Add(response);

                        App.Instance.commonResults = results;
                        if (!ViewModel.isSearchButtonClicked)
                            MessagingCenter.Send<CAT02_SearchResultPage>(this, MessengerKeys.SUGGEST_UPDATE);

                    }
                    else
                    {

                        HttpStatusCode statusCode = response.searchResultPost.HttpStatusCode;
                        if (!statusCode.Equals(System.Net.HttpStatusCode.OK))
                        {
                            Settings.SetCloseErrorCode(response.searchResultPost.DeserializedObject.Error_Info.Code);
                            ErrorLogSend.Log(App.Instance.deviceID, "1", ErrorLogSend.GetCrashlogBody("CAT02", response.searchResultPost.DeserializedObject.Error_Info.Message));
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                ViewModel.isShowSugest = false;
                                ViewModel.IsNoGoodsTextShow = false;
                            });
                        }
                        else
                        {
                            if (response.searchResultPost.DeserializedObject.Values.Count <= 0)
                            {
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    if (!ViewModel.IsNoGoodsTextShow)
                                    {
                                        ViewModel.sendMessage(false);
                                    }
                                    ViewModel.isShowSugest = false;
                                    ViewModel.IsNoGoodsTextShow = true;
                                });
                            }
                            else if (response.WA0350Result != null && response.WA0350Result.Error_code == 1000)
                            {
                                Settings.SetCloseErrorCode($"{response.WA0350Result.Error_code}");
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    ViewModel.isShowSugest = false;
                                    ViewModel.IsNoGoodsTextShow = false;
                                });
                            }
                            else if (response.WA0350Result != null && response.WA0350Result.Error_code != 0)
                            {
                                Settings.SetCloseErrorCode($"{response.WA0350Result.Error_code}");
                                ErrorLogSend.Log(App.Instance.deviceID, "1", ErrorLogSend.GetCrashlogBody("CAT02", response.WA0350Result.Error_message));
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    ViewModel.isShowSugest = false;
                                    ViewModel.IsNoGoodsTextShow = false;
                                });
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    AppLog.Log.Debug($"{ex}");
                    // Any exception while handling the response clears the loading indicator after
                    // logging.
                    ViewModel.IsIndicatorActive = false;
                }

            }, searchConditionsItem, "CAT02");
        }
    }

    /// <summary>
    /// Every tap is logged with a blank request number when it is null. Only items with a request
    /// number navigate: coupon flag "1" opens the in-app detail page and any other flag opens the
    /// external one.
    /// </summary>
    private void xSugestList_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        ProductResult item = (ProductResult)e.Item;
        DebugLogSend.Log(EV_text_productchoice, new Dictionary<string, string>{
            {request_no,                        item.Request_no ??""},
            {shohin_name,                       item.Shohin_name},
        });

        if (!string.IsNullOrWhiteSpace(item.Request_no))
        {
            if (item.Copon_flag.Equals("1"))
            {
                App.GetTransition<INoticeDetailTransition>()?.ToProductDetailAsync(item.Request_no ?? "", item.Vc_tokuten_group_cd ?? "", null, null, null);
            }
            else
            {
                App.GetTransition<INoticeDetailTransition>()?.ToProductDetailExternalAsync(item.Request_no ?? "", item.Vc_tokuten_group_cd ?? "", null);
            }
        }
    }

    /// <summary>
    /// The first event records the height. Later, a larger height pads the bottom by the
    /// difference, so 600 recorded and 700 observed gives 100 padding; smaller or equal heights
    /// leave the padding unchanged.
    /// </summary>
    private void OnContentSizeChanged(object sender, EventArgs e)
    {
        //Content height changed 
        if (safeContentHeight == 0)
        {
            safeContentHeight = xContent.Height; // height without virtual keyboard
        }
        else
        {
            if (safeContentHeight < xContent.Height)
            {
                xContent.Padding = new Thickness(0, 0, 0, xContent.Height - safeContentHeight);
            }
        }
    }
}
