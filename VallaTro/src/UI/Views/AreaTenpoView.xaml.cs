/*
 * Shows one store's name, opening text and address inside a coupon detail screen, and opens a map
 * search for that store when its image button is tapped. The constructor copies those strings from
 * the given Tempo into bindable properties that the XAML binds to. Four thickness properties pick
 * their value on each read from the platform and the main display's pixel size, write it back
 * through their own setter, then return the stored value. The click handler first fetches category
 * data for an analytics event, sends that event, then launches the map query. Any failure there
 * ends in a localized alert and a stored error code.
 */
using VallaTro.AppLog;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.Models.TeldaVo;
using VallaTro.Resx;
using VallaTro.Service;
using VallaTro.UI.Pages;
using Colors = Microsoft.Maui.Graphics.Colors;


namespace VallaTro.UI.Views;

public partial class AreaTenpoView : ContentView
{

    /// <summary>
    /// Margin bound by the XAML, registered two-way with a no-op change callback; the getter below
    /// may replace its value whenever it is read.
    /// </summary>
    public static readonly BindableProperty Margin_CategoryProperty =
        BindableProperty.Create(nameof(Margin_Category), typeof(Thickness), typeof(AreaTenpoView),
            new Thickness(0, 0, 0, 0), BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => { });

    public static readonly BindableProperty PaddingFirstProperty =
      BindableProperty.Create(nameof(PaddingFirst), typeof(Thickness), typeof(AreaTenpoView),
          new Thickness(0, 0, 0, 0), BindingMode.TwoWay,
          propertyChanged: (bindable, oldValue, newValue) => { });

    public static readonly BindableProperty PaddingSecProperty =
     BindableProperty.Create(nameof(PaddingSec), typeof(Thickness), typeof(AreaTenpoView),
         new Thickness(0, 0, 0, 0), BindingMode.TwoWay,
         propertyChanged: (bindable, oldValue, newValue) => { });
    /// <summary>
    /// Unlike the other three thickness properties, this one defaults to 10 on left and right, and
    /// its getter overrides that only on iOS.
    /// </summary>
    public static readonly BindableProperty PaddingThreeProperty =
    BindableProperty.Create(nameof(PaddingThree), typeof(Thickness), typeof(AreaTenpoView),
        new Thickness(10, 0,10, 0), BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) => { });

    /// <summary>
    /// Store name, opening text and joined address, each set once in the constructor.
    /// </summary>
    public static readonly BindableProperty TenpoNameProperty =
    BindableProperty.Create(nameof(TenpoName), typeof(string), typeof(AreaTenpoView), string.Empty);

    public static readonly BindableProperty TenpoInfoProperty =
   BindableProperty.Create(nameof(TenpoInfo), typeof(string), typeof(AreaTenpoView), string.Empty);

    public static readonly BindableProperty TenpoAddressProperty =
    BindableProperty.Create(nameof(TenpoAddress), typeof(string), typeof(AreaTenpoView), string.Empty);

    /// <summary>
    /// Kept so the click handler can rebuild the map query from the separate address parts and the
    /// store name.
    /// </summary>
    private Tempo tempoDetail;
    /// <summary>
    /// Event name and parameter keys of the analytics event sent from ImageButton_Clicked.
    /// </summary>
    private const string event_EV_item_detail_map = "EV_item_detail_map";
    private const string category_name = "cat_nm";
    private const string category_id = "category";
    private const string sub_category_name = "sub_cat_nm";
    private const string sub_category_id = "sub_category";
    private const string shohin_name = "shohin_name";
    private const string request_no = "request_no";
    private const string coupon_flg = "coupon_flg";

    public NativeCouponDetailViewModel ViewModel { get; set; }
    /// <summary>
    /// Source of the WA0320 response whose SubCategory id feeds the analytics event.
    /// </summary>
    private AreaTenpoModel Model = new AreaTenpoModel();
    public AreaTenpoView(Tempo tempo, BaseViewModel nativeCouponDetailViewModel)
    {
        InitializeComponent();
        // The cast throws InvalidCastException if a different BaseViewModel subtype is passed in.
        ViewModel = (NativeCouponDetailViewModel)nativeCouponDetailViewModel;
        tempoDetail = tempo;
        TenpoName = tempoDetail.Vc_tempo_name;
        TenpoInfo = tempoDetail.Vc_eigyo_text;
        // The three address parts are joined with no separator; a null part adds nothing, since C#
        // string concatenation treats null as empty.
        TenpoAddress = tempoDetail.Vc_tempo_kihon_address_1 + tempoDetail.Vc_tempo_kihon_address_2 + tempoDetail.Vc_tempo_kihon_address_3;
    }


    public new Thickness Margin_Category
    {
        get
        {
            var width = Application.Current.MainPage.Width;
            var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            // On Android every matched branch gives (0,2,0,-4), but a display wider than 1440
            // pixels matches none, so the stored value (zero by default, or whatever was set
            // earlier) is returned unchanged. Other platforms always get (0,2,0,-4).
            if (DeviceInfo.Current.Platform == DevicePlatform.Android)
            {

                if (mainDisplayInfo.Width <= 1080 && mainDisplayInfo.Height <= 2160)
                {
                    // Assigning through the property's own setter stores the value with SetValue,
                    // so the GetValue call at the end returns it.
                    Margin_Category = new Thickness(0, 2, 0, -4);
                }
                else if (mainDisplayInfo.Width <= 1080 && mainDisplayInfo.Height <= 2400)
                {
                    Margin_Category = new Thickness(0, 2, 0, -4);
                }
                else if (mainDisplayInfo.Width <= 1080 && mainDisplayInfo.Height <= 2520)
                {
                    Margin_Category = new Thickness(0, 2, 0, -4);
                }
                else if (mainDisplayInfo.Width <= 1440)
                {
                    Margin_Category = new Thickness(0, 2, 0, -4);
                }
            }
            else
            {
                Margin_Category = new Thickness(0, 2, 0, -4);
            }
            return (Thickness)GetValue(Margin_CategoryProperty);
        }
        set
        {
            SetValue(Margin_CategoryProperty, value);
        }
    }

    public new Thickness PaddingFirst
    {
        get
        {
            var width = Application.Current.MainPage.Width;
            var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            if (DeviceInfo.Current.Platform == DevicePlatform.Android)
            {

                // Branches are tried in order, and height matters only for widths up to 1080. For
                // example, a 1080x2160 display stops at the first branch, while 1080x2340 falls to
                // the second and gets (0,4,0,1).
                if (mainDisplayInfo.Width <= 1080 && mainDisplayInfo.Height <= 2160)
                {
                    PaddingFirst = new Thickness(0, 4, 0, 3);
                }
                else if (mainDisplayInfo.Width <= 1080 && mainDisplayInfo.Height <= 2400)
                {
                    PaddingFirst = new Thickness(0, 4, 0, 1);
                }
                else if (mainDisplayInfo.Width <= 1080 && mainDisplayInfo.Height <= 2520)
                {
                    PaddingFirst = new Thickness(0, 5, 0, 3);
                }
                else if (mainDisplayInfo.Width <= 1440)
                {
                    PaddingFirst = new Thickness(0, 5, 0, 3);
                }
            }
            else
            {
                // On iOS and any other non-Android platform, a display wider than 1170 pixels
                // matches neither branch and keeps the stored value.
                if (mainDisplayInfo.Width <= 1125 && mainDisplayInfo.Height <= 2436)
                {
                    PaddingFirst = new Thickness(0, 5, 0, 5);
                }
                else if (mainDisplayInfo.Width <= 1170) // for iPhone 12 Pro
                {
                    PaddingFirst = new Thickness(0, 5, 0, 5);
                }
            }
            return (Thickness)GetValue(PaddingFirstProperty);
        }
        set
        {
            SetValue(PaddingFirstProperty, value);
        }
    }
    public new Thickness PaddingSec
    {
        get
        {
            var width = Application.Current.MainPage.Width;
            var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            if (DeviceInfo.Current.Platform == DevicePlatform.Android)
            {

                // Only the two 1080-wide ranges above 2160 share (0,9,0,8). For example, 1080x2520
                // gives top 9 and bottom 8, while a 1440-wide display gives 10 and 10.
                if (mainDisplayInfo.Width <= 1080 && mainDisplayInfo.Height <= 2160)
                {
                    PaddingSec = new Thickness(0, 10, 0, 8);
                }
                else if (mainDisplayInfo.Width <= 1080 && mainDisplayInfo.Height <= 2400)
                {
                    PaddingSec = new Thickness(0, 9, 0, 8);
                }
                else if (mainDisplayInfo.Width <= 1080 && mainDisplayInfo.Height <= 2520)
                {
                    PaddingSec = new Thickness(0, 9, 0, 8);
                }
                else if (mainDisplayInfo.Width <= 1440)
                {
                    PaddingSec = new Thickness(0, 10, 0, 10);
                }
            }
            else
            {
                // Both non-Android branches yield 10.5 top and bottom.
                if (mainDisplayInfo.Width <= 1125 && mainDisplayInfo.Height <= 2436)
                {
                    PaddingSec = new Thickness(0, 10.5, 0, 10.5);
                }
                else if (mainDisplayInfo.Width <= 1170) // for iPhone 12 Pro
                {
                    PaddingSec = new Thickness(0, 10.5, 0, 10.5);
                }
            }
            return (Thickness)GetValue(PaddingSecProperty);
        }
        set
        {
            SetValue(PaddingSecProperty, value);
        }
    }
    public new Thickness PaddingThree
    {
        get
        {
            var width = Application.Current.MainPage.Width;
            var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            // Only iOS displays up to 1170 pixels wide drop the horizontal padding to zero.
            // Android and wider iOS displays keep the stored value, which by default is 10 on left
            // and right.
            if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
            {
                if (mainDisplayInfo.Width <= 1125 && mainDisplayInfo.Height <= 2436)
                {
                    PaddingThree = new Thickness(0, 0, 0, 0);
                }
                else if (mainDisplayInfo.Width <= 1170)
                {
                    PaddingThree = new Thickness(0, 0, 0, 0);
                }
            }
            return (Thickness)GetValue(PaddingThreeProperty);
        }
        set
        {
            SetValue(PaddingThreeProperty, value);
        }
    }
    public string TenpoName
    {
        get { return (string)GetValue(TenpoNameProperty); }
        set { SetValue(TenpoNameProperty, value); }
    }

    public string TenpoInfo
    {
        get { return (string)GetValue(TenpoInfoProperty); }
        set { SetValue(TenpoInfoProperty, value); }
    }

    public string TenpoAddress
    {
        get { return (string)GetValue(TenpoAddressProperty); }
        set { SetValue(TenpoAddressProperty, value); }
    }

    /// <summary>
    /// Runs on the image button tap: it gathers category names, logs the map-open event, then opens
    /// a map search for this store.
    /// </summary>
    private async void ImageButton_Clicked(object sender, EventArgs e)
    {
       
        try
        {
            // These empty defaults stay in the event if the lookups below fail.
            string subCategoryName = "";
            string categoryName = "";
            WA0320Response wA0320Response = null;
            // Lookup failures are only logged, so the event and the map launch still run. If the
            // first await throws, wA0320Response stays null, and reading its SubCategory further
            // down throws into the outer catch instead.
            try
            {
                 wA0320Response = await Model.getWA0320Response(ViewModel);
                 // The subcategory name is looked up by the SubCategory id from the fetched
                 // response, while the category name uses the id held by the view model.
                 subCategoryName = await App.DataBase.GetTbSubCategoryNameAsync(wA0320Response.SubCategory);
                 categoryName = await App.DataBase.GetCategoryNameById(ViewModel.categroyId);
            }
            catch (Exception ex)
            {
                Log.Debug($"{ex}");
            }
            // The dictionary holds the category and subcategory ids and names, plus the coupon's
            // product name, request number and coupon flag taken from the view model.
            DebugLogSend.Log(event_EV_item_detail_map, new Dictionary<string, string>
            {
                { category_name, categoryName },
                 { category_id, ViewModel.categroyId },
                 { shohin_name, ViewModel.coupounDetail.Shohin_name },
                { request_no,ViewModel.coupounDetail.Request_no },
                { coupon_flg,ViewModel.coupounDetail.Coupon_flg},
                {sub_category_id,wA0320Response.SubCategory },
                {sub_category_name,subCategoryName }
            }, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
            var VC_TEMPO_KIHON_ADDRESS_1 = tempoDetail.Vc_tempo_kihon_address_1;
            var VC_TEMPO_KIHON_ADDRESS_2 = tempoDetail.Vc_tempo_kihon_address_2;
            var VC_TEMPO_KIHON_ADDRESS_3 = tempoDetail.Vc_tempo_kihon_address_3;
            var VC_TEMPO_NAME = tempoDetail.Vc_tempo_name;
            // The query joins the three address parts with '+' and appends the store name in
            // parentheses; for parts A, B and C and name N it ends in q=A+B+C(N).
            await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync($"http://maps.google.com/?q={VC_TEMPO_KIHON_ADDRESS_1}+{VC_TEMPO_KIHON_ADDRESS_2}+{VC_TEMPO_KIHON_ADDRESS_3}({VC_TEMPO_NAME})");
        }
        catch (Exception ex)
        {
            // Any failure in the event or the launch lands here. The alert shows the translated
            // RCAPI_014 text with a close button, and the same code is stored in Settings only
            // after the awaited alert completes.
            Log.Debug($"{ex}");
            await AlertDialog.DisplayAlert(String.Empty, Translator.Instance["RCAPI_014"], Translator.Instance["btn_close"]);
            Settings.SetCloseErrorCode("RCAPI_014");
           
        }
    }
}
