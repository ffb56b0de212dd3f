/*
 * Drives the category tab page: it lists categories loaded from the local database, opens a tapped
 * category either as an external link (behind a confirmation dialog) or as a search-results
 * screen, and offers keyword suggestions from a search bar. Typing two or more characters starts a
 * keyword search: cached results in App.Instance.commonResults are reused when the keyword
 * matches, and otherwise the server is queried and its response is merged into that shared cache.
 * In both cases a SUGGEST_UPDATE message is published, and the page's own subscription calls
 * showSugest to redraw the list. The redraw happens only if the search bar still holds the keyword
 * that was searched. Analytics events are sent on appearing, on category taps and on suggestion
 * taps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using VallaTro.AppLog;
using VallaTro.AppNet.Api;
using VallaTro.DB;
using VallaTro.Extensions;
using VallaTro.Models.TeldaVo;
using VallaTro.Resx;
using VallaTro.Service;
using VallaTro.UI.Views;

namespace VallaTro.UI.Pages
{
    public partial class CAT01_Category : ContentPage
    {
        public CAT01_CategoryViewModel ViewModel { get; set; }
        /// <summary>
        /// Analytics event name for page display; OnAppearing sends it to Firebase only.
        /// </summary>
        private const string event_category_show = "CAT01_検索";
        /// <summary>
        /// Dictionary keys used in the EV_search event payload for the tapped category's name and
        /// id.
        /// </summary>
        private const string key_category_name = "cat_nm";
        private const string key_category_id = "category";        
        /// <summary>
        /// Page-view event that OnAppearing sends to Braze only; EV_search is sent to both services
        /// on every category tap.
        /// </summary>
        private const string PV_search = "PV_search";
        private const string EV_search = "EV_search";

        /// <summary>
        /// Event and payload keys logged when a suggestion row is tapped in xSugestList_ItemTapped.
        /// </summary>
        private const string EV_text_productchoice = "EV_text_productchoice";
        private const string request_no = "request_no";
        private const string shohin_name = "shohin_name";

        /// <summary>
        /// Keyword results this page has fetched from the server, kept to one entry per keyword;
        /// each new response replaces the entry for its keyword, and the whole list is then
        /// published as App.Instance.commonResults.
        /// </summary>
        private List<SearchCommonResult> results = new List<SearchCommonResult>();
        /// <summary>
        /// Cached results matching the latest keyword with an empty category id; a non-empty list
        /// lets StartSearch skip the server call.
        /// </summary>
        private List<SearchCommonResult> CurrentSeachresults = new List<SearchCommonResult>();
        /// <summary>
        /// Counts server search callbacks for the trace log only; starts at 1, so the first
        /// response logs "search start: 1".
        /// </summary>
        private int searchCount = 1;

        public CAT01_Category()
        {
            InitializeComponent();
            ViewModel = CAT01_CategoryViewModel.NewInstance();
            BindingContext = ViewModel;

            ///もし選択した項目がある場合はエラーになるので、事前に削除する
            ///都道府県
            Log.Trace("削除 - 選択した都道府県情報");
            // These keys hold filter selections (prefecture, area, sub-category, coupon flags)
            // saved by other screens; clearing them on construction means a fresh page starts with
            // no leftover filters.
            Preferences.Remove(key: "PREFECTURES");

            ///エリア
            Log.Trace("削除 - 選択したエリア情報");
            Preferences.Remove(key: "AREA");

            ///小カテゴリ
            Log.Trace("削除 - 選択した小カテゴリ情報");
            Preferences.Remove(key: "SUB_CAGR_NM");

            ///すぐに使えるクーポン
            Log.Trace("削除 - すぐにつかえる提示クーポン情報");
            Preferences.Remove(key: "USE_NOW_CP");

            ///受付中のみクーポン
            Log.Trace("削除 - 受付中のみクーポン情報");
            Preferences.Remove(key: "RECEPTION_CP");

            // Fixes the search bar height; iOS also sizes the surrounding frame to match, and both
            // platforms get font size 18.
            xSearchBar.HeightRequest = 38;

            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                xSearchBar.FontSize = 18;
            }

            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                xSearchBarFrame.HeightRequest = 38;
                xSearchBar.FontSize = 18;
            }

            // SetData is async void, so the constructor does not wait for it; the category list
            // fills in once the database call finishes.
            SetData();

            // Sender type is this page itself, so StartSearch's own messages land here. The text
            // check drops stale updates: if the user typed "abc" but the response was for "ab",
            // nothing is redrawn.
            MessagingCenter.Subscribe<CAT01_Category>(this, MessengerKeys.SUGGEST_UPDATE,
        (sender) =>
        {
            if (xSearchBar.Text.Equals(App.Instance.keywordSearchConditions.Keyword)) // 0 - all
            {
                showSugest(xSearchBar.Text);
            }
        });

            // Sent by the shell to reset the search: empties the text and swaps the suggestion
            // list back to the category list.
            MessagingCenter.Subscribe<MyShell>(this, MessengerKeys.CLEAR_KEYWORD,
    (sender) =>
    {
        xSearchBar.Text = string.Empty;        
        xSugestList.IsVisible = false;
        xListView.IsVisible = true;
    });

        }

        /// <summary>
        /// Maps each stored category row into a CategoryItem, catching and logging per row so a bad
        /// row is skipped instead of aborting the whole list. The list is assigned in one step so
        /// the view is notified once, and the user record is loaded afterwards.
        /// </summary>
        private async void SetData()
        {
            ViewModel.IsIndicatorActive = true;
            var list = await App.DataBase.GetTbCategoryItemAsync();

            var tmpList = new List<CAT01_CategoryViewModel.CategoryItem>();
            for (var i = 0; i < list.Count; i++)
            {
                try
                {
                    tmpList.Add(new CAT01_CategoryViewModel.CategoryItem
                    {
                        CategoryID = list[i].Ctgr_id,
                        CategoryName = list[i].Cat_nm,
                        CategoryUrl = list[i].Url,
                        Url_flag = list[i].Url_flag,
                    });
                }
                catch(Exception ex)
                {
                    Log.Debug($"{ex}");
                }
                
            }
            ViewModel.CategoryList = tmpList;
            ViewModel.IsIndicatorActive = false;

            ViewModel.user_info = await App.DataBase.GetUserItemAsync();
        }

        /// <summary>
        /// Every appearance logs two analytics events, marks CAT01 as the current tab and stores
        /// page index 0 in settings.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            DebugLogSend.Log(eventString: event_category_show, keyValuePairs: null,
                MethodBraze.empty, MethodFirebase.logEvent);
            DebugLogSend.Log(eventString: PV_search, keyValuePairs: null,
                MethodBraze.logCustomEvent, MethodFirebase.empty);
            App.Instance.CheckIndex = Constants.tabPageID.CAT01;
            Settings.SetCurrentPage(0);
        }

        /// <summary>
        /// Restores the default placeholder text and asks the shell to check the shared search
        /// results when the page is left.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ViewModel.PlaceholderText = Translator.Instance["placeholder"];
            MyShell.Instance.toCheckCommonResults();

        }

        /// <summary>
        /// A tapped category either opens its URL outside the app (when showUrlButton is set) or
        /// navigates to the search-results screen. Both paths first log EV_search with the category
        /// id and name. Exceptions are only logged, so a failed transition leaves the user on this
        /// page.
        /// </summary>
        private async void Handle_ItemSelected(object sender, ItemTappedEventArgs e)
        {
            try
            {
                var tappedItem = (CAT01_CategoryViewModel.CategoryItem)e.Item;
                //URLをリンク先にする場合
                if (tappedItem.showUrlButton == true)
                {
                    if (Constants.life_category.Contains($"{tappedItem.CategoryID}") == false)
                    {
                        DebugLogSend.Log(eventString: EV_search, keyValuePairs: new Dictionary<string, string>
                    {
                        { key_category_id, $"{tappedItem.CategoryID}" },
                        { key_category_name, tappedItem.CategoryName }
                    }, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
                    }
                    else
                    {
                        DebugLogSend.Log(eventString: EV_search, keyValuePairs: new Dictionary<string, string>
                    {
                        { key_category_id, $"{tappedItem.CategoryID}" },
                        { key_category_name, tappedItem.CategoryName }
                    }, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
                    }
                    // The stored category URL is passed through the transition wrapper before
                    // parsing; new Uri throws on a malformed result, which the outer catch logs.
                    var baseurl = Utils.TeldaVoGetScreenTransitionUrlWrapper(tappedItem.CategoryUrl);
                    var url = new Uri(baseurl);

                    #region 日埋め対応
                    // Once the user has chosen "今後は確認しない", this flag is true and the URL opens
                    // directly without the dialog.
                    var isShowDialog = Settings.GetIsShowDialog();
                    Log.Debug("isshowdialog----->", isShowDialog.ToString());

                    if (!isShowDialog)
                    {

                        Log.Trace("確認ダイアログを表示");

                        // The dialog returns the label of the pressed button, and the switch
                        // matches on those same literal strings.
                        var result = await IDialogService.Display(string.Empty, Translator.Instance["RCAPI_019"], "OK", "キャンセル", "今後は確認しない");

                        switch (result)
                        {
                            case "OK":
                                await Launcher.OpenAsync(url);
                                return;

                            case "キャンセル":{ break; }

                            // Stores the opt-out but does not open the link on this tap; the link
                            // opens directly only on later taps.
                            case "今後は確認しない":
                                {
                                    Settings.SetIsShowDialog(true);
                                }
                                break;
                        }
                    }
                    else
                    {
                        await Launcher.OpenAsync(url);
                    }

                    
                    #endregion

                    // Ends the handler so a URL category never also navigates to the
                    // search-results screen.
                    return;
                }
                else//通常ではサーチ結果一覧画面に飛ぶ
                {
                    if (Constants.life_category.Contains($"{tappedItem.CategoryID}") == false)
                    {
                        DebugLogSend.Log(eventString: EV_search, keyValuePairs: new Dictionary<string, string>
                    {
                        { key_category_id, $"{tappedItem.CategoryID}" },
                        { key_category_name, tappedItem.CategoryName }
                    }, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
                    }
                    else
                    {
                        DebugLogSend.Log(eventString: EV_search, keyValuePairs: new Dictionary<string, string>
                    {
                        { key_category_id, $"{tappedItem.CategoryID}" },
                        { key_category_name, tappedItem.CategoryName }
                    }, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
                    }
                    Log.Debug("検索結果一覧画面へ");

                    // The transition implementation is looked up at run time through
                    // App.GetTransition and receives the whole CategoryItem.
                    await App.GetTransition<ICategoryTransition>()?.SearchResultPageTransition(tappedItem);


                }

            }
            catch (Exception ex)
            {
                Log.Debug(ex.ToString());
            }

        }

        /// <summary>
        /// Keywords shorter than two characters hide the suggestion list and the "no goods" text
        /// without searching. For example, "a" clears the list, while "ab" calls StartSearch.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var text_box = sender as SearchBar;
            if (text_box.Text.Length < 2)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    xSugestList.IsVisible = false;
                    ViewModel.IsNoGoodsTextShow = false;
                });

                return;
            }

            StartSearch(text_box.Text);
        }


        /// <summary>
        /// Only hides the keyboard; searching is driven by TextChanged, not by this button.
        /// </summary>
        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
       
            DependencyService.Get<IKeyboardService>().HideKeyboard();                                             
        }


        /// <summary>
        /// Collects the items of every cached result whose keyword equals keyWordText into one
        /// list. It shows that list if it is non-empty and shows the "no goods" text otherwise.
        /// When the shared cache is null or empty, the current visibility is left unchanged.
        /// </summary>
        public void showSugest(string keyWordText)
        {
            List<SearchCommonResult> targetResults;
            var suglist = new ObservableCollection<ProductResult>();
            ViewModel.IsIndicatorActive = true;
            if (App.Instance.commonResults != null &&
                App.Instance.commonResults.Count > 0)
            {
                // The result is already filtered by keyword, so the Equals check inside the loop
                // always passes; an item appears more than once only if the cache holds more than
                // one entry for the keyword.
                targetResults = App.Instance.commonResults.FindAll(condition => condition.keywordsSearchConditions.Keyword.Equals(keyWordText));
                foreach (SearchCommonResult result in targetResults)
                {
                    if (result.keywordsSearchConditions.Keyword.Equals(keyWordText))
                    {
                        suglist.AddRange(result.searchResultItems);
                    }

                }
                ViewModel.SuggestObList = suglist;
                if (ViewModel.SuggestObList.Count > 0)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        xSugestList.IsVisible = true;
                        ViewModel.IsNoGoodsTextShow = false;
                    });

                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        xSugestList.IsVisible = false;
                        ViewModel.IsNoGoodsTextShow = true;
                    });
                }


            }

            // Runs after the block above, so a keyword under two characters hides both the list
            // and the message even if matches were found.
            if (keyWordText.Length < 2 || string.IsNullOrEmpty(keyWordText))
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    xSugestList.IsVisible = false;
                    ViewModel.IsNoGoodsTextShow = false;
                });

            }

            ViewModel.IsIndicatorActive = false;
        }

        /// <summary>
        /// Builds keyword-only search conditions from the current user's brand, Fre_kbn and Kiki_cd
        /// values, with an empty category id. It reuses cached results when possible and otherwise
        /// issues a server search whose callback updates the cache and the UI.
        /// </summary>
        private void StartSearch(string keyWordText)
        {
            KeywordSearchConditions searchConditionsItem = new KeywordSearchConditions();
            searchConditionsItem.Brand_id = App.Instance.userItem.Brand_id.ToString();
            searchConditionsItem.Fre_kbn = App.Instance.userItem.Fre_kbn;
            searchConditionsItem.Kiki_cd = App.Instance.userItem.Kiki_cd.ToString();
            searchConditionsItem.Ctgr_id = "";
            searchConditionsItem.Keyword = keyWordText;


            // A cache hit needs both the same keyword and an empty Ctgr_id, so results saved with
            // a category filter are never reused here.
            CurrentSeachresults = App.Instance.commonResults.FindAll(condition => condition.keywordsSearchConditions.Keyword.Equals(keyWordText) && searchConditionsItem.Ctgr_id.Equals(condition.keywordsSearchConditions.Ctgr_id));
            if (CurrentSeachresults.Count > 0)
            {
                // Setting the shared conditions before sending the message matters: the
                // SUGGEST_UPDATE handler compares the search bar text against this keyword.
                App.Instance.keywordSearchConditions = searchConditionsItem;
                MessagingCenter.Send<CAT01_Category>(this, MessengerKeys.SUGGEST_UPDATE);

                return;
            }



            searchConditionsItem.Search_time = DateTime.Now.ToString("yyyyMMddHHmmsss");
            // Requests the page after the one stored by GetSugestPage; a stored value of 0 asks
            // for page 1.
            searchConditionsItem.Page_num = Settings.GetSugestPage() + 1;
            App.Instance.keywordSearchConditions = searchConditionsItem;
            Task.Delay(500);
            BaseModel.keywordSearchCommon(response =>
            {
                try
                {
                    Log.Event($"search start: {searchCount}");
                    searchCount++;
                    if (response.searchResultItems != null && response.searchResultItems.Count > 0)
                    {
                        //take keyword only then rm key same
                        results = results.FindAll(condition => !condition.keywordsSearchConditions.Keyword.Equals(response.keywordsSearchConditions.Keyword));
                        results.Add(response);

                        // Replaces the shared cache with this page's list, so entries added
                        // elsewhere to App.Instance.commonResults do not survive this assignment.
                        App.Instance.commonResults = results;
                        MessagingCenter.Send<CAT01_Category>(this, MessengerKeys.SUGGEST_UPDATE);
                    }
                    else
                    {
                        // A response with no items is classified here. A non-OK HTTP status is
                        // sent to the crash log with the server's error message, and the
                        // suggestion UI is hidden.
                        if (!HttpStatusCode.OK.Equals(response.searchResultPost.HttpStatusCode))
                        {
                            var traceErrorData = ErrorLogSend.GetCrashlogBody(
                                    "CAT01",
                                    response.searchResultPost.DeserializedObject.Error_Info.Message);
                            ErrorLogSend.Log(App.Instance.deviceID, "1", traceErrorData);

                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                xSugestList.IsVisible = false;
                                ViewModel.IsNoGoodsTextShow = false;
                            });
                            return;
                        }
                        else
                        {
                            // An OK response whose Values list is empty means there were no
                            // matches, so the "no goods" text is shown. Only non-empty Values go
                            // on to the WA0350 check below.
                            if (response.searchResultPost.DeserializedObject.Values.Count > 0)
                            {

                            }
                            else
                            {
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    xSugestList.IsVisible = false;
                                    ViewModel.IsNoGoodsTextShow = true;
                                });
                                return;

                            }
                            // WA0350エラーの場合
                            if (response.WA0350Result != null)
                            {
                                // Error code 1000 is saved through SetCloseErrorCode and the UI is
                                // hidden without sending a crash log. Other non-zero codes are
                                // also saved but are logged as well. A code of 0, or a null
                                // WA0350Result, leaves the UI as it was.
                                if (response.WA0350Result.Error_code == 1000)
                                {
                                    Settings.SetCloseErrorCode(response.WA0350Result.Error_code + "");
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        xSugestList.IsVisible = false;
                                        ViewModel.IsNoGoodsTextShow = false;
                                    });
                                }
                                else if (response.WA0350Result.Error_code != 1000 && response.WA0350Result.Error_code != 0)
                                {
                                    Settings.SetCloseErrorCode(response.WA0350Result.Error_code + "");
                                    var traceErrorData = ErrorLogSend.GetCrashlogBody(
                                            "CAT01",
                                            response.WA0350Result.Error_message);
                                    ErrorLogSend.Log(App.Instance.deviceID, "1", traceErrorData);

                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        xSugestList.IsVisible = false;
                                        ViewModel.IsNoGoodsTextShow = false;
                                    });
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Debug($"{e}");
                }
            }, searchConditionsItem,
            "CAT01");
        }

        /// <summary>
        /// Logs the tapped product and navigates only when it has a non-blank Request_no. A
        /// Copon_flag of "1" uses the in-app product detail, and any other value uses the external
        /// detail route. The navigation calls are not awaited.
        /// </summary>
        private void xSugestList_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            
                ProductResult item = (ProductResult)e.Item;
                DebugLogSend.Log(eventString: EV_text_productchoice, keyValuePairs: new Dictionary<string, string>
                    {
                        { request_no, item.Request_no ?? ""},
                        { shohin_name, item.Shohin_name },
                    }, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
                if (string.IsNullOrWhiteSpace(item.Request_no) == false)
                {
                    if (item.Copon_flag.Equals("1"))
                    {
                        App.GetTransition<INoticeDetailTransition>()?.ToProductDetailAsync(item.Request_no ?? "", item.Vc_tokuten_group_cd ?? "", null,null,null);
                    }
                    else
                    {
                    App.GetTransition<INoticeDetailTransition>()?.ToProductDetailExternalAsync(item.Request_no ?? "", item.Vc_tokuten_group_cd ?? "", null);

                    }

            }

        }

        /// <summary>
        /// Navigation contract that App.GetTransition resolves for this page; only
        /// SearchResultPageTransition is called here, with the tapped CategoryItem.
        /// </summary>
        public interface ICategoryTransition
        {
            Task SearchResultPageTransition(CAT01_CategoryViewModel.CategoryItem Item);
            void SearchResultPageClose();
            Task NewSearchResultTransition(string inputText);
        }
    }
}
