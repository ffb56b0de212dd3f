/*
 * Loads the product list for the search results page and records analytics about what was found.
 * SetData runs a category search through WA0360Request, and SetSearchData runs a keyword search
 * through keywordSearchCommon. Both write the fetched page into ViewModel.Values, then fill
 * ViewModel.ResultList from it, either in full or after the coupon and sales-status filters. They
 * then switch the page's visibility flags and call sendMessage. Paging state lives in Settings:
 * the start count for category search and the current and total page for keyword search. Each call
 * therefore continues from where the previous one stopped, unless reSet clears the list first.
 */
using VallaTro.AppLog;
using VallaTro.Models.TeldaVo;
using VallaTro.Service;
using System.Net;
using VallaTro.Resx;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.Extensions;

namespace VallaTro.UI.Pages
{
    public class CAT02_SearchResultPageModel : BaseModel
    {
        private const string event_search_count = "画面_検索結果一覧";
        private const string key_search_count = "Search_Count";
        /// <summary>
        /// The *_show event names are logged to Firebase only, and the other two to Braze only, as
        /// sendMessage selects through its MethodBraze and MethodFirebase arguments.
        /// </summary>
        private const string PV_category_search_results_show = "CAT02_検索結果一覧_カテゴリID";
        private const string PV_search_results = "PV_search_results";
        private const string PV_category_search_results_HIT0_show = "CAT02_検索結果一覧_HIT0";
        private const string PV_category_search_results_HIT0 = "PV_category_search_results_HIT0";
        /// <summary>
        /// getSmallshibcd compares item.CategoryID with this value to decide between the gourmet
        /// code format and the plain category format.
        /// </summary>
        private const int GourmetCtgyID = 165;

        /// <summary>
        /// 検索結果一覧ViewModelインスタンスを作成する。
        /// </summary>
        /// <returns>検索結果一覧ViewModelインスタンス</returns>
        public static CAT02_SearchResultPageViewModel NewViewModelInstance()
        {
            return new CAT02_SearchResultPageViewModel();
        }


        /// <summary>
        /// A true ResultShow logs the results-shown pair of events, with the category ID and search
        /// text attached to the Braze one. A false ResultShow logs the zero-hit pair with no
        /// values. ViewModel.CategoryItem is dereferenced on the true path, so it must be set
        /// before such a call.
        /// </summary>
        public void sendMessage(CAT02_SearchResultPageViewModel ViewModel, bool ResultShow = false)
        {
            if(ResultShow)
            {
                DebugLogSend.Log(PV_category_search_results_show, null, MethodBraze.empty, MethodFirebase.logEvent);
                // A null search text is sent as an empty string, so the "text" value in the event
                // dictionary is never null.
                string searchKeywordShowText = (ViewModel.SearchBarText == null) ? "" : ViewModel.SearchBarText;
                Dictionary<string, string> values = new Dictionary<string, string>()
                {
                    { "category",$"{ViewModel.CategoryItem.CategoryID}" },
                    { "text", searchKeywordShowText },
                };
                DebugLogSend.Log(PV_search_results, values, MethodBraze.logCustomEvent, MethodFirebase.empty);
            }
            else
            {
                DebugLogSend.Log(PV_category_search_results_HIT0_show, null, MethodBraze.empty, MethodFirebase.logEvent);
                DebugLogSend.Log(PV_category_search_results_HIT0, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
            }
        }
        /// <summary>
        /// カテゴリートップ用
        /// </summary>
        public async Task SetData(CAT01_CategoryViewModel.CategoryItem item, CAT02_SearchResultPageViewModel ViewModel, bool isWithNarrow, bool reSet)
        {
            // The indicator is turned off on every exit from this method: each early return, the
            // null-response path and the catch all reach a line that sets it to false.
            ViewModel.IsIndicatorActive = true;
            ViewModel.CategoryItem = item;
            WA0360Request request = new WA0360Request();
            try
            {
                // The user fields are forced out of their nullable types. A missing userItem or
                // field throws here, and the catch below then closes the page.
                request.User_id = (long)App.Instance.userItem!.User_id!;
                request.Brand_id = (int)App.Instance.userItem!.Brand_id!;
                request.Kiki_cd = (int)App.Instance.userItem!.Kiki_cd!;
                if (item != null)
                {
                    request.Category = (int)item.CategoryID;
                }
                // A SubCategory_id of 0 means no subcategory was chosen, so the field is sent as
                // null rather than "0".
                request.Subcategory_pack = ViewModel.narrowDownConditions.SubCategory_id == 0 ? null : ViewModel.narrowDownConditions.SubCategory_id.ToString();
                if (!string.IsNullOrWhiteSpace(ViewModel.narrowDownConditions.shiborikomi_cd_pack))
                {
                    request.Shiborikomi_cd_pack = ViewModel.narrowDownConditions.shiborikomi_cd_pack; //4
                }
                if (!string.IsNullOrWhiteSpace(ViewModel.narrowDownConditions.shiborikomi_g_pack))
                {
                    request.Shiborikomi_g_pack = ViewModel.narrowDownConditions.shiborikomi_g_pack; //5
                }
                if (ViewModel.narrowDownConditions.Ken_cd != 0)
                {
                    request.Ken_cd = ViewModel.narrowDownConditions.Ken_cd;
                }
                // The district code is zero-padded to four digits, so 7 becomes "0007". A value of
                // 0 means no district and is sent as null.
                request.District_cd_pack = ViewModel.narrowDownConditions.District_cd == 0 ? null : ViewModel.narrowDownConditions.District_cd.ToString("D4");
                // A local_cd of "0" means no selection and becomes null. Any other value,
                // including null, is passed through unchanged.
                request.Local_cd = ViewModel.narrowDownConditions.local_cd == "0" ? null : ViewModel.narrowDownConditions.local_cd;
                // Results are paged 100 at a time, starting after the stored count. For example, a
                // stored count of 100 requests items from 101, and a successful call then stores
                // the last returned Seq_no, so the next call continues after it.
                request.Seq_no_from = Settings.GetStartCount() + 1;
                request.Count = 100;
                NetworkResult<WA0360Response>? response = await Network.WA0360PostAsync(request);
                if (response != null)
                {
                    WA0360Response resultdata = response.DeserializedObject;
                    // A non-zero Error_code changes the UI only when reSet is true. With
                    // narrowing, the list is cleared and the button stays visible; without
                    // narrowing, the button is hidden and the old list is left as it is. The code
                    // is recorded as "WA0360_<code>" in either case.
                    if (resultdata.Error_code != 0)
                    {
                        if (reSet)
                        {
                            if (isWithNarrow)
                            {
                                ViewModel.ResultList.Clear();
                                ViewModel.IsButtonShow = true;
                            }
                            else
                            {               
                                ViewModel.IsButtonShow = false;
                            }              
                            ViewModel.isSearchResultShow = false;
                            ViewModel.IsNoGoodsTextShow = true;
                            sendMessage(ViewModel , false);
                        }

                        Settings.SetCloseErrorCode($"WA0360_{resultdata.Error_code}");
                        ViewModel.IsIndicatorActive = false;
                        return;
                    }
                    // A response that fails IsValid is shown as RCAPI_025 in an awaited alert. The
                    // page is closed only after the user dismisses it.
                    if (!resultdata.IsValid())
                    {
                        //エラー
                        await AlertDialog.DisplayAlert(null,
                                                        Translator.Instance["RCAPI_025"],
                                                        Translator.Instance["btn_close"]);
                        Settings.SetCloseErrorCode("RCAPI_025");
                        ClosePage();
                        ViewModel.IsIndicatorActive = false;
                        return;
                    }

                    //ステータスが200かつエラーコード0
                    Log.Trace("ステータス=200かつエラーコード=0の場合");
                    ViewModel.Values = resultdata.Values;
                    // Values must be non-empty and its last Seq_no must be set. Otherwise this
                    // line throws, and the catch closes the page.
                    Settings.SetStartCount((int)resultdata.Values.Last().Seq_no!);
                    // Without reSet the new page is appended to the existing rows, which is how
                    // further pages are loaded onto the same list.
                    if (ViewModel.ResultList.Count != 0 & reSet)
                    {
                        ViewModel.ResultList.Clear();
                    }

                    // When narrowing is active, only products with Copon_flag "1" and/or
                    // Shohin_status "0" are kept, depending on which options are switched on.
                    // Values itself keeps the unfiltered page.
                    if (!isWithNarrow)
                    {
                        ViewModel.ResultList.AddRange(ViewModel.Values);
                    }
                    else
                    {                   
                        List<ProductResult> productList = ViewModel.Values;
                        if (ViewModel.narrowDownConditions.isOnlyShowProductCanBeUsedNow)
                        {
                            productList = productList.FindAll(delegate (ProductResult a) { return a.Copon_flag.Equals("1"); });
                        }
                        if (ViewModel.narrowDownConditions.isOnlyShowProductAcceptingNow)
                        {
                            productList = productList.FindAll(delegate (ProductResult a) { return a.Shohin_status.Equals("0"); });
                        }
                        ViewModel.ResultList.AddRange(productList);  //show filter data while isSearchWithNarrow
                    }                 

                    // The count includes rows from earlier pages when appending, so the zero-hit
                    // state appears only when nothing at all is shown.
                    if (ViewModel.ResultList.Count == 0)
                    {
                        sendMessage(ViewModel, false);
                        ViewModel.isSearchResultShow = false;
                        ViewModel.IsNoGoodsTextShow = true;
                        ViewModel.IsIndicatorActive = false;
                        return;
                    }
                    else
                    {
                        sendMessage(ViewModel, true);
                        ViewModel.IsNoGoodsTextShow = false;
                        ViewModel.isShowSugest = false;
                        ViewModel.isSearchResultShow = true;
                    }

                }
                else
                {
                    // A null network result closes the page. Control then falls through to clear
                    // the indicator.
                    ClosePage();
                }
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
                ClosePage();
            }

            ViewModel.IsIndicatorActive = false;
        }

        /// <summary>
        /// Keyword search version of SetData. Page_num is the stored current page plus one, and the
        /// result is handled in the delegate that keywordSearchCommon is given together with the
        /// "CAT02" screen name.
        /// </summary>
        public async Task SetSearchData(CAT01_CategoryViewModel.CategoryItem item, CAT02_SearchResultPageViewModel ViewModel, string keyWord, bool reSet = false)
        {
            ViewModel.IsIndicatorActive = true;
            KeywordSearchConditions item_Request = new KeywordSearchConditions()
            {
                Brand_id = App.Instance.userItem!.Brand_id.ToString(),
                Fre_kbn = App.Instance.userItem!.Fre_kbn,
                Kiki_cd = App.Instance.userItem!.Kiki_cd.ToString(),
                Keyword = keyWord,
                Search_time = DateTime.Now.ToString("yyyyMMddHHmmsss"),
                Page_num = Settings.GetCurrentPage() + 1
            };
            if (item != null)
                item_Request.Ctgr_id = item.CategoryID.ToString();
            item_Request.Sub_ctgr_id = ViewModel.narrowDownConditions.SubCategory_id == 0 ? null : ViewModel.narrowDownConditions.SubCategory_id.ToString();
            // Without a category the narrowing code pack is an empty string. With a category it is
            // built by getSmallshibcd.
            item_Request.Shiborikomi_cd_pack = item == null ? "" : getSmallshibcd(item, ViewModel);
            if (ViewModel.narrowDownConditions.Ken_cd != 0)
            {
                item_Request.Ken_cd = ViewModel.narrowDownConditions.Ken_cd.ToString();
            }
            item_Request.District_cd = ViewModel.narrowDownConditions.District_cd == 0 ? null : ViewModel.narrowDownConditions.District_cd.ToString("D4");
            item_Request.Local_cd = ViewModel.narrowDownConditions.local_cd == "0" ? null : ViewModel.narrowDownConditions.local_cd;

            await keywordSearchCommon(delegate (SearchCommonResult response)
            {
                try
                {
                    if (response != null)
                    {
                        // Any non-OK status sends an error log. An alert with the server message
                        // appears only if the status is not 400, 403 or 500, the body Status is
                        // not "99", and the error code is not E0001, E0002, E0003 or E9999.
                        // Processing then continues with whatever items came back.
                        if (!response.searchResultPost.HttpStatusCode.Equals(HttpStatusCode.OK))
                        {
                            ErrorLogSend.Log(App.Instance.deviceID, "1", ErrorLogSend.GetCrashlogBody("CAT02", response.searchResultPost.DeserializedObject.Error_Info.Message));
                            if (!response.searchResultPost.HttpStatusCode.Equals(HttpStatusCode.BadRequest))
                            {
                                if (!response.searchResultPost.HttpStatusCode.Equals(HttpStatusCode.Forbidden))
                                {
                                    if (!response.searchResultPost.HttpStatusCode.Equals(HttpStatusCode.InternalServerError))
                                    {
                                        if (!response.searchResultPost.DeserializedObject.Status.Equals("99") &&
                                        !response.searchResultPost.DeserializedObject.Error_Info.Code.Equals("E0001") &&
                                        !response.searchResultPost.DeserializedObject.Error_Info.Code.Equals("E0002") &&
                                        !response.searchResultPost.DeserializedObject.Error_Info.Code.Equals("E0003") &&
                                        !response.searchResultPost.DeserializedObject.Error_Info.Code.Equals("E9999"))
                                        {
                                            Settings.SetCloseErrorCode(response.searchResultPost.DeserializedObject.Error_Info.Code == null ? "" : response.searchResultPost.DeserializedObject.Error_Info.Code);
                                            AlertDialog.DisplayAlert(null, response.searchResultPost.DeserializedObject.Error_Info.Message, Translator.Instance["btn_close"]);
                                        }
                                    }
                                }
                            }
                        }
                        // WA0350 error 1000 shows RCAPI_031 and any other non-zero code shows
                        // RCAPI_025. These alerts are not awaited, so the list is still filled
                        // below.
                        if (response.WA0350Result != null)
                        {
                            if (response.WA0350Result.Error_code == 1000)
                            {
                                Settings.SetCloseErrorCode($"{response.WA0350Result.Error_code}");
                                AlertDialog.DisplayAlert(null, Translator.Instance["RCAPI_031"], Translator.Instance["btn_close"]);
                            }
                            else if (response.WA0350Result.Error_code != 0)
                            {
                                Settings.SetCloseErrorCode($"{response.WA0350Result.Error_code}");
                                AlertDialog.DisplayAlert(null, Translator.Instance["RCAPI_025"], Translator.Instance["btn_close"]);
                            }
                        }
                        ViewModel.Values = response.searchResultItems;
                        // The page numbers returned here become the base for the next call's
                        // Page_num.
                        Settings.SetCurrentPage(response.currentPage);
                        Settings.SetTotalPage(response.totalPage);

                        App.Instance.commonResults.Add(response);
                        ViewModel.IsButtonShow = true;
                        if (reSet)
                        {
                            ViewModel.ResultList.Clear();
                        }
                        // The narrowing choice is read from the view model's isSearchWithNarrow
                        // property, not passed in as it is for SetData.
                        if (!ViewModel.isSearchWithNarrow)
                        {
                            ViewModel.ResultList.AddRange(ViewModel.Values);
                        }
                        else
                        {
                            List<ProductResult> productList = ViewModel.Values;
                            if (ViewModel.narrowDownConditions.isOnlyShowProductCanBeUsedNow)
                            {
                                productList = productList.FindAll(delegate (ProductResult a) { return a.Copon_flag.Equals("1"); });
                            }
                            if (ViewModel.narrowDownConditions.isOnlyShowProductAcceptingNow)
                            {
                                productList = productList.FindAll(delegate (ProductResult a) { return a.Shohin_status.Equals("0"); });
                            }
                            ViewModel.ResultList.AddRange(productList);
                        }
                        if(ViewModel.ResultList.Count == 0)
                        {
                            ViewModel.IsNoGoodsTextShow= true;
                            sendMessage(ViewModel, false);
                        }
                        else
                        {
                            ViewModel.IsNoGoodsTextShow= false;
                            sendMessage(ViewModel, true);
                        }
                    }
                    // The indicator is cleared on the main thread because this delegate may run
                    // elsewhere. The catch clears it directly.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ViewModel.IsIndicatorActive = false;
                    });
                }
                catch (Exception e)
                {
                    Log.Debug($"{e}");
                    ViewModel.IsIndicatorActive = false;
                }
            }, item_Request, "CAT02");


        }
        /// <summary>
        /// For the gourmet category it joins one "sub|code" pair per selected gourmet name, using
        /// "-" between pairs. For example, GurumeSubCategory_id 5 and names with codes 12 and 34
        /// give "5|012-5|034", and an empty selection gives "". For other categories it returns
        /// "category-subcategory" when a district is set, such as "20-3", and the category ID alone
        /// otherwise.
        /// </summary>
        public string getSmallshibcd(CAT01_CategoryViewModel.CategoryItem item, CAT02_SearchResultPageViewModel ViewModel)
        {
            string smallshibcdStr = "";
            if (item.CategoryID == GourmetCtgyID)
            {
                for (int i = 0; i < ViewModel.narrowDownConditions.GuRuMeCategoryList.Count; i++)
                {
                    string gurumeCd = getGurumeIdByName(ViewModel, ViewModel.narrowDownConditions.GuRuMeCategoryList[i]);
                    int gurumeSubCategory_id = ViewModel.narrowDownConditions.GurumeSubCategory_id;
                    if (i == 0)
                    {
                        smallshibcdStr = $"{gurumeSubCategory_id}|{gurumeCd}";
                    }
                    else
                    {
                        smallshibcdStr += $"-{gurumeSubCategory_id}|{gurumeCd}";
                    }
                }
                Log.Debug("smallshibcdStr == " + smallshibcdStr);
            }
            else
            {
                string config = "";
                if (ViewModel.narrowDownConditions.District_cd != 0)
                {
                    config = item.CategoryID.ToString() + '-' + ViewModel.narrowDownConditions.SubCategory_id.ToString();
                }
                else
                {
                    config = item.CategoryID.ToString() ?? "";
                }
                smallshibcdStr = config;
            }
            return smallshibcdStr;
        }
        /// <summary>
        /// Finds the first gourmet narrowing entry whose Shiborikomi_name equals name and returns
        /// its Ch_shiborikomi_cd prefixed with "0". A missing list or no match yields just "0".
        /// </summary>
        private string getGurumeIdByName(CAT02_SearchResultPageViewModel ViewModel, string name)
        {
            string shiborikomi_cd_temp = "";
            if (ViewModel.narrowDownConditions.gurumeShiborikomiList != null && ViewModel.narrowDownConditions.gurumeShiborikomiList.Count > 0)
            {
                Shiborikomis? shiborikomi = ViewModel.narrowDownConditions.gurumeShiborikomiList.FirstOrDefault((item) =>
                name.Equals(item.Shiborikomi_name));
                if (shiborikomi != null)
                {
                    shiborikomi_cd_temp = shiborikomi.Ch_shiborikomi_cd;
                }
            }
            return $"0{shiborikomi_cd_temp}";
        }

        /// <summary>
        /// Asks the registered category transition to close the results page with its closing
        /// animation. If no transition is registered nothing happens, and an exception is only
        /// logged.
        /// </summary>
        public void ClosePage()
        {
            try
            {
                //閉じるアニメで画面を閉じる
                var transition = App.GetTransition<CAT01_Category.ICategoryTransition>();
                transition?.SearchResultPageClose();
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
        }
    }
}
