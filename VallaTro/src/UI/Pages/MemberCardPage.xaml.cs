/*
 * Shows nearby products on a map view with a swipeable carousel beneath it, keeps the two in step,
 * and sends analytics events when the map is shown, location access is answered or a product is
 * opened. OnAppearing subscribes to map messages and then either reuses the view model's product
 * list or calls DataOnAppear. DataOnAppear checks location permission, loads products through the
 * view model and binds the carousel. OnDisappearing tears this down unless a flag on App.Instance
 * shows the user is only stepping away to a detail or menu screen. The nullable mapTapped and
 * isReloadTapped fields stop carousel moves made by code from being pushed back to the map, and
 * App.Instance fields carry state between visits.
 */
using VallaTro.AppLog;
using VallaTro.AppNet.Api;
using VallaTro.Resx;
using VallaTro.UI.Views;
using Mopups.Services;
using Mopups.Pages;
using Newtonsoft.Json;
using VallaTro.Service;

namespace VallaTro.UI.Pages;

public partial class MemberCardPage : ContentPage
{

    /// <summary>
    /// Guards Search_Tapped against a second tap while the filter popup is being pushed.
    /// </summary>
    bool isClicked = false;
    /// <summary>
    /// Serves as the binding context and holds ProductList, the selected category and MapLoadFail,
    /// which all handlers read and write.
    /// </summary>
    MemberCardViewModel viewModel = new MemberCardViewModel();
    /// <summary>
    /// Holds the carousel item captured before filtering or a reload.
    /// </summary>
    LocationProduct wkCurrentItem = new LocationProduct();
    bool isReloadTapped = false;

    /// <summary>
    /// Three states: null before the first CurrentItemChanged, which only sets it to false; true
    /// while code is moving the carousel, so the map is left alone; false when user swipes should
    /// switch the highlighted map icon.
    /// </summary>
    bool?  mapTapped = null;

    //BRAZE______________________________
    const string event_PV_map_show = "NEI01_近くの特典";

    /// <summary>
    /// Event names and property keys below are passed to DebugLogSend.Log; each call chooses which
    /// of the Braze and Firebase methods it uses.
    /// </summary>
    const string event_PV_map = "PV_map";

    /// <summary>
    /// Keys of the property dictionary sent with event_EV_map_search_results in Product_Tapped.
    /// </summary>
    const string category_name = "cat_nm";

    const string category_id = "category";

    const string sub_category_name = "sub_cat_nm";

    const string sub_category_id = "sub_category";

    const string shohin_name = "shohin_name";

    const string request_no = "request_no";

    const string coupon_flg = "coupon_flg";

    const string event_EV_map_search_results = "EV_map_search_results"; 

    const string event_PV_location_auth_show = "NEI01_位置情報許可";

    const string event_PV_location_auth = "PV_location_auth";

    const string event_EV_location_auth = "EV_location_auth";

    /// <summary>
    /// Key and its two values for the permission state logged by SendMessage.
    /// </summary>
    const string key_position_auth = "position_auth";

    const string able_location_auth = "許可する";

    const string unable_location_auth = "許可しない";

    //BRAZE_END______________________________

    public MemberCardPage()
    {
        InitializeComponent();

        this.BindingContext = viewModel;
        // Gives the view model the map view and a callback, so view model code can reach them
        // directly.
        viewModel.lanbeVoMapView = xMapView;
        viewModel.disableSelectButton = this.DisableSelectButton;
        // With looping off, carousel positions match ProductList indexes, so ScrollTo(0) reaches
        // the first product.
        xCarouselView.Loop = false;

        // On Android the map is sized to the raw display height, and the toolbar is raised above
        // the map layout by ZIndex so the map does not cover it.
        if(DeviceInfo.Current.Platform == DevicePlatform.Android)
        {
            var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            xMapView.HeightRequest = mainDisplayInfo.Height;
            xToolbar.ZIndex = 1;
            xMapLayout.ZIndex = 0;
        }
    }

    /// <summary>
    /// 画面起動時
    /// </summary>
    protected override void OnAppearing()
    {
        try
        {
            // OnDisappearing sets the map's list to null, so a fresh empty collection is supplied
            // before anything reads it.
            if (xMapView.ProductList == null)
            {
                xMapView.ProductList = new System.Collections.ObjectModel.ObservableCollection<LocationProduct>();
            }
            viewModel.update += this.CarouselView_Update;
            xMapView.IsVisible = true;
            // The map view reports hide, show and load failure through MessagingCenter, and these
            // handlers route those messages to visibility and MapLoadFail.
            MessagingCenter.Subscribe<LANBEVOMapView>
                (this, MessengerKeys.DISAPPEAR_MAP, (sender) =>
                {
                    SetMapLayoutVisiablity(false);
                });
            MessagingCenter.Subscribe<LANBEVOMapView>
                (this, MessengerKeys.APPEAR_MAP, (sender) =>
                {
                    SetMapLayoutVisiablity(true);
                });
            MessagingCenter.Subscribe<LANBEVOMapView>
                (this, MessengerKeys.LOAD_MAP_FAIL_FLAG, (sender) =>
                {
                    SetMapLoadFailFlag(true);
                });
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}", "OnAppearing");
        }

        base.OnAppearing();

        try
        {
            // CheckIndex stays NEI01 while the page has not been fully torn down. For example,
            // after opening a product and coming back, only the existing list is handed to the map
            // and nothing is reloaded.
            if (App.Instance.CheckIndex == Constants.tabPageID.NEI01)
            {
                xMapView.ProductList = viewModel.ProductList;
            }
            else
            {
                // After a map load failure no data is loaded here; the reload button takes the
                // recovery path instead.
                if (!viewModel.MapLoadFail)
                {
                    DataOnAppear();
                }
                // DataOnAppear sets layout visibility only after its first await, so this check
                // sees the visibility from before the current permission check.
                if (xMapLayout.IsVisible)
                {
                    //BRAZEログ出力　カテゴリ検索トップ
                    DebugLogSend.Log(event_PV_map_show, null, MethodBraze.empty, MethodFirebase.logEvent);
                    //BRAZEログ出力　カテゴリ検索トップMAP
                    DebugLogSend.Log(event_PV_map, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
                }
                // DataOnAppear runs synchronously up to its first await, so its removal of this
                // handler happens before this add, leaving a single subscription.
                xMapView.MapIconTapEvent += this.MapIcon_Tapped;
            }
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}", "OnAppearing");
        }
        // Marks the page as shown, so the next OnAppearing without a teardown takes the NEI01
        // branch.
        App.Instance.CheckIndex = Constants.tabPageID.NEI01;
    }

    /// <summary>
    /// 画面表示時時処理
    /// </summary>
    public async void DataOnAppear()
    {
        // An app-wide flag blocks overlapping runs. The finally block clears it and the indicator
        // on every exit, including the early return below.
        if (App.Instance.isDataOnAppearProcessing) return;
        App.Instance.isDataOnAppearProcessing = true;
        viewModel.IsIndicatorActive = true;
        try
        {
            xMapView.MapIconTapEvent -= this.MapIcon_Tapped;
            var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            if (status == PermissionStatus.Granted)
            {
                xMapLayout.IsVisible = true;
                xPermissionLayout.IsVisible = false;
                //地図初期化失敗 or 位置情報承認無し or マップ初期化失敗場合、処理しない
                if (App.Instance.mapInitializationFail || !App.Instance.LocationPermissions)
                {
                    xMapView.LoadMapFail();
                    return;
                }

                //ananmeを確認し、地図の位置を調整する
                if (App.Instance.CheckIndex == null)
                {
                    //ｱﾌﾟﾘ上がった後の初アクセスの場合は現在位置取得し、現位置から150m以内周辺情報がない場合、表示範囲を広く表示
                    if (App.Instance.SetLocation == true)
                    {
                        await DataOnAppearInitPage();
                        App.Instance.SetLocation = false;
                    }
                    else if (App.Instance.MapLatitude == 0 && App.Instance.MapLongitude == 0)
                    {
                        await DataOnAppearInitPage();
                    }
                    else 
                    {
                        await viewModel.updateProductData(App.Instance.MapLatitude, App.Instance.MapLongitude, "0");
                    }
                }
                else //以前のページを表示中の判定の場合
                {
                    await DataOnAppearInitPage();
                }
                // App.Instance.mapLoadFail is copied from the view model during teardown, so it
                // reflects the previous visit.
                if (!App.Instance.mapLoadFail)
                {
                    await viewModel.updateSelectCategoryID(viewModel.SelectCategoryID, false);
                    // LoadMapIcon is not awaited; it hands the list to the map after its own
                    // delay.
                    LoadMapIcon();
                    // Binds by path to ProductList on the binding context. OnDisappearing removes
                    // this binding and the handler.
                    xCarouselView.SetBinding(ItemsView.ItemsSourceProperty, "ProductList");
                    xCarouselView.CurrentItemChanged += CarouselView_CurrentItemChanged;
                }

                //タブ推移の不具合修正
                xCarouselView.IsVisible = viewModel.isCaruselViewContentDisplay;
                xReloadImage.IsVisible = viewModel.isCaruselViewContentDisplay;
            }
            else
            {
                // Remembers that permission was missing, so the first load after it is granted
                // centres on the current location.
                App.Instance.SetLocation = true;
                xMapLayout.IsVisible = false;
                xPermissionLayout.IsVisible = true;
                //BRAZEログ出力　位置情報認可画面
                DebugLogSend.Log(event_PV_location_auth_show, null, MethodBraze.empty, MethodFirebase.logEvent);
                //BRAZEログ出力　位置情報認可POP
                DebugLogSend.Log(event_PV_location_auth, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
            }
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}", "DataOnAppear");
        }
        finally
        {
            viewModel.IsIndicatorActive = false;
            App.Instance.isDataOnAppearProcessing = false;
        }
        
    }

    // 初期化
    private async Task DataOnAppearInitPage()
    {
        // Clears the stored category name, so Search_Tapped falls back to its default label, and
        // resets the selected ID before fetching products.
        Settings.SetSeletcCategoryName(string.Empty);
        viewModel.SelectCategoryID = "-1";
        await viewModel.getProductData();
    }

    /// <summary>
    /// 画面離れIndicator：消す
    /// </summary>
    protected override void OnDisappearing()
    {
        try
        {
            // Teardown is skipped when leaving for product detail, the guide slide menu or
            // JumpMapPaged. In that case two of these flags are cleared, so the next disappearance
            // tears down normally.
            if (!App.Instance.MapProductapped && !App.Instance.guideSlideMenu && !App.Instance.JumpMapPaged)
            {
                xMapView.ProductList = null;
                viewModel.ProductList = new System.Collections.ObjectModel.ObservableCollection<LocationProduct>();
                MessagingCenter.Unsubscribe<LANBEVOMapView>(this, MessengerKeys.DISAPPEAR_MAP);
                MessagingCenter.Unsubscribe<LANBEVOMapView>(this, MessengerKeys.APPEAR_MAP);
                viewModel.update -= this.CarouselView_Update;
                xCarouselView.RemoveBinding(ItemsView.ItemsSourceProperty);
                xCarouselView.CurrentItemChanged -= CarouselView_CurrentItemChanged;
                //ページ離れる時、地図表示失敗の情報をAPPスコープで共有し、定期付与要求の処理を行う
                App.Instance.mapLoadFail = viewModel.MapLoadFail;
                SetMapLoadFailFlag(false);
                // A null CheckIndex makes the next OnAppearing run DataOnAppear again.
                App.Instance.CheckIndex = null;
                xCarouselView.ItemsSource = null;
                App.Instance.LocationPermissions = true;
            }
            else
            {
                App.Instance.guideSlideMenu = false;
                App.Instance.MapProductapped = false;
            }
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}", "OnDisappearing");
        }
        base.OnDisappearing();
    }

    // 地図３次元表示呼び出し
    public async void LoadMapIcon()
    {
        try
        {
            // Waits one second before handing the list to the map and refreshing it. Because the
            // method is async void, exceptions are caught here.
            await Task.Delay(1000);
            xMapView.ProductList = viewModel.ProductList;
            xMapView.RefreshLocation();

        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}", "LoadMapIcon");
        }
    }

    public void AppOnResume()
    {

    }


    /// <summary>
    /// 絞り込みタップ処理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void Search_Tapped(System.Object sender, System.EventArgs e)
    {
        try
        {
            if(isClicked) return;
            isClicked = true;
            Log.Trace("絞り込みボタン押下");
            wkCurrentItem = (LocationProduct)xCarouselView.CurrentItem;
            string categoryName = Settings.GetSeletcCategoryName();
            // The popup receives the same view model, so a category chosen there applies to this
            // page's data.
            if(string.IsNullOrWhiteSpace(categoryName))
            {
                await MopupService.Instance.PushAsync(new NarrowDownPage(viewModel,"すべて"));
            }
            else
            {
                await MopupService.Instance.PushAsync(new NarrowDownPage(viewModel,categoryName));
            }
            isClicked = false;
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}", "Search_Tapped");
        }
    }
    //画面遷移中のタブバーも制御する
    private async void Product_Tapped(System.Object sender, System.EventArgs e)
    {
        //画面遷移中タブ押下、及び、特典詳細画面遷移中判定
        if (App.Instance.MapProductapped) return;
        // Blocks repeat taps and tells OnDisappearing to keep the page state. It is cleared here
        // on an exception, or otherwise in OnDisappearing's else branch.
        App.Instance.MapProductapped = true;

        try
        {
            Log.Trace("");
            LocationProduct product = xCarouselView.CurrentItem as LocationProduct;
            WA0320Response Target_Product = new WA0320Response();
            WA0320Request WA0320Request = new WA0320Request();
            WA0320Request.Request_no = product.strId;
            WA0320Request.Vc_tokuten_group_cd = product.Vc_tokuten_group_cd;
            //特典情報を取得して副カテゴリを取得する
            Target_Product = await viewModel.GetWA0320Response(product.strId, product.Vc_tokuten_group_cd);

            // Category and sub-category names come from the local database and are used only for
            // the analytics properties.
            var SubCategoryName = await App.DataBase.GetTbSubCategoryNameAsync(Target_Product.SubCategory);

            var CategoryName = await App.DataBase.GetCategoryNameById(Target_Product.Category);

            DebugLogSend.Log(event_EV_map_search_results, new Dictionary<string, string>
            {
                { category_id, Target_Product.Category },
                { category_name, CategoryName },
                { sub_category_id, Target_Product.SubCategory },
                { sub_category_name, SubCategoryName },
                { shohin_name, Target_Product.Shohin_name },
                { request_no, Target_Product.Request_no },
                 { coupon_flg, Target_Product.Coupon_flg },
            },MethodBraze.logCustomEvent, MethodFirebase.logEvent);

            // Navigation is delegated to the registered transition, and the call is not awaited.
            var transition = App.GetTransition<INoticeDetailTransition>();
            if (transition == null) return;
            transition.ToProductDetailAsync(product.strId, viewModel.getGroupCD(product.strId),product,null,null);
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}", "Product_Tapped");
            App.Instance.MapProductapped = false;
        }
    }

    private async void LocationReload_Tapped(System.Object sender, System.EventArgs e)
    {
        // Also read by CarouselView_CurrentItemChanged to stop icon switching during a reload.
        if(isReloadTapped) return;
        isReloadTapped = true;
        try
        {
            // After a map failure the map is reinitialised or reloaded and data loads only if that
            // works. Otherwise products are refreshed around the current position.
            if (viewModel.MapLoadFail)
            {
                viewModel.IsIndicatorActive = true;
                App.Instance.LocationPermissions = true;
                SetMapLoadFailFlag(false);
                // On Android with a failed initialisation, the map is reinitialised and given 25
                // seconds before reloading.
                if (DeviceInfo.Platform == DevicePlatform.Android && App.Instance.mapInitializationFail)
                {
                    xMapView.InitializationMap();
                    await Task.Delay(25000);
                }
                xMapView.ReLoadMap();
                // This wait gives a failed reload time to arrive through the LOAD_MAP_FAIL_FLAG
                // message, which sets MapLoadFail before it is checked below.
                await Task.Delay(3000);
                if (!App.Instance.mapInitializationFail)
                {
                    if (!viewModel.MapLoadFail)
                    {
                        xMapView.SetMapLayoutVisiablity(true);
                        // Not awaited; DataOnAppear manages the indicator itself.
                        DataOnAppear();
                    }
                    else
                    {
                        viewModel.IsIndicatorActive = false;
                    }
                }
                else
                {
                    viewModel.IsIndicatorActive = false;
                    xMapView.LoadMapFail();
                }
            }
            else
            {
                if (viewModel.ProductList.Count > 0)
                {
                    wkCurrentItem = viewModel.ProductList[0];
                }
                xMapView.UpdatePositionNow();
                // The saved position is what DataOnAppear reloads around on a later first visit.
                App.Instance.MapLatitude = xMapView.LaNow;
                App.Instance.MapLongitude = xMapView.LoNow;
                await viewModel.updateProductData(xMapView.LaNow, xMapView.LoNow, "0");
                // mapTapped is true during the programmatic scroll, so CurrentItemChanged does not
                // push the change to the map. On iOS CurrentItem is also set directly.
                if (viewModel.ProductList.Count > 0)
                {
                    mapTapped = true;
                    xCarouselView.ScrollTo(0, position: ScrollToPosition.Center, animate: true);
                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                        xCarouselView.CurrentItem = viewModel.ProductList[0];
                }

                await viewModel.updateSelectCategoryID(viewModel.SelectCategoryID, true);
                xMapView.RefreshLocation();
                // Lets carousel events settle before user swipes drive the map again.
                await Task.Delay(500);
                mapTapped = false;
                //タブ推移の不具合修正    
                xCarouselView.IsVisible = viewModel.isCaruselViewContentDisplay;
                xReloadImage.IsVisible = viewModel.isCaruselViewContentDisplay;
            }
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}", "LocationReload_Tapped");
        }
        isReloadTapped = false;
    }

    /// <summary>
    /// Reads the permission through a platform service, stores it, and logs the stored value as one
    /// of the two labels.
    /// </summary>
    public void SendMessage()
    {
        //位置情報認可状態保存
        var res = DependencyService.Get<ILocationPermissionCheck>().HasLocationPermission(false);
        Settings.SetLocationPermission(res);
        //現在の位置情報許可状態
        Dictionary<string, string> eventProperties = new Dictionary<string, string>
        {
            { key_position_auth, Settings.GetLocationPermission() ? able_location_auth : unable_location_auth },
        };

        //BRAZEログ出力　位置情報認可POP
        DebugLogSend.Log(event_EV_location_auth, eventProperties, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
    }

    private async void PermissionRequest_Cliked(System.Object sender, System.EventArgs e)
    {
        try
        {
            //システムの認可画面を呼び出す
            var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            // Denied or Disabled shows the view model's dialog instead of a request. Unknown
            // triggers a system request followed by logging. Any other status is logged only.
            if (status == PermissionStatus.Denied || status == PermissionStatus.Disabled)
            {
                viewModel.ShowPermissionDialog();
            }
            else if (status == PermissionStatus.Unknown)
            {
                status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                SendMessage();
            }
            else
            {
                SendMessage();
            }
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}", "PermissionRequest_Cliked");
        }

    }

    private void CarouselView_CurrentItemChanged(object? sender, CurrentItemChangedEventArgs e)
    {
        try
        {
            // Example: the first change after construction only turns null into false. A later
            // user swipe from A to B with mapTapped false re-supplies the list and highlights B.
            if (mapTapped != null)
            {
                if (mapTapped == false)
                {
                    xMapView.ProductList = viewModel.ProductList;
                    // Skips when the item did not change or a reload is running.
                    if (e.CurrentItem is LocationProduct current && e.PreviousItem != e.CurrentItem && !isReloadTapped)
                    {
                        xMapView.switchProductIcon(current);
                    }
                }
            }
            else
            {
                mapTapped = false;
            }
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}", "CarouselView_CurrentItemChanged");
        }
    }

    /// <summary>
    /// Map, reload button and carousel are always shown or hidden together.
    /// </summary>
    public void SetMapLayoutVisiablity(bool flag)
    {
        try
        {
            xMapView.IsVisible = flag;
            xReloadImage.IsVisible = flag;
            xCarouselView.IsVisible = flag;
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}", "SetMapLayoutVisiablity");
        }
    }

    /// <summary>
    /// Called with no argument by the failure message, with false when recovering or tearing down.
    /// </summary>
    public void SetMapLoadFailFlag(bool flag = true)
    {
        viewModel.MapLoadFail = flag;
    }

    /// <summary>
    /// Highlights the tapped product and moves the carousel to it. mapTapped is set around these
    /// moves so CurrentItemChanged does not switch the icon again.
    /// </summary>
    private void MapIcon_Tapped(object? sender, MapEventArgs e)
    {
        try
        {
            xMapView.ProductList = viewModel.ProductList;
            LocationProduct product = e.Product;
            if (product != null)
            {
                mapTapped = true;
                xMapView.switchProductIcon(product);
                xCarouselView.CurrentItem = product;
                xCarouselView.ScrollTo(xCarouselView.CurrentItem, position: ScrollToPosition.Center, animate: false);
                mapTapped = false;
            }
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}", "MapIcon_Tapped");
        }
    }

    /// <summary>
    /// Passed to the view model in the constructor so it can hide the reload button.
    /// </summary>
    public void DisableSelectButton()
    {
        xReloadImage.IsVisible = false;
    }
    private async void CarouselView_Update(object? sender, UpdateCategoryEventArgs e)
    {
        try
        {
            //3Dマップを更新しない場合に、左右スワイプ時に連動して更新するのを防ぐ処理
            if (e != null && e.Id == 0 && viewModel.ProductList.Count > 0)
            {
                mapTapped = true;
                await Task.Delay(100);
                xCarouselView.ScrollTo(0, position: ScrollToPosition.Center, animate: false);
                await Task.Delay(100);
                mapTapped = false;
            }

        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}", "CarouselView_Update");
        }
    }
}
