/*
 * Backs a coupon and product detail page with bindable properties, each setter raising
 * OnPropertyChanged so the view refreshes. The layout properties recompute margins, paddings and
 * sizes from the platform and the main display's pixel size every time they are read. LoadCoupon
 * makes sure the user record is loaded from the local database and then hands off to
 * NativeCouponDetailModel.LoadCouponAsync. setProductData turns the public coupounDetail response
 * into texts, an image URL, footer button states, the favorite icon and course-grouped tokuten
 * lists, and then raises RefreshStoreData. setFavorite, setUnFavorite, updateFavIcon, setFooter
 * and setProductData all read coupounDetail, so it must be assigned before any of them runs.
 */
using VallaTro.AppLog;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.Resx;
using VallaTro.UI.Views;
using VallaTro.AppConvert;
using VallaTro.DB;
using VallaTro.Models.TeldaVo;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Microsoft.Maui.Devices;
using System.Windows.Input;
using VallaTro.Service;
using System.Text.Json;
namespace VallaTro.UI.Pages
{
    /// <summary>
    /// Instances come from NewInstance, which delegates to
    /// NativeCouponDetailModel.NewViewModelInstance. Commands and loading are forwarded to the
    /// model field together with this instance.
    /// </summary>
    public class NativeCouponDetailViewModel : BaseViewModel
    {
        #region フィールド
        /// <summary>
        /// These initial values are what the layout getters return when no size branch matches, for
        /// example on iOS for Stack_Margin, or after a setter stored a new value.
        /// </summary>
        private Thickness _Stack_Margin = new Thickness(0, 15, 0, 0);
        private Thickness _Stack2_Margin = new Thickness(0, 5, 0, 0);

        private Thickness _Padding_Image = new Thickness(20, 0, 20, 20);
        private int _HeightRequest_Category = 250;
        private int _WidthRequest_Category = 315;

        private Thickness _PaddingSec_Image = new Thickness(0, 0, 0, 0);

        private Thickness _PaddingThree_Image = new Thickness(0, 0, 0, 6);

        private bool _StatusLabelVisible = true;

        /// <summary>
        /// Every call into the model passes this view model as its first argument, so the model
        /// works on this instance's state.
        /// </summary>
        private NativeCouponDetailModel model = new NativeCouponDetailModel();

        private bool _PageVisible;

        private bool _isIndicatorShow = true;

        private bool _LanguageListVisible;

        private string _RequestNoTitle;
        private string _ShohinStatusText;
        private string _Html;

        /// <summary>
        /// A public field rather than a notifying property, so assigning it updates nothing in the
        /// view by itself. The favorite methods and setProductData read Request_no,
        /// Vc_tokuten_group_cd and the other response values from it.
        /// </summary>
        public WA0320Response coupounDetail;
        public WA0330Response storeDetailList;
        private ImageSource _FavButtonImage = ImageSource.FromFile("favorite_off");
        private string _couponName;
        private string _TextComment;
        private string _detailCoupon;
        private bool _IsNativeProduct;
        private bool _IsOutsideProduct;
        private string _notes;
        private string _memberId;
        private string _contentOfDate;
        private string _contentOfYear; //lanbevo
        private string _imgUrl;
        private string _productTitle;
        private string _productCouponName;
        /// <summary>
        /// Default text of SelectAreaName until something assigns a different area name.
        /// </summary>
        private string _SelectAreaName = "都道府県を選択";
        private string _AreaNames;
        /// <summary>
        /// Rebuilt from the keys of StoreMap by CategoryListUpdate, pairing each key with its name
        /// from the database.
        /// </summary>
        public ObservableCollection<AreaItems> AreaKenItems { get; set; } = new ObservableCollection<AreaItems>();
        /// <summary>
        /// These flags start true, and setFooter and setProductData only ever set them to false.
        /// Nothing in this class sets them back, so reusing one instance for another coupon keeps
        /// any earlier false value.
        /// </summary>
        private bool _useCouponButtonIsEnable = true; //利用ボタン実装可否
        private bool _DetailIsVisible = true; //詳細ボタン実装可否
        private bool _siteConfirmIsVisible = true;
        private string _detailCaution;
        private bool _detailCautionShow = true;
        private int labelLineLength = 9;
        private int tokutenLineLength = 13;
        private int labelLineHeight = 17;

        /// <summary>
        /// setProductData invokes this directly, without a null check, when Coupon_flg is "1" and
        /// Shisetsu_cd is not blank. A handler must be attached before that happens, or the
        /// exception is caught and logged and the page is never made visible.
        /// </summary>
        public event EventHandler RefreshStoreData;//該当する店舗一覧の更新をする
        /// <summary>
        /// Written by updateFavIcon from the database lookup; setFavorite and setUnFavorite change
        /// only the icon, not this field.
        /// </summary>
        public bool isFavorite;
        #endregion
        #region PropertyImage
        /// <summary>
        /// On non-iOS devices the top margin is chosen from the display size on every read. For
        /// example, a 1080x2340 display fails the 2160 height test and matches the 2400 test,
        /// giving a top of 13. Widths above 1440, and iOS, keep the stored value, so a value set
        /// through the setter survives only on those devices.
        /// </summary>
        public Thickness Stack_Margin
        {
            get
            {
                var displayInfo = DeviceDisplay.MainDisplayInfo;
                if (DeviceInfo.Platform != DevicePlatform.iOS)
                {
                    if (displayInfo.Width <= 1080 && displayInfo.Height <= 2160)
                    {
                        _Stack_Margin = new Thickness(0, 15, 0, 0);
                    }
                    else if (displayInfo.Width <= 1080 && displayInfo.Height <= 2400)
                    {
                        _Stack_Margin = new Thickness(0, 13, 0, 0);
                    }
                    else if (displayInfo.Width <= 1080 && displayInfo.Height <= 2520)
                    {
                        _Stack_Margin = new Thickness(0, 15, 0, 0);
                    }
                    else if (displayInfo.Width <= 1440)
                    {
                        _Stack_Margin = new Thickness(0, 15, 0, 0);
                    }
                }
                return _Stack_Margin;
            }
            set
            {
                _Stack_Margin = value;
                OnPropertyChanged(nameof(Stack_Margin));
            }
        }

        /// <summary>
        /// Same scheme as Stack_Margin: on a 1080x2400 display the top is 7, up to 2520 high it is
        /// 5, and wider than 1440 keeps the stored value.
        /// </summary>
        public Thickness Stack2_Margin
        {
            get
            {
                var displayInfo = DeviceDisplay.MainDisplayInfo;
                if (DeviceInfo.Platform != DevicePlatform.iOS)
                {
                    if (displayInfo.Width <= 1080 && displayInfo.Height <= 2400)
                    {
                        _Stack2_Margin = new Thickness(0, 7, 0, 0);
                    }
                    else if (displayInfo.Width <= 1080 && displayInfo.Height <= 2520)
                    {
                        _Stack2_Margin = new Thickness(0, 5, 0, 0);
                    }
                    else if (displayInfo.Width <= 1440)
                    {
                        _Stack2_Margin = new Thickness(0, 5, 0, 0);
                    }
                }
                return _Stack2_Margin;
            }
            set
            {
                _Stack2_Margin = value;
                OnPropertyChanged(nameof(Stack2_Margin));
            }
        }

        /// <summary>
        /// On iOS, a width up to 1125 gives a top of 6 and a width up to 1170 gives a top of 0.
        /// Wider iOS displays keep the stored value, initially (20,0,20,20). On other platforms
        /// every branch uses a top of -13, which pulls the image up. Only the 1080x2160 class uses
        /// horizontal 10 and bottom 8 instead of 20 and 7. Because the final else matches
        /// everything else, the setter value never survives a read on non-iOS.
        /// </summary>
        public Thickness Padding_Image
        {
            get
            {
                var displayInfo = DeviceDisplay.MainDisplayInfo;
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    if (displayInfo.Width <= 1125)
                    {
                        _Padding_Image = new Thickness(20, 6, 20, 7);
                    }
                    else if (displayInfo.Width <= 1170)
                    {
                        _Padding_Image = new Thickness(20, 0, 20, 7);
                    }
                }
                else
                {
                    if (displayInfo.Width <= 1080 && displayInfo.Height <= 2160)
                    {
                        _Padding_Image = new Thickness(10, -13, 10, 8);
                    }
                    else if (displayInfo.Width <= 1080 && displayInfo.Height <= 2400)
                    {
                        _Padding_Image = new Thickness(20, -13, 20, 7);
                    }
                    else if (displayInfo.Width <= 1080 && displayInfo.Height <= 2520)
                    {
                        _Padding_Image = new Thickness(20, -13, 20, 7);
                    }
                    else if (displayInfo.Width <= 1440)
                    {
                        _Padding_Image = new Thickness(20, -13, 20, 7);
                    }
                    else
                    {
                        _Padding_Image = new Thickness(20, -13, 20, 7);
                    }
                }
                return _Padding_Image;
            }
            set
            {
                _Padding_Image = value;
                OnPropertyChanged(nameof(Padding_Image));
            }
        }

        /// <summary>
        /// On non-iOS the matching branches return at once without storing, so a value assigned
        /// through the setter is ignored for those sizes. For example, 1080x2340 returns 691 and
        /// 1440x2960 returns 720. On iOS the chosen height is stored: width up to 1125 gives 238,
        /// up to 1170 gives 250. Any display that matches no branch returns the stored value.
        /// </summary>
        public int HeightRequest_Category
        {
            get
            {
                var displayInfo = DeviceDisplay.MainDisplayInfo;
                int displayWidth = (int)displayInfo.Width;
                int displayHeight = (int)displayInfo.Height;
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    if (displayWidth <= 1125)
                    {
                        _HeightRequest_Category = 238;
                    }
                    else if (displayWidth <= 1170)
                    {
                        _HeightRequest_Category = 250;
                    }
                }
                else
                {
                    if (displayWidth <= 1080 && displayHeight <= 2160)
                    {
                        return 720;
                    }
                    else if (displayWidth <= 1080 && displayHeight <= 2400)
                    {
                        return 691;
                    }
                    else if (displayWidth <= 1080 && displayHeight <= 2520)
                    {
                        return 691;
                    }
                    else if (displayWidth <= 1440 && displayHeight <= 2960)
                    {
                        return 720;
                    }
                }
                return _HeightRequest_Category;
            }
            set
            {
                _HeightRequest_Category = value;
                OnPropertyChanged(nameof(HeightRequest_Category));
            }
        }

        /// <summary>
        /// On iOS a width up to 1125 stores 315 and up to 1170 stores 325. On other platforms any
        /// display up to 1080 wide and 2520 high, or up to 1440 wide and 2960 high, stores 1400.
        /// Other sizes return the last stored value.
        /// </summary>
        public int WidthRequest_Category
        {
            get
            {
                var displayInfo = DeviceDisplay.MainDisplayInfo;
                int displayWidth = (int)displayInfo.Width;
                int displayHeight = (int)displayInfo.Height;
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    if (displayWidth <= 1125)
                    {
                        _WidthRequest_Category = 315;
                    }
                    else if (displayWidth <= 1170)
                    {
                        _WidthRequest_Category = 325;
                    }
                }
                else
                {
                    if (displayWidth <= 1080 && displayHeight <= 2400)
                    {
                        _WidthRequest_Category = 1400;
                    }
                    else if (displayWidth <= 1080 && displayHeight <= 2520)
                    {
                        _WidthRequest_Category = 1400;
                    }
                    else if (displayWidth <= 1440 && displayHeight <= 2960)
                    {
                        _WidthRequest_Category = 1400;
                    }
                }
                return _WidthRequest_Category;
            }
            set
            {
                _WidthRequest_Category = value;
                OnPropertyChanged(nameof(WidthRequest_Category));
            }
        }

        /// <summary>
        /// Every branch yields a top of 200. On non-iOS the final else makes the setter value
        /// irrelevant. On iOS, displays wider than 1170 keep whatever was stored.
        /// </summary>
        public Thickness PaddingSec_Image
        {
            get
            {
                var displayInfo = DeviceDisplay.MainDisplayInfo;
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    if (displayInfo.Width <= 1125)
                    {
                        _PaddingSec_Image = new Thickness(0, 200, 0, 0);
                    }
                    else if (displayInfo.Width <= 1170)
                    {
                        _PaddingSec_Image = new Thickness(0, 200, 0, 0);
                    }
                }
                else
                {
                    if (displayInfo.Width <= 1080 && displayInfo.Height <= 2400)
                    {
                        _PaddingSec_Image = new Thickness(0, 200, 0, 0);
                    }
                    else if (displayInfo.Width <= 1080 && displayInfo.Height <= 2520)
                    {
                        _PaddingSec_Image = new Thickness(0, 200, 0, 0);
                    }
                    else if (displayInfo.Width <= 1440)
                    {
                        _PaddingSec_Image = new Thickness(0, 200, 0, 0);
                    }
                    else
                    {
                        _PaddingSec_Image = new Thickness(0, 200, 0, 0);
                    }
                }
                return _PaddingSec_Image;
            }
            set
            {
                _PaddingSec_Image = value;
                OnPropertyChanged(nameof(PaddingSec_Image));
            }
        }

        /// <summary>
        /// iOS always gets zero padding, replacing any set value. Other platforms return the stored
        /// value, initially a bottom of 6.
        /// </summary>
        public Thickness PaddingThree_Image
        {
            get
            {
                var displayInfo = DeviceDisplay.MainDisplayInfo;
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    _PaddingThree_Image = new Thickness(0, 0, 0, 0);
                }
                return _PaddingThree_Image;
            }
            set
            {
                _PaddingThree_Image = value;
                OnPropertyChanged(nameof(PaddingThree_Image));
            }
        }
        #endregion

        public bool StatusLabelVisible
        {
            get { return _StatusLabelVisible; }
            set
            {
                _StatusLabelVisible = value;
                OnPropertyChanged(nameof(StatusLabelVisible));
            }
        }

        public bool PageVisible
        {
            get { return _PageVisible; }
            set
            {
                _PageVisible = value;
                OnPropertyChanged(nameof(PageVisible));
            }
        }

        public bool isIndicatorShow
        {
            get { return _isIndicatorShow; }
            set
            {
                _isIndicatorShow = value;
                OnPropertyChanged(nameof(isIndicatorShow));
            }
        }

        /// <summary>
        /// A new Command is created on each read of the property. Its execution forwards to the
        /// model with this view model, ignoring the command parameter.
        /// </summary>
        public Command NativeCouponDetailCloseCommand
        {
            get
            {
                return new Command((obj) => { model!.NativeCouponDetailCloseCommand(this); });
            }
        }

        internal static NativeCouponDetailViewModel NewInstance()
        {
            return NativeCouponDetailModel.NewViewModelInstance();
        }


        /// <summary>
        /// async void, so the caller cannot await completion or observe exceptions. If no user
        /// record is cached, it is read from the database. If that is still null, an alert with
        /// only a close button appears. With no accept button DisplayAlert yields false, so the
        /// page is closed through the header transition and loading stops. Otherwise id, the
        /// tokuten update callback and the optional area go to the model.
        /// </summary>
        internal async void LoadCoupon(string id, Action updateTokuten, string area = null)
        {
            IsIndicatorActive = true;

            if (App.Instance.userItem == null)
            {
                App.Instance.userItem = await App.DataBase.GetUserItemAsync();
                if (App.Instance.userItem == null)
                {
                    bool ret1 = await App.Current.MainPage.DisplayAlert(string.Empty, Translator.Instance["db_read_error"], null, Translator.Instance["btn_close"]);
                    if (!ret1)
                    {
                        App.GetTransition<ISimpleHeaderTransition>()?.CloseButtonClick(false);
                        return;
                    }
                }
            }
            await model.LoadCouponAsync(this ,id, updateTokuten, area);
        }

        public bool LanguageListVisible
        {
            get { return _LanguageListVisible; }
            set
            {
                _LanguageListVisible = value;
                OnPropertyChanged(nameof(LanguageListVisible));
            }
        }

        /// <summary>
        /// The link handling itself lives in the model; this only forwards the URL with this
        /// instance.
        /// </summary>
        internal void LinkClicked(string url)
        {
            model.OpenOtherAppByLink(this, url);
        }

        public string RequestNoTitle
        {
            get { return _RequestNoTitle; }
            set
            {
                _RequestNoTitle = value;
                OnPropertyChanged(nameof(RequestNoTitle));
            }
        }

        public string ShohinStatusText
        {
            get { return _ShohinStatusText; }
            set
            {
                _ShohinStatusText = value;
                OnPropertyChanged(nameof(ShohinStatusText));
            }
        }

        public string Html
        {
            get { return _Html; }
            set
            {
                _Html = value;
                OnPropertyChanged(nameof(Html));
            }
        }

        /// <summary>
        /// Each execution flips LanguageListVisible, so a second tap hides the list that the first
        /// tap showed.
        /// </summary>
        public ICommand LanguageHeaderCommand
        {
            get
            {
                return new Command((obj) =>
                {
                    LanguageListVisible = !LanguageListVisible;
                });
            }
        }

        public string CouponName
        {
            get { return _couponName; }
            set
            {
                _couponName = value;
                OnPropertyChanged(nameof(CouponName));
            }
        }

        public string TextComment
        {
            get { return _TextComment; }
            set
            {
                _TextComment = value;
                OnPropertyChanged(nameof(TextComment));
            }
        }

        public string detailCoupon
        {
            get { return _detailCoupon; }
            set
            {
                _detailCoupon = value;
                OnPropertyChanged(nameof(detailCoupon));
            }
        }

        public bool IsNativeProduct
        {
            get { return _IsNativeProduct; }
            set
            {
                _IsNativeProduct = value;
                OnPropertyChanged(nameof(IsNativeProduct));
            }
            
        }

        public bool IsOutsideProduct
        {
            get { return _IsOutsideProduct; }
            set
            {
                _IsOutsideProduct = value;
                OnPropertyChanged(nameof(IsOutsideProduct));
            }

        }
        public string notes
        {
            get { return _notes; }
            set
            {
                _notes = value;
                OnPropertyChanged(nameof(notes));
            }
        }

        public string memberId
        {
            get { return _memberId; }
            set
            {
                _memberId = value;
                OnPropertyChanged(nameof(memberId));
            }
        }
        public string contentOfDate
        {
            get { return _contentOfDate; }
            set
            {
                _contentOfDate = value;
                OnPropertyChanged(nameof(contentOfDate));
            }
        }
        public string contentOfYear //zdc追加箇所
        {
            get { return _contentOfYear; }
            set
            {
                _contentOfYear = value;
                OnPropertyChanged(nameof(contentOfYear));
            }
        }

        public string shgrId { get; internal set; }

        public string categroyId { get; internal set; }

        public string Vc_tokuten_group_cd { get; internal set; }

        public string imgUrl
        {
            get { return _imgUrl; }
            set
            {
                _imgUrl = value;
                OnPropertyChanged(nameof(imgUrl));
            }
        }

        /// <summary>
        /// The icon switches to "on" before the database insert, keyed by the Request_no and
        /// Vc_tokuten_group_cd pair, and then a popup confirms it. If coupounDetail is null, the
        /// insert fails or no IMessagePopup is registered, the exception is only logged and the
        /// icon stays "on". async void, so callers cannot wait for the write.
        /// </summary>
        public async void setFavorite()
        {
            try
            {
                FavButtonImage = ImageSource.FromFile("favorite_on");
                await App.DataBase.InsertProductFavAsync(new TB_PRODUCT_FAV_ITEM() { request_no = coupounDetail.Request_no, vc_tokuten_group_cd = coupounDetail.Vc_tokuten_group_cd });
                var messagePopup = DependencyService.Get<IMessagePopup>();
                messagePopup.MessagePopup(Resx.Translator.Instance["RCAPI_022"], false);
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
        }

        /// <summary>
        /// Mirror of setFavorite: the icon turns "off" first, then the row with the same key pair
        /// is deleted and a different message is shown. Failures are only logged.
        /// </summary>
        public async void setUnFavorite()
        {
            try
            {
                FavButtonImage = ImageSource.FromFile("favorite_off");
                await App.DataBase.DeleteProductFavAsync(new TB_PRODUCT_FAV_ITEM() { request_no = coupounDetail.Request_no, vc_tokuten_group_cd = coupounDetail.Vc_tokuten_group_cd });
                var messagePopup = DependencyService.Get<IMessagePopup>();
                messagePopup.MessagePopup(Resx.Translator.Instance["RCAPI_023"], false);
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
        }

        /// <summary>
        /// The keys are copied into a list first, so the loop does not enumerate the dictionary
        /// itself across the awaits. Names are looked up one key at a time, so the view sees the
        /// collection fill item by item after Clear. An exception part way through leaves only the
        /// items added so far. For example, keys "13" and "14" produce two items whose AreaID is
        /// the key and whose AreaNames is the database result.
        /// </summary>
        public async void CategoryListUpdate()
        {
            try
            {
                var storeMapKeys = new List<string>(StoreMap.Keys);
                AreaKenItems.Clear();

                foreach (string key in storeMapKeys)
                {
                    string areaName = await App.DataBase.GetTbKenNameAsync(key);
                    AreaKenItems.Add(new AreaItems { AreaID = key, AreaNames = areaName});
                }
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
        }

        public ImageSource FavButtonImage
        {
            get { return _FavButtonImage; }
            set
            {
                _FavButtonImage = value;
                OnPropertyChanged(nameof(FavButtonImage));
            }
        }

        public string productTitle
        {
            get { return _productTitle; }
            set
            {
                _productTitle = value;
                OnPropertyChanged(nameof(productTitle));
            }
        }

        public string productCouponName
        {
            get { return _productCouponName; }
            set
            {
                _productCouponName = value;
                OnPropertyChanged(nameof(productCouponName));
            }
        }

        public string SelectAreaName
        {
            get { return _SelectAreaName; }
            set
            {
                _SelectAreaName = value;
                OnPropertyChanged(nameof(SelectAreaName));
            }
        }

        public string AreaNames
        {
            get { return _AreaNames; }
            set
            {
                _AreaNames = value;
                OnPropertyChanged(nameof(AreaNames));
            }
        }

        public bool useCouponButtonIsEnable
        {
            get { return _useCouponButtonIsEnable; }
            set
            {
                _useCouponButtonIsEnable = value;
                OnPropertyChanged(nameof(useCouponButtonIsEnable));
            }
        }

        public bool DetailIsVisible
        {
            get { return _DetailIsVisible; }
            set
            {
                _DetailIsVisible = value;
                OnPropertyChanged(nameof(DetailIsVisible));
            }
        }

        public bool siteConfirmIsVisible
        {
            get { return _siteConfirmIsVisible; }
            set
            {
                _siteConfirmIsVisible = value;
                OnPropertyChanged(nameof(siteConfirmIsVisible));
            }
        }

        public string detailCaution
        {
            get { return _detailCaution; }
            set
            {
                _detailCaution = value;
                OnPropertyChanged(nameof(detailCaution));
            }
        }
        public bool detailCautionShow
        {
            get { return _detailCautionShow; }
            set
            {
                _detailCautionShow = value;
                OnPropertyChanged(nameof(detailCautionShow));
            }
        }


        /// <summary>
        /// Keys are the area IDs that CategoryListUpdate turns into AreaKenItems; each value is the
        /// list of Tempo entries for that key.
        /// </summary>
        public Dictionary<string, List<Tempo>> StoreMap = new Dictionary<string, List<Tempo>>();

        /// <summary>
        /// A plain List, so changes raise no notification. setProductData signals a rebuild through
        /// its updateTokuten callback instead.
        /// </summary>
        public List<TokutenListGrouped> TokutenList = new List<TokutenListGrouped>();
        
        
        /// <summary>
        /// Only a return value of 0 from Network.UpdateFavDate counts as success. Then the favorite
        /// state is read from the local database for this coupon's Request_no and
        /// Vc_tokuten_group_cd pair, and the icon is set to match. Any other value shows an error
        /// alert and leaves both isFavorite and the icon unchanged.
        /// </summary>
        public async Task updateFavIcon()
        {
            var ret = await AppNet.Network.UpdateFavDate();

            if (ret == 0)
            {
                isFavorite = await App.DataBase.IsProductFav(coupounDetail.Request_no, coupounDetail.Vc_tokuten_group_cd);
                if (isFavorite)
                    FavButtonImage = ImageSource.FromFile("favorite_on");
                else
                    FavButtonImage = ImageSource.FromFile("favorite_off");
            }
            else
            {
                await AlertDialog.DisplayAlert(null, Translator.Instance["RCAPI_025"], Translator.Instance["btn_close"]);
            }
        }

        /// <summary>
        /// async void, so the caller cannot await it, and exceptions end in the catch blocks. The
        /// footer flags are set first, and the favorite refresh is awaited before any text is
        /// filled. PageVisible and hiding the indicator happen only if nothing in the outer block
        /// throws. For example, a null Coupon_flg stops processing there and leaves the loading
        /// indicator showing.
        /// </summary>
        public async void setProductData(Action updateTokuten = null)
        {
            try
            {
                setFooter();
                await updateFavIcon();
                RequestNoTitle = "申込No." + coupounDetail.Request_no;

                // Reads the cached user record without a null check, so LoadCoupon's reload, or an
                // earlier one, must have set App.Instance.userItem.
                string url = App.Instance.userItem.Br_url_w_sp;

                // The image URL is the base URL joined directly to the file name. If the joined
                // string fails isValidUrl, the local "noimage.png" is bound instead.
                imgUrl = url + coupounDetail.Image_file_name;
                if (!JsonValueCheck.isValidUrl(url + coupounDetail.Image_file_name, false))
                    imgUrl = "noimage.png";

                productTitle = coupounDetail.Shohin_name;

                // The caution text is shown only for coupon-type products that have a Shisetsu_cd.
                // The same condition at the store refresh below decides whether the store list is
                // reloaded.
                if (coupounDetail.Coupon_flg.Equals("1") && !string.IsNullOrWhiteSpace(coupounDetail.Shisetsu_cd))
                {
                    detailCaution = Translator.Instance["detail_caution"];
                }
                else
                {
                    detailCautionShow = false;
                }

                TextComment = coupounDetail.Vc_tokuten_group_biko;
                // The biko text may be null, and then it is bound as is. On iOS it is wrapped in a
                // paragraph with 1.5 line height before the replacement. Each "**" becomes a line
                // break, so "A**B" becomes "A<br>B".
                if (TextComment != null)
                {
                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                        TextComment = "<p style=\"line-height:1.5\">" + TextComment + "</p>";

                    TextComment = TextComment.Replace("**", "<br>");
                }

                // The translation key is built from the status value, so a Shohin_status of "2"
                // looks up "good_status_2".
                ShohinStatusText = Translator.Instance["good_status_" + coupounDetail.Shohin_status];
                
                try
                {
                    // Tokuten values are grouped by course name. For example, values with course
                    // names A, B, A give two groups: A with two entries and B with one. A null
                    // course name on an entry throws inside the FindAll lambda. That exception is
                    // caught just below, so grouping stops but the rest of the page still loads.
                    // The callback runs only when at least one group was built.
                    var courseNames = coupounDetail.Values.Select(a => a.Vc_tokuten_course_name).Distinct().ToList();

                    TokutenList.Clear();
                    if (courseNames.Count > 0)
                    {
                        foreach (var courseName in courseNames)
                        {
                            var groupedTokutenList = new TokutenListGrouped
                            {
                                productCouponName = courseName,
                                tokutens = new List<Tokuten>(coupounDetail.Values.FindAll(a => a.Vc_tokuten_course_name.Equals(courseName)))
                            };
                            TokutenList.Add(groupedTokutenList);
                        }

                        if (updateTokuten != null)
                        {
                            updateTokuten();
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Debug($"{e}");
                }

                if (coupounDetail.Coupon_flg.Equals("1") && !string.IsNullOrWhiteSpace(coupounDetail.Shisetsu_cd))
                {
                    RefreshStoreData.Invoke(this, EventArgs.Empty);
                }

                PageVisible = true;
                IsIndicatorActive = false;

            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
        }

        /// <summary>
        /// For coupon-type products (Coupon_flg "1"), the use button is disabled when Coupon_url is
        /// blank or Shohin_status is "2", "3" or "4". For example, a set URL with status "3"
        /// disables it. The detail button is hidden when Shohin_riyo_url is blank. For other
        /// products, only the site-confirm button is hidden when Shohin_riyo_url is blank. A null
        /// Coupon_flg or Shohin_status throws and is only logged.
        /// </summary>
        public void setFooter()
        {
            try
            {
                if (coupounDetail.Coupon_flg.Equals("1"))
                {
                    if (!string.IsNullOrWhiteSpace(coupounDetail.Coupon_url))
                    {
                        if (coupounDetail.Shohin_status.Equals("2")
                            || coupounDetail.Shohin_status.Equals("3")
                            || coupounDetail.Shohin_status.Equals("4"))
                        {
                            useCouponButtonIsEnable = false;
                        }
                    }
                    else
                    {
                        useCouponButtonIsEnable = false;
                    }

                    if (string.IsNullOrWhiteSpace(coupounDetail.Shohin_riyo_url))
                    {
                        DetailIsVisible = false;
                    }
                }
                else if (string.IsNullOrWhiteSpace(coupounDetail.Shohin_riyo_url))
                {
                    siteConfirmIsVisible = false;
                }
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
        }

        /// <summary>
        /// One course name together with the tokuten entries that share it, as built in
        /// setProductData.
        /// </summary>
        public class TokutenListGrouped
        {
            public string productCouponName { get; set; }
            public List<Tokuten> tokutens { get; set; }
        }
    }

    /// <summary>
    /// One row for the area list: the StoreMap key as AreaID and the name read from the database as
    /// AreaNames.
    /// </summary>
    public class AreaItems
    {
        public string AreaNames { get; set; }
        public string AreaID { get; set; }   
    }
}
