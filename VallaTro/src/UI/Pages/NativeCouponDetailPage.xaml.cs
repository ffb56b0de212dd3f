/*
 * Shows one coupon or product detail as a Mopups popup page: it builds the benefit list and the
 * store section, and sends analytics events for views, favorites and coupon use. The constructor
 * makes the view model, starts LoadCoupon with UpdateTokutenList as its callback and wires
 * RefreshStoreData to TenPoDetailUpdate, which redraws the store section when store data changes.
 * View events are not sent on appearing but when a COUPON_DETAIL_UPDATE message reaches
 * OnAppearingSend, which also fills the category names and the favorite-count snapshot that the
 * click handlers and OnDisappearing read later. The subscription is removed in OnDisappearing, so
 * each page instance should be shown once.
 */
using Mopups.Pages;
using Mopups.Services;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using VallaTro.AppLog;
using VallaTro.AppNet.Api;
using VallaTro.DB;
using VallaTro.Models.TeldaVo;
using VallaTro.Service;
using VallaTro.UI.Views;
using VallaTro.Resx;
using AppLog = VallaTro.AppLog;

namespace VallaTro.UI.Pages;
public partial class NativeCouponDetailPage : PopupPage
{
    /// <summary>
    /// Property keys used in every analytics payload below; the same seven keys are filled from the
    /// shared category fields and from ViewModel.coupounDetail.
    /// </summary>
    private const string category_name = "cat_nm";
    private const string category_id = "category";
    private const string sub_category_name = "sub_cat_nm";
    private const string sub_category_id = "sub_category";
    private const string shohin_name = "shohin_name";
    private const string request_no = "request_no";
    private const string coupon_flg = "coupon_flg";
    /// <summary>
    /// Event names passed as the first argument of DebugLogSend.Log; the names with non-ASCII text
    /// are sent as they are.
    /// </summary>
    private const string event_PV_item_detail = "PV_item_detail";
    private const string event_EV_add_fav = "EV_add_fav";
    private const string event_EV_remove_fav = "EV_remove_fav";
    private const string event_EV_use_coupon = "EV_use_coupon";
    private const string event_EV_use_item_website = "EV_use_item_website";
    private const string event_PV_coupon = "PV_coupon";
    private const string event_PV_coupon_show = "PRO03_画面提示クーポン_申込No";
    private const string event_PV_item_detail_showin = "PRO01_商品詳細_申込No";
    private const string event_PV_item_detail_showout = "PRO02_商品詳細_申込No";
    private const string event_EV_use_coupon_website = "EV_use_coupon_website";

    /// <summary>
    /// Created once in the constructor and also set as BindingContext, so the XAML bindings and
    /// this code-behind share the same instance.
    /// </summary>
    public NativeCouponDetailViewModel ViewModel { get; set; }

    /// <summary>
    /// Count of favorite items read at the end of OnAppearingSend; OnDisappearing compares it with
    /// the current count to see whether the favorite list went from empty to non-empty or back.
    /// </summary>
    private int LikeCount = 0;
    /// <summary>
    /// Built in the constructor as a comma-terminated list of Local_cd values, e.g. codes 13 and 14
    /// give "13,14,".
    /// </summary>
    string localCd = string.Empty;
    //Firebase
    string key_appfavorite = "appfavorite";
    /// <summary>
    /// Filled by OnAppearingSend and reused by every click handler's payload; until that message
    /// arrives both names are empty strings.
    /// </summary>
    string categoryName = string.Empty;
    string SubCategoryName = string.Empty;
    /// <summary>
    /// Upper bound checked in favorite_Clicked: with 30 stored favorites adding is refused, with 29
    /// it is allowed.
    /// </summary>
    int productFavlistLimit = 30;

    public NativeCouponDetailPage(string strID, string Vc_tokuten_group_cd = null, object product = null, string categoryID = null, Action callback = null)
    {
        InitializeComponent();

        // The view model must exist before BindingContext is set and before any ViewModel property
        // below is assigned.
        ViewModel = NativeCouponDetailViewModel.NewInstance();
        this.BindingContext = ViewModel;

        ViewModel.shgrId = strID;
        // A null category becomes "", so later lookups and payloads never get a null category id.
        ViewModel.categroyId = categoryID == null ? "" : categoryID;
        ViewModel.Vc_tokuten_group_cd = Vc_tokuten_group_cd;

        // UpdateTokutenList is passed as the completion callback, so the benefit list is drawn
        // from the loaded data and not from the constructor.
        ViewModel.LoadCoupon(ViewModel.shgrId, UpdateTokutenList);
        ViewModel.RefreshStoreData += TenPoDetailUpdate;
        try
        {
            // Local codes are collected only when product is a Product; any other object or null
            // leaves localCd empty.
            if (product != null && product is Product)
            {
                foreach (Product.Shiborikomis_local shiborikomis_Local in ((Product)product).Local_cds)
                {
                    localCd = localCd + shiborikomis_Local.Local_cd + ",";
                }
            }

            //2024/04/17 shgrIDをCloseに渡す為に変更。
            Settings.SetCloseShgrid(ViewModel.shgrId);
            // The shgrId and group code are stored in Settings so they can be read elsewhere after
            // this page closes.
            Settings.SetCloseGroupCd(ViewModel.Vc_tokuten_group_cd);
            // The handler runs OnAppearingSend each time a NativeCouponDetailModel sends
            // COUPON_DETAIL_UPDATE; it is removed in OnDisappearing.
            MessagingCenter.Subscribe<NativeCouponDetailModel>(this, MessengerKeys.COUPON_DETAIL_UPDATE,
                (sender =>
                {
                    OnAppearingSend();
                })
            );
        }
        catch (Exception e)
        {
            AppLog.Log.Debug($"{e}");
        }

        // The callback runs last, after the view model and subscriptions are set up, and it still
        // runs if the try block above threw.
        if (callback != null)
        {
            callback();
        }
    }

    public void LinkClicked(string url)
    {
        ViewModel.LinkClicked(url);
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Sets the Android soft-keyboard mode to pan for the whole application, not only for this
        // page.
        Microsoft.Maui.Controls.Application.Current.On<Microsoft.Maui.Controls.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Pan);
    }

    protected async override void OnDisappearing()
    {
        base.OnDisappearing();
        // OnDisappearing is async void, so the code after this await runs after the page has
        // already started closing, and exceptions here are not caught.
        List<TB_PRODUCT_FAV_ITEM> likeItem = await App.DataBase.GetProductFav();
        // Only a change across zero triggers the user-attribute update: e.g. LikeCount 0 and now 1
        // item, or LikeCount 2 and now 0. A change from 3 to 5 sends nothing.
        if (this.LikeCount == 0 && likeItem.Count > 0)
        {
            // Marks the "favnum" value as needing to be sent before the attribute is pushed.
            await App.DataBase.UpdateTbUserSendFlg("favnum", "1");
            Dictionary<string, string> properties = new Dictionary<string, string>()
            {
                {key_appfavorite,  new AppLog.ErrorLogSend.GetEventlogBody("", "", await App.DataBase.GetProductFav()).IsLikedRegisted ?? ""},
            };

            // Sent only as a Braze custom user attribute and a Firebase user property, not as an
            // event.
            AppLog.DebugLogSend.Log(keyValuePairs: properties, methodBraze: MethodBraze.setCustomUserAttribute, methodFirebase: MethodFirebase.userprofile);
        }
        else if (this.LikeCount > 0 && likeItem.Count == 0)
        {
            await App.DataBase.UpdateTbUserSendFlg("favnum", "1");
            Dictionary<string, string> properties = new Dictionary<string, string>()
            {
                {key_appfavorite,  new AppLog.ErrorLogSend.GetEventlogBody("", "", await App.DataBase.GetProductFav()).IsLikedRegisted ?? ""},
            };

            AppLog.DebugLogSend.Log(keyValuePairs: properties, methodBraze: MethodBraze.setCustomUserAttribute, methodFirebase: MethodFirebase.userprofile);
        }
        Microsoft.Maui.Controls.Application.Current.On<Microsoft.Maui.Controls.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Pan);
        // Unsubscribing happens after the awaits above, so an update message that arrives during
        // them still reaches OnAppearingSend.
        MessagingCenter.Unsubscribe<NativeCouponDetailModel>(this, MessengerKeys.COUPON_DETAIL_UPDATE);

        // Clears the map-tap flag so the next detail page is not treated as opened from the map.
        if (App.Instance.MapProductapped)
        {
            App.Instance.MapProductapped = false;
        }
    }

    public void UpdateTokutenList()
    {
        try
        {
            // When TokutenList is empty nothing is cleared, so any earlier content in xTokutenList
            // stays on screen.
            if (ViewModel.TokutenList.Count > 0)
            {
                xTokutenList.Children.Clear();
                StackLayout stackLayout = new StackLayout()
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0
                };
                // Collects the GridWidth of every benefit cell so that all cells can be given one
                // common column width below.
                var gridWidths = new List<double>();
                for (var i = 0; i < ViewModel.TokutenList.Count; i++)
                {
                    // Each group gets a title row, then one cell per benefit in that group; groups
                    // with no benefits show only the title.
                    TokutenTitleView tokutenTitleView = new TokutenTitleView(ViewModel.TokutenList[i].productCouponName);

                    tokutenTitleView.HeightRequest = 41;

                    stackLayout.Children.Add(tokutenTitleView);

                    if (ViewModel.TokutenList[i].tokutens.Count > 0)
                    {
                        for (var j = 0; j < ViewModel.TokutenList[i].tokutens.Count; j++)
                        {
                            TokutenCellView topCell = new TokutenCellView(ViewModel.TokutenList[i].tokutens[j]);
                            topCell.MinimumHeightRequest = 41;
                            stackLayout.Children.Add(topCell);
                            gridWidths.Add(topCell.GridWidth.Value);
                        }
                    }
                }
                if (gridWidths.Count > 0)
                {
                    GridLength gl;
                    // A width value of 1 anywhere switches every cell to a star column; otherwise
                    // the widest absolute value is used. E.g. widths [0, 80, 120] give an absolute
                    // width of 120, and [0, 1, 80] give Star.
                    if (gridWidths.Contains(1))
                    {
                        gl = GridLength.Star;
                    }
                    else
                    {
                        gl = new GridLength(gridWidths.Max());
                    }

                    foreach (View view in stackLayout.Children)
                    {
                        if (view is TokutenCellView)
                        {
                            // Cells whose width value is 0 keep that width and are not widened to
                            // the common value.
                            if (((TokutenCellView)view).GridWidth.Value != 0)
                                ((TokutenCellView)view).GridWidth = gl;
                        }
                    }
                }

                BoxView boxView = new BoxView
                {
                    BackgroundColor = Colors.LightGray,
                    HeightRequest = 1,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };


                // A 1-unit light gray line is added after the last benefit row to close the list.
                stackLayout.Children.Add(boxView);
                xTokutenList.Children.Add(stackLayout);
            }
        }
        catch (Exception e)
        {
            AppLog.Log.Debug($"{e}");
        }
    }

    /// <summary>
    /// async void, called only from the COUPON_DETAIL_UPDATE handler; it assumes coupounDetail is
    /// already loaded, and any null access is caught and logged.
    /// </summary>
    async void OnAppearingSend()
    {
        try
        {
            categoryName = await App.DataBase.GetCategoryNameById(ViewModel.categroyId);
            // When the sub-category is empty the name is not looked up and SubCategoryName keeps
            // its previous value, which is initially "".
            if (!string.IsNullOrEmpty(ViewModel.coupounDetail.SubCategory))
            {
                SubCategoryName = await App.DataBase.GetTbSubCategoryNameAsync(ViewModel.coupounDetail.SubCategory);
            }
            // The general view event goes to Braze only; the inside/outside event below goes to
            // Firebase only, so each view produces one event per service.
            AppLog.DebugLogSend.Log(event_PV_item_detail, new Dictionary<string, string>
            {
                { category_name, categoryName },
                { category_id , ViewModel.categroyId },
                { sub_category_id , ViewModel.coupounDetail.SubCategory },
                { sub_category_name , SubCategoryName },
                { shohin_name , ViewModel.coupounDetail.Shohin_name },
                { request_no , ViewModel.coupounDetail.Request_no },
                { coupon_flg , ViewModel.coupounDetail.Coupon_flg }
            },
            methodBraze: MethodBraze.logCustomEvent,
            methodFirebase: MethodFirebase.empty);
            // IsOutsideProduct decides which of the two Firebase view events is sent; the payload
            // is the same in both.
            if (ViewModel.IsOutsideProduct)
            {
                AppLog.DebugLogSend.Log(event_PV_item_detail_showout, new Dictionary<string, string>
                {
                    { category_name, categoryName },
                    { category_id , ViewModel.categroyId },
                    { sub_category_id , ViewModel.coupounDetail.SubCategory },
                    { sub_category_name , SubCategoryName },
                    { shohin_name , ViewModel.coupounDetail.Shohin_name },
                    { request_no , ViewModel.coupounDetail.Request_no },
                    { coupon_flg , ViewModel.coupounDetail.Coupon_flg }
                },
                methodBraze: MethodBraze.empty,
                methodFirebase: MethodFirebase.logEvent);
            }
            else
            {
                AppLog.DebugLogSend.Log(event_PV_item_detail_showin, new Dictionary<string, string>
                {
                    { category_name, categoryName },
                    { category_id , ViewModel.categroyId },
                    { sub_category_id , ViewModel.coupounDetail.SubCategory },
                    { sub_category_name , SubCategoryName },
                    { shohin_name , ViewModel.coupounDetail.Shohin_name },
                    { request_no , ViewModel.coupounDetail.Request_no },
                    { coupon_flg , ViewModel.coupounDetail.Coupon_flg }
                },
                methodBraze: MethodBraze.empty,
                methodFirebase: MethodFirebase.logEvent);
            }

            // Saves the resolved category name, which is "" if the lookup returned nothing.
            Settings.SetLastUsedCouponCategory(categoryName);
            List<TB_PRODUCT_FAV_ITEM> likeItem = await App.DataBase.GetProductFav();
            // Snapshot for OnDisappearing; it is taken only here, so if the message never arrives
            // LikeCount stays 0.
            this.LikeCount = likeItem.Count;
        }
        catch (Exception e)
        {
            AppLog.Log.Debug($"{e}");
        }
    }

    async void nativeCouponDetailButton_Clicked(object sender, EventArgs e)
    {
        try
        {
            // With no registered transition the ?. skips navigation, but the event below is still
            // logged.
            App.GetTransition<INativeCouponDetailPageTransition>()?.CouponDetailToRecipe(ViewModel.coupounDetail.Shohin_riyo_url);
            AppLog.DebugLogSend.Log(event_EV_use_item_website, new Dictionary<string, string>
            {
                { category_name , categoryName },
                { category_id , ViewModel.categroyId },
                { sub_category_id , ViewModel.coupounDetail.SubCategory },
                { sub_category_name , SubCategoryName },
                { shohin_name , ViewModel.coupounDetail.Shohin_name },
                { request_no , ViewModel.coupounDetail.Request_no },
                { coupon_flg , ViewModel.coupounDetail.Coupon_flg }
            },
            methodBraze: MethodBraze.logCustomEvent,
            methodFirebase: MethodFirebase.logEvent);
        }
        catch (Exception ex)
        {
            AppLog.Log.Debug($"{ex}");
        }
    }

    async void UseCouponButton_Clicked(object sender, EventArgs e)
    {
        try
        {
            // The use event is logged before the popup opens, so it is recorded even if PushAsync
            // fails.
            AppLog.DebugLogSend.Log(event_EV_use_coupon, new Dictionary<string, string>
            {
                { category_name, categoryName },
                { category_id , ViewModel.categroyId },
                { sub_category_id , ViewModel.coupounDetail.SubCategory },
                { sub_category_name , SubCategoryName },
                { shohin_name , ViewModel.coupounDetail.Shohin_name },
                { request_no , ViewModel.coupounDetail.Request_no },
                { coupon_flg , ViewModel.coupounDetail.Coupon_flg }
            },
            methodBraze: MethodBraze.logCustomEvent,
            methodFirebase: MethodFirebase.logEvent);
            // The two events below are sent only after PushAsync completes; if it throws, neither
            // is logged.
            await MopupService.Instance.PushAsync(new UseCouponPopUp(ViewModel.coupounDetail.Coupon_url));
            // Sent to Firebase only and with no properties.
            AppLog.DebugLogSend.Log(event_PV_coupon_show,
                keyValuePairs: null,
                methodBraze: MethodBraze.empty,
                methodFirebase: MethodFirebase.logEvent);

            // Sent to Braze only with the full payload.
            AppLog.DebugLogSend.Log(event_PV_coupon, new Dictionary<string, string>
            {
                { category_name, categoryName },
                { category_id , ViewModel.categroyId },
                { sub_category_id , ViewModel.coupounDetail.SubCategory },
                { sub_category_name , SubCategoryName },
                { shohin_name , ViewModel.coupounDetail.Shohin_name },
                { request_no , ViewModel.coupounDetail.Request_no },
                { coupon_flg , ViewModel.coupounDetail.Coupon_flg },
            },
            methodBraze: MethodBraze.logCustomEvent,
            methodFirebase: MethodFirebase.empty);
        }
        catch (Exception ex)
        {
            AppLog.Log.Debug($"{ex}");
        }
    }

    async void showCouponSite_Cliked(object sender, EventArgs e)
    {
        try
        {
            // Opens the same Shohin_riyo_url as nativeCouponDetailButton_Clicked; only the logged
            // event name differs.
            App.GetTransition<INativeCouponDetailPageTransition>()?.CouponDetailToRecipe(ViewModel.coupounDetail.Shohin_riyo_url);
            AppLog.DebugLogSend.Log(event_EV_use_coupon_website, new Dictionary<string, string>
            {
                { category_name , categoryName },
                { category_id , ViewModel.categroyId },
                { sub_category_id , ViewModel.coupounDetail.SubCategory },
                { sub_category_name , SubCategoryName },
                { shohin_name , ViewModel.coupounDetail.Shohin_name },
                { request_no , ViewModel.coupounDetail.Request_no },
                { coupon_flg , ViewModel.coupounDetail.Coupon_flg }
            },
            methodBraze: MethodBraze.logCustomEvent,
            methodFirebase: MethodFirebase.logEvent);
        }
        catch (Exception ex)
        {
            AppLog.Log.Debug($"{ex}");
        }
    }

    async void favorite_Clicked(object sender, EventArgs e)
    {
        try
        {
            // The current isFavorite value picks the branch; the flag itself is flipped only once,
            // at the end, after the view model call and the log succeed.
            if (ViewModel.isFavorite)
            {
                ViewModel.setUnFavorite();
                AppLog.DebugLogSend.Log(event_EV_remove_fav, new Dictionary<string, string>
                {
                    { category_name, categoryName },
                    { category_id , ViewModel.categroyId },
                    { sub_category_id , ViewModel.coupounDetail.SubCategory },
                    { sub_category_name , SubCategoryName },
                    { shohin_name , ViewModel.coupounDetail.Shohin_name },
                    { request_no , ViewModel.coupounDetail.Request_no },
                    { coupon_flg , ViewModel.coupounDetail.Coupon_flg }
                },
                methodBraze: MethodBraze.logCustomEvent,
                methodFirebase: MethodFirebase.logEvent);
            }
            else
            {
                // The limit counts all stored favorites, not only this coupon's group: at 30 or
                // more the alert is shown, the error code is saved and the flag is left unchanged.
                if ((await App.DataBase.GetProductFav()).Count >= productFavlistLimit)
                {
                    await AlertDialog.DisplayAlert(null, Translator.Instance["RCAPI_021"], Translator.Instance["btn_close"]);
                    Settings.SetCloseErrorCode("RCAPI_021");
                    return;
                }
                ViewModel.setFavorite();
                AppLog.DebugLogSend.Log(event_EV_add_fav, new Dictionary<string, string>
                {
                    { category_name , categoryName },
                    { category_id , ViewModel.categroyId },
                    { sub_category_id , ViewModel.coupounDetail.SubCategory },
                    { sub_category_name , SubCategoryName },
                    { shohin_name , ViewModel.coupounDetail.Shohin_name },
                    { request_no , ViewModel.coupounDetail.Request_no },
                    { coupon_flg , ViewModel.coupounDetail.Coupon_flg }
                },
                methodBraze: MethodBraze.logCustomEvent,
                methodFirebase: MethodFirebase.logEvent);
            }
            // An exception above skips this line, so isFavorite keeps its old value when
            // setFavorite, setUnFavorite or logging throws.
            ViewModel.isFavorite = !ViewModel.isFavorite;
        }
        catch (Exception ex)
        {
            AppLog.Log.Debug($"{ex}");
        }
    }

    /// <summary>
    /// Chooses one of three store display modes, in priority order: area names (mode 3), three or
    /// more stores grouped by prefecture code (mode 2), or one or two stores listed directly (mode
    /// 1). With no areas and no stores, visibility is not changed.
    /// </summary>
    public void TenPoDetailUpdate(Object sender, EventArgs e)
    {
        try
        {
            if (ViewModel.storeDetailList.Nm_areas != null && ViewModel.storeDetailList.Nm_areas.Count > 0)
            {
                TemPoDetailMode1.IsVisible = false;
                TemPoDetailMode2.IsVisible = false;
                TemPoDetailMode3.IsVisible = true;
                var tempArea = "";
                // Joins area names with "/" and then removes the leading slash: areas A and B give
                // "/A/B", then "A/B".
                foreach (WA0330Response.area nm_area in ViewModel.storeDetailList.Nm_areas)
                {
                    tempArea = tempArea + "/" + nm_area.Vc_area_nm;
                }
                if (tempArea.Length > 0)
                {
                    tempArea = tempArea.Remove(0, 1);
                }

                ViewModel.AreaNames = tempArea;
            }
            else if (ViewModel.storeDetailList.Values.Count >= 3)
            {
                TemPoDetailMode1.IsVisible = false;
                TemPoDetailMode2.IsVisible = true;
                TemPoDetailMode3.IsVisible = false;
                // Groups stores by Ken_cd as a string; these keys must match the AreaID that
                // AreaSelectListView_ItemTapped looks up.
                var storeMap = new Dictionary<string, List<Models.TeldaVo.Tempo>>();
                foreach (var value in ViewModel.storeDetailList.Values)
                {

                    if (storeMap.ContainsKey(value.Ken_cd.ToString()))
                    {
                        storeMap[value.Ken_cd.ToString()].Add(value);
                    }
                    else
                    {
                        storeMap[value.Ken_cd.ToString()] = new List<Models.TeldaVo.Tempo>();
                        storeMap[value.Ken_cd.ToString()].Add(value);
                    }
                }
                ViewModel.StoreMap = storeMap;
                // Called after StoreMap is set, so the area list is built from the new grouping.
                ViewModel.CategoryListUpdate();
            }
            else if (ViewModel.storeDetailList.Values.Count > 0)
            {
                TemPoDetailMode1.IsVisible = true;
                TemPoDetailMode2.IsVisible = false;
                TemPoDetailMode3.IsVisible = false;
                // Mode 1 clears and rebuilds its views each time, so repeated refreshes do not add
                // duplicate rows.
                TemPoDetailMode1View.Children.Clear();
                foreach (var value in ViewModel.storeDetailList.Values)
                {
                    TemPoDetailMode1View.Children.Add(new AreaTenpoView(value, ViewModel));
                }
            }
        }
        catch (Exception exception)
        {
            // Logged at Error level, unlike the other handlers in this page, which log at Debug
            // level.
            AppLog.Log.Error(exception.ToString());
        }
    }

    private void AreaSelect_Tapped(object sender, EventArgs e)
    {
        try
        {
            // Toggles between the area list and the guide text; one of the two is visible at any
            // time.
            if (!AreaSelectListView.IsVisible)
            {
                AreaSelectListView.IsVisible = true;
                guideText.IsVisible = false;
            }
            else
            {
                AreaSelectListView.IsVisible = false;
                guideText.IsVisible = true;
            }
            // Any open or closed toggle clears the shown stores and resets the label to the
            // placeholder text, so the user must pick an area again.
            TemPoDetailMode2View.Children.Clear();
            if (!ViewModel.SelectAreaName.Equals("都道府県を選択"))
            {
                ViewModel.SelectAreaName = "都道府県を選択";
            }

        }
        catch (Exception exception)
        {
            AppLog.Log.Debug($"{exception}");
        }

    }

    private void AreaSelectListView_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        try
        {
            TemPoDetailMode2View.Children.Clear();
            // The tapped item is cast to AreaItems; any other item type throws and is logged.
            var item = (AreaItems)e.Item;
            ViewModel.SelectAreaName = item.AreaNames;

            // A missing AreaID key throws KeyNotFoundException, which is caught and logged,
            // leaving the store list empty.
            foreach (Tempo value in ViewModel.StoreMap[item.AreaID])
            {

                TemPoDetailMode2View.Children.Add(new AreaTenpoView(value, ViewModel));

            }
            // Clearing SelectedItem removes the row highlight after the tap.
            AreaSelectListView.SelectedItem = null;
            // Toggles the list, which hides it here because it was visible when the item was
            // tapped.
            AreaSelectListView.IsVisible = !AreaSelectListView.IsVisible;
        }
        catch (Exception exception)
        {
            AppLog.Log.Debug($"{exception}");
        }
    }

    /// <summary>
    /// Sets the toolbar to pop-up mode; the caller uses this when the page is shown as a popup.
    /// </summary>
    public void SetIsPopup()
    {
        xToolbar.IsPopUp = true;
    }
}
