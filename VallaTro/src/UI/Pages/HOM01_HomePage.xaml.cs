/*
 * Builds the home screen from three sources: content cards from the IToolbarDeleagte dependency
 * service, which become tappable FitImage views; up to three banners read from the local database
 * and sized by platform and display; and a recommended-coupon list fetched from the WA0380 API
 * into the view model. OnAppearing starts the banner and coupon loads without awaiting them. After
 * a one-second delay it recomputes the iOS list header height through OnImageLoaded, which adds up
 * the card, banner and coupon-row heights. Card and coupon taps open a deep link or a product
 * detail page and send events through DebugLogSend. OnDisappearing compares LikeCount with the
 * stored favourite count to report moves between zero and non-zero favourites.
 */
using VallaTro.AppLog;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.Models.TeldaVo;
using VallaTro.Resx;
using VallaTro.Service;
using VallaTro.UI.Views;
using static VallaTro.Constants;
using VallaTro.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using VallaTro.DB;
using VallaTro;
using VallaTro.Extensions;

namespace VallaTro.UI.Pages
{
    /// <summary>
    /// ホーム画面
    /// </summary>
    public partial class HOM01_HomePage : ContentPage
    {
        /// <summary>
        /// 画面表示ログ_ホーム(For Braze)
        /// </summary>
        private const string event_home_show = "画面_ホーム";

        /// <summary>
        /// 画面表示ログ_ホーム(For Firebase)
        /// </summary>
        private const string event_PV_home_show = "HOM01_ホーム";
        /// <summary>
        /// Event names and parameter keys passed to DebugLogSend.Log for page views, card taps and
        /// coupon taps.
        /// </summary>
        private const string event_PV_home = "PV_home";
        private const string event_EV_home_contcard= "EV_home_contcard";
        private const string EV_recommend_tap = "EV_recommend_tap";
        private const string PV_recommend = "PV_recommend";
        private const string Id = "id";
        private const string Link_url = "link_url";
        /// <summary>
        /// Favourite count seen at the previous OnDisappearing. It starts at 0, so the first
        /// disappearance with any stored favourite counts as a zero-to-some change.
        /// </summary>
        private int LikeCount;

        /// <summary>
        /// バナーエリア
        /// </summary>
        public HomeBannerView homeBannerView;

        /// <summary>
        /// The XAML binds to this object for banners, coupons, the loading indicator, visibility
        /// and image sizing, so the loaders below update the screen only through it.
        /// </summary>
        public HOM01_HomePageViewModel ViewModel { get; set; }

        // ホームカードのデータリスト
        public List<ShowHomeCard> ShowCardList;

        /// <summary>
        /// User-property key under which OnDisappearing sends the favourites attribute.
        /// </summary>
        private string key_appfavorite = "appfavorite";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HOM01_HomePage()
        {
            // UI初期化
            InitializeComponent();
            // ViewModelの生成＆Model更新＆UI更新
            ViewModel = HOM01_HomePageViewModel.NewInstance();
            // Setting the binding context before the loaders run lets each later assignment to
            // ViewModel properties reach the bound views.
            BindingContext = ViewModel;

            // Cards are built only here in the constructor, so later OnAppearing calls never
            // rebuild them from a newer card list.
            setCard();
            // 商品詳細遷移時に各タブに送るメッセージ
            MessagingCenter.Subscribe<App>(
                this, MessengerKeys.FAV_LIST_UPDATE,
                (sender) =>
                {
                    // Each FAV_LIST_UPDATE message from App requests the coupon list again, which
                    // can show or hide the coupon row and so change the header height.
                    SetInstantCoupon();
                });
        }
        /// <summary>
        /// Recomputes the iOS list header height from the card images, the visible banners plus a
        /// fixed 40, and 50 when the coupon row is visible. For example, two cards with
        /// HeightRequest 100 and top margin 10 give 220, and xBanner11 alone at 123 with top margin
        /// 15 gives 138 + 40 = 178. With coupons this totals 448. It is also called with null
        /// arguments, so it must not use sender or e.
        /// </summary>
        private void OnImageLoaded(object seder, EventArgs e)
        {

            double cardsHeight = 0;
            foreach (var child in xBannerLayout1.Children)
            {
                if (child is FitImage fitImage)
                {
                    // MAUI's default HeightRequest is -1, so images whose height has not been set
                    // add nothing.
                    if (fitImage.HeightRequest > 0)
                    {
                        cardsHeight += fitImage.HeightRequest + fitImage.Margin.Top + fitImage.Margin.Bottom;
                    }
                }
            }
            double banner1Height;
            if(xBanner11.IsVisible == true)
            {
                banner1Height = (xBanner11.HeightRequest + xBanner11.Margin.Top + xBanner11.Margin.Bottom);
            }
            else
            {
                banner1Height = 0;
            }
            double banner2Height = (xBanner22.IsVisible == true) ? (xBanner22.HeightRequest + xBanner22.Margin.Top + xBanner22.Margin.Bottom) : 0;
            double banner3Height = (xBanner33.IsVisible == true) ? (xBanner33.HeightRequest + xBanner33.Margin.Top + xBanner33.Margin.Bottom) : 0;
            // The fixed 40 is added even when all three banners are hidden.
            double bannersHeight = banner1Height + banner2Height + banner3Height +40;
            // Mirrors the coupon row visibility set by SetInstantCoupon, so each coupon reload can
            // change the total.
            double Height_InstantCoupon = (ViewModel.IsRecommendVisible == true)?50:0;
            double heightTotal = cardsHeight + bannersHeight+ Height_InstantCoupon;
            // Setting HeightRequest resizes the header, which raises SizeChanged and runs this
            // method again. Assigning only on a change stops that cycle once the value is stable.
            if (ListViewHeaderiOS.HeightRequest != heightTotal)
            {
                ListViewHeaderiOS.HeightRequest = heightTotal;
            }
        }
        /// <summary>
        /// Asks the dependency service to check the banner feeds; no state on this page is touched.
        /// </summary>
        public void setIsBannerCardShow()
        {
            DependencyService.Get<IToolbarDeleagte>().checkBannerFeeds();
        }
        /// <summary>
        /// Builds one FitImage per card with a 10-unit top margin. Android places it in
        /// xBannerLayout and iOS in xBannerLayout1; any other platform gets no card views. If an
        /// exception occurs, it is logged and the cards added before it stay on screen.
        /// </summary>
        private void setCard()
        {
            try
            {
                ShowCardList = DependencyService.Get<IToolbarDeleagte>().getHomeCardList();

                for (var i = 0; i < ShowCardList.Count; i++)
                {
                    FitImage imgBtn = new FitImage();
                    imgBtn.BackgroundColor = Colors.Transparent;
                    imgBtn.Aspect = Microsoft.Maui.Aspect.AspectFit;
                    imgBtn.Margin = new Thickness(0, 10, 0, 0);
                    imgBtn.Source = ShowCardList[i].imageUrl;
                    // TabIndex holds the card's position in ShowCardList, which lets Image_Clicked
                    // find the tapped card's data.
                    imgBtn.TabIndex = i;
                    imgBtn.Tapped += Image_Clicked;

                    if (DeviceInfo.Platform.Equals(DevicePlatform.Android))
                    {
                        xBannerLayout.Children.Add(imgBtn);
                    }
                    else if (DeviceInfo.Platform.Equals(DevicePlatform.iOS))
                    {
                        // SizeAllocated fires once layout gives the image its size, so the header
                        // height is recomputed as each card image arrives.
                        imgBtn.SizeAllocated += OnImageLoaded;
                        xBannerLayout1.Children.Add(imgBtn);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error($"error:{ex}");
            }
        }

        /// <summary>
        /// Looks up the tapped card by its TabIndex. This depends on ShowCardList still matching
        /// the order the images were built in.
        /// </summary>
        private void Image_Clicked(object sender, EventArgs e)
        {
            var imageButton = sender as FitImage;
            if (imageButton != null)
            {
                var data = ShowCardList[imageButton.TabIndex];

                // The card's deeplink is handed to CustomScheme for navigation before the tap
                // check and the event log run.
                CustomScheme.ResumeFromURL(data.deeplink);
                VallaTro.Service.CustomScheme.TapPushTransitionCheck();
                Dictionary<string, string> sendFirebaseParams = new Dictionary<string, string>
                        {
                            { Id, data.id},
                            { Link_url, data.deeplink }
                        };
                // The card tap is sent to both targets with the card id and link as parameters.
                DebugLogSend.Log(event_EV_home_contcard, sendFirebaseParams, MethodBraze.logCustomEvent,
                                 MethodFirebase.logEvent);
            }
        }

        /// <summary>
        /// バナー取得、設定
        /// </summary>
        private async void SetBannerList()
        {
            // Turns the loading indicator on. It is turned off after the try/catch, so it clears
            // whether or not loading throws. As an async void method, callers continue without
            // waiting for it.
            ViewModel.IsIndicatorActive = true;
            try
            {
                //データベースからデータを取得して、リストビューに表示する
                var local_banners = await App.DataBase.GetHomeBanners();
                // Banner image and link URLs are built by prefixing the user's Br_url_w_sp to each
                // stored relative path.
                if (local_banners.Count > 0)
                {
                    var new_list = new List<HomeBanner>();
                    // Only the first three stored banners are used; any beyond the third are
                    // ignored.
                    for (int i = 0; i < local_banners.Count && i < 3; i++)
                    {
                        var new_item = new HomeBanner
                        {
                            Nm_content_meisai_id = local_banners[i].Nm_content_meisai_id,
                            Banner_type = local_banners[i].Banner_type,
                            Img_url_UriImageSource = new UriImageSource
                            {
                                CachingEnabled = true,
                                Uri = new(App.Instance.userItem.Br_url_w_sp + local_banners[i].Img_url)
                            },
                            Banner_link_url = App.Instance.userItem.Br_url_w_sp + local_banners[i].Banner_link_url,
                            Memo = local_banners[i].Memo,
                        };
                        new_list.Add(new_item);
                    }
                    ViewModel.BannerList = new_list;
                }
                else
                {
                    // An empty list makes every Count check below hide all three banner views.
                    ViewModel.BannerList = new List<HomeBanner>();
                }

                // MainDisplayInfo reports Width and Height in pixels, and the size branches below
                // compare against those values.
                var display = DeviceDisplay.MainDisplayInfo;

                if (DeviceInfo.Platform.Equals(DevicePlatform.Android))
                {
                    // Slots are filled from the third down. Each view shows only if the list has
                    // enough entries, so two banners hide xBanner3 and put items 1 and 0 in
                    // xBanner2 and xBanner1.
                    if (ViewModel.BannerList.Count < 3)
                    {
                        xBanner3.IsVisible = false;
                    }
                    else
                    {
                        xBanner3.IsVisible = true;
                        xBanner3.Source = ViewModel.BannerList[2].Img_url_UriImageSource;
                        // HeightRequest1_Image becomes 148 when a second or third banner exists.
                        // With a single banner it keeps its previous value.
                        ViewModel.HeightRequest1_Image = 148;
                    }

                    if (ViewModel.BannerList.Count < 2)
                    {
                        xBanner2.IsVisible = false;
                    }
                    else
                    {
                        xBanner2.IsVisible = true;
                        xBanner2.Source = ViewModel.BannerList[1].Img_url_UriImageSource;
                        ViewModel.HeightRequest1_Image = 148;
                    }

                    if (ViewModel.BannerList.Count < 1)
                    {
                        xBanner1.IsVisible = false;
                    }
                    else
                    {
                        xBanner1.IsVisible = true;
                        xBanner1.Source = ViewModel.BannerList[0].Img_url_UriImageSource;
                        // 01 = 大バナー：横スクロール
                        // 02 = 小バナー：横スクロール
                        // 03 = 大バナー：左右、上下スクロール
                        if (ViewModel.BannerList[0].Banner_type == "01")
                        {
                            // A first banner of type "01" gets a fixed height of 350 with its own
                            // margin and padding. Any other type falls through to the display-size
                            // branches.
                            ViewModel.HeightRequest0_Image = 350;
                            ViewModel.Margin_Image = new Thickness(0, 8.5, 0, 0);
                            ViewModel.Padding_Image = new Thickness(15, 5, 15, 4);
                        }
                        else
                        {
                            //CF　仕様
                            //画面解像度：720,1440 バナーの高さを　330　　＆＆ 余白は　top : 3
                            //画面解像度：1080,1920 バナーの高さを　330　　＆＆　余白は　top : 3
                            //画面解像度：1080,2160 バナーの高さを　330　　＆＆　余白は　top : 3
                            //画面解像度：1080,2400 バナーの高さを　330　　＆＆　余白は　top : 3
                            //画面解像度：1080,2520 バナーの高さを　330　　＆＆　余白は　top : 3
                            //ここでの　＆＆ 考慮しなければならない条件　（それらいずれかに当たるなら）
                            if (display.Width <= 1080 && display.Height <= 2160)
                            {
                                //自動化版
                                ViewModel.HeightRequest0_Image = 330;
                                // Branches are tested in order, so a 1080x1920 display stops here
                                // with a zero bottom margin.
                                ViewModel.Margin_Image = new Thickness(0, 3, 0, 0);

                            }
                            else if (display.Width <= 1080 && display.Height <= 2400)
                            {
                                //自動化版
                                ViewModel.HeightRequest0_Image = 330;
                                // A 1080x2340 display fails the first test because 2340 > 2160 and
                                // lands here, getting a bottom margin of -1.
                                ViewModel.Margin_Image = new Thickness(0, 3, 0, -1);
                            }
                            else if (display.Width <= 1080 && display.Height <= 2520)
                            {
                                //自動化版
                                ViewModel.HeightRequest0_Image = 330;
                                ViewModel.Margin_Image = new Thickness(0, 3, 0, 0);
                            }
                            else if (display.Width <= 1440)
                            {
                                //自動化版
                                ViewModel.HeightRequest0_Image = 330;
                                // Widths up to 1440 at any height end here. Wider displays match
                                // no branch and keep the previous height and margin.
                                ViewModel.Margin_Image = new Thickness(0, 3, 0, 0);
                            }
                        }
                    }
                }
                else if (DeviceInfo.Platform.Equals(DevicePlatform.iOS))
                {
                    // The iOS path mirrors the Android slot logic using xBanner11, xBanner22 and
                    // xBanner33, with 53 as the height for the smaller banners.
                    if (ViewModel.BannerList.Count < 3)
                    {
                        xBanner33.IsVisible = false;
                    }
                    else
                    {
                        xBanner33.IsVisible = true;
                        xBanner33.Source = ViewModel.BannerList[2].Img_url_UriImageSource;
                        ViewModel.HeightRequest1_Image = 53;
                    }

                    if (ViewModel.BannerList.Count < 2)
                    {
                        xBanner22.IsVisible = false;
                    }
                    else
                    {
                        xBanner22.IsVisible = true;
                        xBanner22.Source = ViewModel.BannerList[1].Img_url_UriImageSource;
                        ViewModel.HeightRequest1_Image = 53;
                    }

                    if (ViewModel.BannerList.Count < 1)
                    {
                        xBanner11.IsVisible = false;
                    }
                    else
                    {
                        xBanner11.IsVisible = true;
                        xBanner11.Source = ViewModel.BannerList[0].Img_url_UriImageSource;
                        // 01 = 大バナー：横スクロール
                        // 02 = 小バナー：横スクロール
                        // 03 = 大バナー：左右、上下スクロール
                        if (ViewModel.BannerList[0].Banner_type == "01")
                        {
                            // A first banner of type "01" on iOS gets height 123 and top margin
                            // 15.
                            ViewModel.HeightRequest0_Image = 123;
                            ViewModel.Margin_Image = new Thickness(0, 15, 0, 0);
                            ViewModel.Padding_Image = new Thickness(15, 5, 15, 4);
                        }
                        else
                        {
                            //CF　仕様
                            //画面解像度：　640 バナーの高さを　107　　＆＆　 余白は　top : 14
                            //画面解像度：　750 バナーの高さを　107　　＆＆　 余白は　top : 14
                            //画面解像度：　1125バナーの高さを　107　　＆＆　 余白は　top : 14
                            //画面解像度：　1170 バナーの高さを　107　　＆＆　 余白は　top : 14
                            //画面解像度：　1290バナーの高さを　107　　＆＆　 余白は　top : 14
                            //ここでの　＆＆ 考慮しなければならない条件　（それらいずれかに当たるなら）
                            if (display.Width <= 640)
                            {
                                // iPHONE 5,5s,SE など小さいデバイス
                                ViewModel.HeightRequest0_Image = 107;
                                ViewModel.Margin_Image = new Thickness(0, 14, 0, 0);
                            }
                            else if (display.Width <= 750)
                            {
                                // iPHOE 6,7,8(Lattest),SE2 機種
                                ViewModel.HeightRequest0_Image = 107;
                                ViewModel.Margin_Image = new Thickness(0, 14, 0, 0);
                            }
                            else if (display.Width <= 1125)
                            {
                                // iPhone X機種
                                ViewModel.HeightRequest0_Image = 107;
                                ViewModel.Margin_Image = new Thickness(0, 14, 0, 0);
                            }
                            else if (display.Width <= 1170)
                            {
                                // iPhone 12 mini
                                ViewModel.HeightRequest0_Image = 107;
                                ViewModel.Margin_Image = new Thickness(0, 14, 0, 0);
                            }
                            else if (display.Width <= 1290)
                            {
                                // iPhone 11・12Pro systemDisplayWidth = 1340 or 1320
                                ViewModel.HeightRequest0_Image = 107;
                                // Every width branch sets the same 107 height and 14 top margin.
                                // Displays wider than 1290 set nothing and keep earlier values.
                                ViewModel.Margin_Image = new Thickness(0, 14, 0, 0);
                            }
                            else
                            {
                                // iPHOE 8 PLUS ,iPHONE 13 機種
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged at debug level. The indicator is still reset below.
                Log.Debug($"{ex}");
            }
            ViewModel.IsIndicatorActive = false;
        }

        /// <summary>
        /// 「最近気になったクーポン」の取得、設定
        /// </summary>
        private async void SetInstantCoupon()
        {
            // Sends the user's brand and Kiki_cd, cast to int, to WA0380. Each failure path
            // empties InstantCouponList and hides the coupon row, which also drops the 50 from the
            // header height. A null network result leaves the list unchanged.
            try
            {
                // API通信リクエストデータ作成
                var request = new WA0380Request
                {
                    Brand_id = App.Instance.userItem.Brand_id,
                    Kiki_cd = (int)App.Instance.userItem.Kiki_cd,
                };

                // API通信
                var networkResult = await Network.WA0380PostAsync(request);

                // null レスポンスチェック Apiによる
                if (networkResult != null)
                {
                    // The deserialized body is read before the status check, but it is only used
                    // once the status is OK.
                    WA0380Response responseObj = networkResult.DeserializedObject;

                    // On a non-200 status, checkErrorHttpStatus handles the status and the method
                    // returns with the coupon row hidden.
                    if (!networkResult.HttpStatusCode.Equals(HttpStatusCode.OK))
                    {
                        // ネット通信高度者ステータスコードエラーチェック
                        Network.checkErrorHttpStatus(networkResult.HttpStatusCode);
                        ViewModel.InstantCouponList.Clear();
                        ViewModel.IsRecommendVisible = false;
                        return;
                    }

                    // レスポンスチェック
                    if (!responseObj.IsValid())
                    {
                        //エラーが発生しました。
                        //申し訳ありませんが、もう一度やり直してください。（※1009）
                        VallaTro.Service.AlertDialog.ShowDialogView(Resx.Translator.Instance["RCAPI_025"], "RCAPI_025");
                        // An invalid response shows the RCAPI_025 dialog and sends an error log
                        // tagged HOM01 with the device ID before emptying the list.
                        Log.Trace("デバッグ送信Line196");
                        ErrorLogSend.Log(
                            App.Instance.deviceID,
                            "1",
                            ErrorLogSend.GetCrashlogBody("HOM01", $"{Resx.Translator.Instance["RCAPI_025"]}"));
                        ViewModel.InstantCouponList.Clear();
                        ViewModel.IsRecommendVisible = false;
                        return;
                    }

                    if (networkResult.HttpStatusCode.Equals(HttpStatusCode.OK))
                    {
                        // Error_code picks the outcome: 0 fills the list, 1000 records a
                        // close-error code without a dialog, and any other code shows a dialog and
                        // logs the error.
                        if (responseObj.Error_code == 0)
                        {
                            Log.Trace("ステータス=200かつエラーコード=0の場合");

                            //リストビュー要素へ登録
                            var list_item = new List<InstantCoupon>(responseObj.Values);
                            var listitem = new List<InstantCoupon>();
                            // The old coupons are cleared before rebuilding, so the list never
                            // mixes results from two requests.
                            ViewModel.InstantCouponList.Clear();
                            // After this catch, AddRange and the Count check still run, so the
                            // final visibility follows whatever items were copied before the
                            // exception.
                            try
                            {
                                foreach (var item in list_item)
                                {
                                    var addItem = new InstantCoupon
                                    {
                                        Request_no = item.Request_no,
                                        Shisetsu_cd = item.Shisetsu_cd,
                                        Vc_tokuten_group_cd = item.Vc_tokuten_group_cd,
                                        Vc_tokuten_group_name = item.Vc_tokuten_group_name,
                                        Shohin_status = item.Shohin_status,
                                        Image_file_name = item.Image_file_name,
                                        Shohin_name = item.Shohin_name,
                                        Comment = item.Comment,
                                        Copon_flag = item.Copon_flag,
                                        Da_tekiyo_from_to = item.Da_tekiyo_from_to,
                                        Subcategory = item.Subcategory,
                                    };
                                    listitem.Add(addItem);
                                }
                            }
                            catch(Exception e)
                            {
                                ViewModel.InstantCouponList.Clear();
                                ViewModel.IsRecommendVisible = false;
                            }
                            // OCを順番を保ったまま、複数同時にaddする処理
                            // AddRang拡張メソッド
                            ViewModel.InstantCouponList.AddRange(listitem);
                            // The row becomes visible only with at least one coupon, and
                            // OnImageLoaded reads this flag for its extra 50.
                            ViewModel.IsRecommendVisible = ViewModel.InstantCouponList.Count > 0;
                            // A non-zero result from UpdateFavDate shows an RCAPI_025 alert with a
                            // close button; the coupon list already loaded stays in place.
                            if (await Network.UpdateFavDate() != 0)
                            {
                                await AlertDialog.DisplayAlert(
                                    null,
                                    Resx.Translator.Instance["RCAPI_025"],
                                    Resx.Translator.Instance["btn_close"]
                                );
                            }
                        }
                        else if (responseObj.Error_code == 1000)
                        {
                            //NW切断や不安定の場合に取り合えずRCAPI_025を出さないようにするためのエラーコード
                            //1000には注意する
                            Settings.SetCloseErrorCode($"WA0380_{responseObj.Error_code}");
                            // For code 1000, Settings receives "WA0380_1000", and the row is
                            // hidden without any dialog.
                            ViewModel.InstantCouponList.Clear();
                            ViewModel.IsRecommendVisible = false;
                            return;
                        }
                        else
                        {
                            //クーポン検索に失敗しました。
                            //申し訳ありませんが、もう一度やり直してください。（※1010）
                            VallaTro.Service.AlertDialog.ShowDialogView(Resx.Translator.Instance["RCAPI_025"], "RCAPI_025");
                            // Any other error code gets the same dialog and error log as an
                            // invalid response.
                            Log.Trace("デバッグ送信Line263");
                            ErrorLogSend.Log(
                                App.Instance.deviceID,
                                "1",
                                ErrorLogSend.GetCrashlogBody("HOM01", $"{Resx.Translator.Instance["RCAPI_025"]}"));
                            ViewModel.InstantCouponList.Clear();
                            ViewModel.IsRecommendVisible = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the network call, leaves an empty, hidden
                // coupon row.
                ViewModel.InstantCouponList.Clear();
                ViewModel.IsRecommendVisible = false;
            }
        }

        /// <summary>
        /// 画面表示前（ライフサイクル）
        /// デフォルトでTOPタブが表示されており、起動時データを読み込む必要があるため
        /// TOP画面表示前に読み込む（OnCreateとしても良いが、OnAppearingでOK）
        /// </summary>
        protected override async void OnAppearing()
        {
            // SetBannerList and SetInstantCoupon are async void and not awaited, so both loads
            // start here and run alongside the rest of this method.
            base.OnAppearing();

            // バナー取得、設定
            SetBannerList();

            // 最近気になったクーポン情報取得、設定
            SetInstantCoupon();

            // UpdateFavDati
            await Network.UpdateFavDate();

            // The one-second wait gives the loads and layout time to settle before the first
            // header recalculation, though it does not ensure they have finished. Dispatch keeps
            // the view changes on the UI thread.
            await Task.Delay(1000);
            Dispatcher.Dispatch(() =>
            {
                OnImageLoaded(null, null);
            });
            // Each header size change queues a recalculation. The HeightRequest equality check in
            // OnImageLoaded ends the cycle once the height stops changing.
            ListViewHeaderiOS.SizeChanged += (s, e) =>
            {
                Dispatcher.Dispatch(() =>
                {
                    OnImageLoaded(null, null);
                });
            };

            // From VallaTro(421) 一旦CF通りの動きで実装
            DebugLogSend.Log(event_PV_home_show, null, MethodBraze.empty,
                            MethodFirebase.logEvent);

            // The two page-view events go to different targets, as chosen by which of the
            // MethodBraze and MethodFirebase arguments is empty.
            DebugLogSend.Log(event_PV_home, null, MethodBraze.logCustomEvent,
                            MethodFirebase.empty);

            DebugLogSend.Log(PV_recommend, null, MethodBraze.logCustomEvent,
                            MethodFirebase.empty);

            // タブ活性チェック
            App.Instance.CheckIndex = tabPageID.HOM01;
        }
        /// <summary>
        /// 画面非表示時（ライフサイクル）
        /// お気に入り件数の変化をユーザー属性として送信する
        /// </summary>
        protected override async void OnDisappearing()
        {
            // Reports only moves between zero and non-zero stored favourites. With LikeCount 0 and
            // a count of 3 it sends; with 3 followed by 5 it sends nothing.
            base.OnDisappearing();
            var productFavs = await App.DataBase.GetProductFav();
            var favCount = productFavs.Count;
            // 商品お気に入り登録・解除時処理
            if (LikeCount == 0 && favCount > 0)
            {
                // The "favnum" send flag is set before the attribute is sent. The attribute value
                // is IsLikedRegisted from a fresh favourites read, or an empty string when that is
                // null.
                await App.DataBase.UpdateTbUserSendFlg("favnum", "1");
                var userProperty = new Dictionary<string, string>
                            {
                                {key_appfavorite ,new ErrorLogSend.GetEventlogBody("","", await App.DataBase.GetProductFav()).IsLikedRegisted??""}
                            };
                //Brazeの場合、スペースやメソッド名の文字数に問題がある為、「userProperty」にパラメーターを直接記入しているが、遷移中画面は取れるため問題なし
                DebugLogSend.Log(null, userProperty, MethodBraze.setCustomUserAttribute, MethodFirebase.userprofile);
            }
            else if (LikeCount > 0 && favCount == 0)
            {
                // The some-to-zero case sends the same flag and attribute as the zero-to-some
                // case.
                await App.DataBase.UpdateTbUserSendFlg("favnum", "1");
                var userProperty = new Dictionary<string, string>
                            {
                                {key_appfavorite ,new ErrorLogSend.GetEventlogBody("","", await App.DataBase.GetProductFav()).IsLikedRegisted??""}
                            };
                //Brazeの場合、スペースやメソッド名の文字数に問題がある為、「userProperty」にパラメーターを直接記入しているが、遷移中画面は取れるため問題なし
                DebugLogSend.Log(null, userProperty, MethodBraze.setCustomUserAttribute, MethodFirebase.userprofile);
            }
            // The count is stored on every disappearance, whichever branch ran, and becomes the
            // baseline for the next comparison.
            LikeCount = favCount;
        }
        /// <summary>
        /// ★★★★★★★★★★★★★★★★★★★★★★★★
        /// おすすめクーポンの商品選択処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Handle_InstantCouponList(object sender, ItemTappedEventArgs e)
        {
            try
            {
                Log.Trace("おすすめクーポン押下");
                // The cast assumes every list item is an InstantCoupon. Any other type throws, and
                // the catch below logs it.
                var item = (InstantCoupon)e.Item;

                // The tap event is logged by an async void method, so navigation starts without
                // waiting for the sub-category lookup.
                Handle_InstantCouponList_SendMessage(item);

                // If no INoticeDetailTransition is registered, the null-conditional call skips
                // navigation silently.
                App.GetTransition<INoticeDetailTransition>()?
                    .ToProductDetailAsync(
                        item.Request_no.ToString(),
                        item.Vc_tokuten_group_cd.ToString(),
                        item,
                        null,
                        null);
            }
            catch (Exception ex)
            {
                Log.Debug($"{ex}");
            }
        }

        /// <summary>
        /// ★★★★★★★★★★★★★★★★★★★★★★★★
        /// おすすめクーポンのサブカテゴリ名カラ名前の取得及び各種ログ送信
        /// </summary>
        /// <param name="item"></param>
        private async void Handle_InstantCouponList_SendMessage(InstantCoupon item)
        {
            // Looks up the sub-category display name in the database, then sends it with the
            // coupon's identifiers in the tap event.
            var sub_name = await App.DataBase.GetTbSubCategoryNameAsync(item.Subcategory);
          
            DebugLogSend.Log(EV_recommend_tap, new Dictionary<string, string>
            {
                { "sub_category", item.Subcategory},
                { "sub_cat_nm",sub_name},
                { "shohin_name",item.Shohin_name},
                { "request_no",item.Request_no},
                { "coupon_flg",item.Copon_flag},
            }, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
        }
    }
}
