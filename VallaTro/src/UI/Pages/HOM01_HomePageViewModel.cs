/*
 * Backs the home page with bindable image layout values, a recommend-visibility flag, a coupon
 * collection and a banner list, and it handles banner taps. A tap reaches
 * Handle_BannerItemSelected with the banner index as a string. The command parses the index and
 * hands it to an async handler, which looks up the banner, picks an analysis event name from its
 * position, and either asks for confirmation first or goes straight on, depending on a stored
 * setting. Going on logs the analysis event, then opens the banner link externally when the link
 * passes a URL check.
 */
using System.Collections.ObjectModel;
using VallaTro.AppLog;
using VallaTro.Models.TeldaVo;
using VallaTro.Resx;
using VallaTro.Service;
using System.Collections.Generic;
using VallaTro.AppConvert;

namespace VallaTro.UI.Pages
{
    public class HOM01_HomePageViewModel : BaseViewModel
    {
        #region Const

        const string key_brand_name = "brand_name";
        const string key_brand_id = "brand_ID";
        const string key_memo = "memo";
        /// <summary>
        /// Analysis event names for banner positions 0, 1 and 2; any other position sends an empty
        /// event name.
        /// </summary>
        const string event_banner_tapped1 = "EV_banner1";
        const string event_banner_tapped2 = "EV_banner2";
        const string event_banner_tapped3 = "EV_banner3";
        const string key_nm_content_meisai_id = "nm_content_meisai_id";
        /// <summary>
        /// Screen name attached to crash reports when a banner link fails to open.
        /// </summary>
        const string event_home_show = "画面_ホーム";

        #endregion

        #region Property

        private HOM01_HomePageModel model = new HOM01_HomePageModel();

        public ObservableCollection<InstantCoupon> InstantCouponList { get; set; }
            = new ObservableCollection<InstantCoupon>();

        public Thickness Padding_Image
        {
            get { return _Padding_Image; }
            set { _Padding_Image = value; OnPropertyChanged(nameof(Padding_Image)); }
        }
        public Thickness Margin_Image
        {
            get { return _Margin_Image; }
            set { _Margin_Image = value; OnPropertyChanged(nameof(Margin_Image)); }
        }
        public int HeightRequest0_Image
        {
            get { return _HeightRequest0_Image; }
            set { _HeightRequest0_Image = value; OnPropertyChanged(nameof(HeightRequest0_Image)); }
        }
        public int HeightRequest1_Image
        {
            get { return _HeightRequest1_Image; }
            set { _HeightRequest1_Image = value; OnPropertyChanged(nameof(HeightRequest1_Image)); }
        }
        public Thickness IOSPadding_Image
        {
            get { return _IOSPadding_Image; }
            set { _IOSPadding_Image = value; OnPropertyChanged(nameof(IOSPadding_Image)); }
        }

        /// <summary>
        /// Defaults for the image layout bindings. Thickness arguments run left, top, right,
        /// bottom, so the default padding has a bottom of -2 while the iOS variant uses 13.
        /// </summary>
        private Thickness _Padding_Image = new Thickness(15, 5, 15, -2);
        private Thickness _Margin_Image = new Thickness(0, 10, 0, 0);
        private int _HeightRequest0_Image = 350;
        private int _HeightRequest1_Image = 100;
        private Thickness _IOSPadding_Image = new Thickness(15, 5, 15, 13);

        /// <summary>
        /// Public field: writing it directly skips OnPropertyChanged, so bindings only see changes
        /// made through IsRecommendVisible.
        /// </summary>
        public bool isRecommendVisible = false;

        /// <summary>
        /// おすすめ商品を表示するかどうかを決定
        /// </summary>
        public bool IsRecommendVisible
        {
            get { return isRecommendVisible; }
            set { isRecommendVisible = value; OnPropertyChanged(nameof(IsRecommendVisible)); }
        }

        /// <summary>
        /// A change is raised only when the whole list is replaced; editing the List in place does
        /// not refresh bindings.
        /// </summary>
        List<HomeBanner> _BannerList;
        /// <summary>
        /// Brand/キャンペーン枠リスト
        /// </summary>
        public List<HomeBanner> BannerList
        {
            get { return _BannerList; }
            set { _BannerList = value; OnPropertyChanged(nameof(BannerList)); }
        }

        #endregion

        #region NewInstance

        /// <summary>
        /// Each call yields a fresh view model through the model's factory, so no instance is
        /// shared.
        /// </summary>
        internal static HOM01_HomePageViewModel NewInstance()
        {
            return HOM01_HomePageModel.NewViewModelInstance();
        }

        #endregion

        #region Method

        #region Binding

        bool _isIndicatorActive = false;
        public bool IsIndicatorActive
        {
            get { return _isIndicatorActive; }
            set { _isIndicatorActive = value; OnPropertyChanged(nameof(IsIndicatorActive)); }
        }

        #endregion
        private const string Banner_type_01 = "01";
        private const string Banner_type_02 = "02";

        /// <summary>
        /// A new Command is built on every read of this property. Its parameter must be the banner
        /// index as a string; for example, "1" selects BannerList[1].
        /// </summary>
        public Command Handle_BannerItemSelected
        {
            get
            {
                return new Command((arg) =>
                {
                    try
                    {
                        // A non-string argument becomes null and a non-numeric one fails to parse;
                        // both throw here and are only logged. The handler is async void, so this
                        // call returns at its first await, and later errors are caught inside it.
                        Handle_BannerItemSelectedAsync(int.Parse(arg as string));
                    }
                    catch (Exception ex)
                    {
                        Log.Debug($"{ex}");
                    }
                });
            }
        }

        private async void Handle_BannerItemSelectedAsync(int? index)
        {
            try
            {
                Log.Trace("ブランド、キャンペーン枠を押下");

                // An index outside BannerList, or a null list, throws into the outer catch, so
                // nothing is logged or opened.
                HomeBanner item = BannerList[index.Value];
                // Types 01, 02 and any other value all share the default body, so the banner type
                // does not change the outcome.
                switch (item.Banner_type)
                {
                    case Banner_type_01:
                    case Banner_type_02:
                    default:
                        string eventDetail = "";
                        #region 確認ダイアログ表示
                        // Maps position to event name: 0 gives EV_banner1, 1 gives EV_banner2, 2
                        // gives EV_banner3; higher positions keep the empty string.
                        switch (index.Value)
	                    {
                            case 0:
                                eventDetail = event_banner_tapped1;
                            break;
                            case 1:
                                eventDetail = event_banner_tapped2;
                            break;
                            case 2:
                                eventDetail = event_banner_tapped3;
                            break;
	                    }
                        var isShowDialog = Settings.GetIsShowDialog();
                        Log.Debug("isshowdialog----->", isShowDialog.ToString());
                        // The confirmation dialog appears while the stored flag is false; once it
                        // is true, taps go straight to logging and opening.
                        if (!isShowDialog)
                        {
                            Log.Trace("確認ダイアログを表示");
                            // Waits for the user's choice; the returned string is matched against
                            // the three button labels below.
                            string input = await IDialogService.Display(string.Empty, Translator.Instance["RCAPI_019"], "OK", "キャンセル", "今後は確認しない");
                            switch (input)
                            {
                                case "OK":
                                    Log.Trace("分析用共通呼び出し");
                                    var analysisParam = new Dictionary<string, string>()
                                    {
                                        { key_memo, item.Memo },
                                        { key_nm_content_meisai_id, $"{item.Nm_content_meisai_id}" },
                                    };
                                    // The event is logged before the link is opened, so the tap is
                                    // recorded even if opening fails.
                                    DebugLogSend.Log(eventDetail, analysisParam, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
                                    try
                                    {
                                        // A link failing the URL check is skipped silently, after
                                        // the event has already been logged.
                                        if (JsonValueCheck.isValidUrl(item.Banner_link_url))
                                        {
                                            // The link goes through the transition-URL wrapper
                                            // before becoming a Uri; a result the Uri constructor
                                            // cannot parse throws and is caught below.
                                            await Launcher.OpenAsync(new Uri(Utils.TeldaVoGetScreenTransitionUrlWrapper(item.Banner_link_url)));
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Open failures are reported with the device ID and the
                                        // home screen name rather than rethrown.
                                        ErrorLogSend.Log(App.Instance.deviceID, "1", ErrorLogSend.GetCrashlogBody(event_home_show,$"{ex}"));
                                    }
                                    break;
                                case "キャンセル":
                                    break;
                                case "今後は確認しない":
                                    // This choice only saves the flag; this tap neither logs the
                                    // event nor opens the link.
                                    Settings.SetIsShowDialog(true);
                                    break;
                                // Any result matching no button label ends the handler with
                                // nothing logged.
                                default:
                                    return;
                            }
                        }
                        else
                        {
                            // Same logging and opening as the OK branch, run without asking.
                            Log.Trace("分析用共通呼び出し");
                            var analysisParam = new Dictionary<string, string>()
                            {
                                { key_memo, item.Memo },
                                { key_nm_content_meisai_id, $"{item.Nm_content_meisai_id}" },
                            };
                            DebugLogSend.Log(eventDetail, analysisParam, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
                            try
                            {
                                if (JsonValueCheck.isValidUrl(item.Banner_link_url))
                                {
                                    await Launcher.OpenAsync(new Uri(Utils.TeldaVoGetScreenTransitionUrlWrapper(item.Banner_link_url)));
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLogSend.Log(App.Instance.deviceID, "1", ErrorLogSend.GetCrashlogBody(event_home_show, $"{ex}"));
                            }
                        }
                        #endregion
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Debug($"{ex}");
            }
        }

        #endregion
    }
}
