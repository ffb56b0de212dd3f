/*
 * Shows the user's favorite coupon list and keeps it current. The list refreshes each time the
 * page appears and whenever a NativeCouponDetailPage publishes a favorites-changed message. On
 * appearing, the page resizes fonts for the platform and screen, refreshes favorites from the
 * network and then the view model, and records the active tab. Tapping an item sends an analytics
 * event and opens the product detail. getSubCategoryNameAsync asks the server for a single
 * subcategory name and returns an empty string on any failure.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using VallaTro.AppLog;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.Models.TeldaVo;
using VallaTro.Resx;
using VallaTro.Service;
using VallaTro.UI.Views;
using Log = VallaTro.AppLog.Log;

namespace VallaTro.UI.Pages;

public partial class AreaCouponPage : ContentPage
{
    /// <summary>
    /// Event name that sendDebugLog reports when a favorite is tapped.
    /// </summary>
    private const String EV_favlist = "EV_favlist";

    public AreaCouponViewModel? ViewModel { get; set; }

    public AreaCouponPage()
    {
        ViewModel = AreaCouponViewModel.NewInstance();
        InitializeComponent();

        // Assigned after InitializeComponent, so the XAML bindings resolve against the view model
        // created above.
        this.BindingContext = ViewModel;

        // お気に入りリストの変更があったら、内容を更新する
        MessagingCenter.Subscribe<NativeCouponDetailPage>(this, MessengerKeys.FAV_LIST_UPDATE, (NativeCouponDetailPage sender) =>
        {
            // Any FAV_LIST_UPDATE message from a NativeCouponDetailPage reloads the items, even
            // while this page is not visible.
            ViewModel.updateCouponItems();
        });

        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            FavImg.HeightRequest = 142;
        }
        if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            xEmptyText.Margin = new Thickness(0, -2, 0, 0);
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // SetStyle runs first, so the iOS small-screen branch below can still override xtitle's
        // font size.
        SetStyle();

        App.Instance.showSlide = false;
        UpdateFav();

        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            var width = (Application.Current.MainPage).Width;
            var displayInfo = DeviceDisplay.MainDisplayInfo;
            // MainDisplayInfo reports pixels, so only displays at most 640 by 1136 get the smaller
            // 17-point title.
            if (displayInfo.Width <= 640 && displayInfo.Height <= 1136)
            {
                xtitle.FontSize = 17;
            }
        }
        else if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            xListView.SeparatorVisibility = SeparatorVisibility.None;
            xDeleteSlide.IsVisible = false;
        }

        // Records that the favorites tab is the current tab.
        App.Instance.CheckIndex = Constants.tabPageID.FAV01;

        SetupIos();
    }

    public void UpdateFav()
    {
        try
        {
            // The favorite data is refreshed before the view model rereads it. An exception from
            // either call is only logged, so the list may keep its old contents.
            Network.UpdateFavDate();
            ViewModel.updateCouponItems();
        }
        catch (Exception exception)
        {
            Log.Debug($"{exception}");
        }
    }

    async void Handle_FavItemSelected(object sender, ItemTappedEventArgs e)
    {
        try
        {
            // A tapped item that is not a FavProduct throws here; the exception is caught and
            // logged, and no navigation happens.
            var item = (FavProduct) e.Item;

            // Not awaited, so navigation starts without waiting for the database lookups and the
            // log.
            sendDebugLog(item);

            // If no INoticeDetailTransition is registered, the null-conditional call skips
            // navigation silently.
            App.GetTransition<INoticeDetailTransition>()?
                .ToProductDetailAsync(item.Request_no.ToString(), item.Vc_tokuten_group_cd.ToString(), item);
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}");
        }
    }

    public async Task<string> getSubCategoryNameAsync(string categroyID)
    {
        String SubCategoryName = "";

        try
        {
            var parameter = new WA0370Request();
            // A null User_id, Brand_id or Kiki_cd throws on .Value; the catch below then returns
            // an empty name.
            parameter.User_id = App.Instance.userItem.User_id!.Value;
            parameter.Brand_id = App.Instance.userItem.Brand_id!.Value;
            parameter.Kiki_cd = App.Instance.userItem.Kiki_cd!.Value;
            // A non-numeric ID makes int.Parse throw, which also ends in an empty result.
            parameter.Category = int.Parse(categroyID);

            var wa0370Response = new WA0370Response();
            var networkResult = await Network.WA0370PostAsync(parameter);
            // A null network result returns the empty name without showing an alert.
            if (networkResult != null)
            {
                var response = networkResult.DeserializedObject;
                if (response.Error_code != 0)
                {
                    await AlertDialog.DisplayAlert(null, response.Error_message, Translator.Instance["btn_close"]);
                    // The stored code joins "WA0340_" and the server code, so server code 5 is
                    // stored as "WA0340_5".
                    Settings.SetCloseErrorCode($"WA0340_{response.Error_code}");
                }
                else if (!response.IsValid())
                {
                    await AlertDialog.DisplayAlert(null, Translator.Instance["RCAPI_025"],
                        Translator.Instance["btn_close"]);
                    Settings.SetCloseErrorCode("RCAPI_025");
                }
                else
                {
                    wa0370Response = response;
                    // Exactly one subcategory is accepted. Zero or several entries throw, are
                    // logged, and yield an empty name.
                    if (wa0370Response.Sub_Categories.Count == 1)
                    {
                        SubCategoryName = wa0370Response.Sub_Categories[0].Sub_cat_nm;
                    }
                    else
                    {
                        Log.Error("must one item");
                        throw new Exception();

                    }
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error("", ex);
        }
        finally
        {
            // Runs on every path, including after the alerts and the exception.
            Log.End();
        }

        return SubCategoryName;
    }

    private async void sendDebugLog(FavProduct item)
    {
        try
        {
            var categoryName = "";
            var sub_cat_nm = "";
            // Names are looked up only when Category is set; otherwise both stay empty strings.
            if (item.Category != null)
            {
                categoryName = await App.DataBase.GetCategoryNameById(item.Category.ToString());
                sub_cat_nm = await App.DataBase.GetTbSubCategoryNameAsync(item.Subcategory);
            }

            // Each null field is sent as an empty string, so every key is always present. The same
            // payload goes to both logging methods passed here.
            DebugLogSend.Log(EV_favlist, new Dictionary<string, string>
            {
                {"request_no", item.Request_no != null ? item.Request_no.ToString() : ""},
                {"shohin_name", item.Shohin_name != null ? item.Shohin_name.ToString() : ""},
                {"sub_category", item.Subcategory != null ? item.Subcategory.ToString() : ""},
                {"coupon_flg", item.Copon_flag != null ? item.Copon_flag.ToString() : ""},
                {"category", item.Category != null ? item.Category.ToString() : ""},
                {"cat_nm", categoryName},
                {"sub_cat_nm", sub_cat_nm}
            }, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
        }
        catch (Exception e)
        {
            Log.Debug($"request_no: {item.Request_no} exception: {e}");
        }
    }

    void SetupIos()
    {
    }



    /// <summary>
    /// Only Android is adjusted. For example, 1080 by 2340 gives 16/14/14, and 1440 by 3200 gives
    /// 12.8/11/11 plus a 2-unit top margin. A width above 1440 falls back to 16/14/14.
    /// </summary>
    private void SetStyle() {
        DisplayInfo screen = DeviceDisplay.MainDisplayInfo;
        if (DeviceInfo.Current.Platform == DevicePlatform.Android)
        {
            if (screen.Width <= 1080 && screen.Height <= 2400) {
                xtitle.FontSize = 16;
                xtitle1.FontSize = 14;
                xtitle2.FontSize = 14;
            } else if (screen.Width <= 1080 && screen.Height <= 2520) {
                xtitle.FontSize = 16;
                xtitle1.FontSize = 14;
                xtitle2.FontSize = 14;
            } else if (screen.Width <= 1440){
                xtitle.FontSize = 12.8;
                xtitle1.FontSize = 11;
                xtitle2.FontSize = 11;
                xEmptyText.Margin = new Thickness(0, 2, 0, 0);
            } else {
                xtitle.FontSize = 16;
                xtitle1.FontSize = 14;
                xtitle2.FontSize = 14;
            }

        }
    }

}
