/*
 * Holds the bindable state of the search results page: the shown ResultList, the last fetched page
 * in Values, the narrowing selections, and visibility flags that raise PropertyChanged when set.
 * Fetching is delegated to its own CAT02_SearchResultPageModel, which receives this object and
 * writes results and flags back into it. updateSearchResultWithConditions refilters Values locally
 * from narrowDownConditions and the WA0370 Response without calling the network. ListViewComeBack
 * scrolls the list back to its first row after two taps close together.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using VallaTro.Models.TeldaVo;
using VallaTro.AppLog;
using VallaTro.AppNet.Api;
using VallaTro.UI.Views;
using VallaTro.Resx;
using VallaTro.Extensions;

namespace VallaTro.UI.Pages
{
    /// <summary>
    /// 検索結果一覧ViewModel
    /// </summary>
    public class CAT02_SearchResultPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Each view model owns its own model. The wrapper methods below pass this instance to it.
        /// </summary>
        private CAT02_SearchResultPageModel model = new CAT02_SearchResultPageModel();
        /// <summary>
        /// カテゴリーID
        /// </summary>
        public CAT01_CategoryViewModel.CategoryItem CategoryItem;
        /// <summary>
        /// キーワード検索用API
        /// </summary>
        public bool isKeyWordApi = false;
        private string _SearchBarText;
        private bool _isSearchButtonClicked = false;
        private bool _IsNoGoodsTextShow = false;
        private bool _isShowSugest = false;
        private bool _isSearchResultShow = false;
        /// <summary>
        /// Filled in place through Clear and AddRange by both the model and the local refilter, so
        /// bindings keep seeing the same collection.
        /// </summary>
        public ObservableCollection<ProductResult> ResultList { get; set; } = new ObservableCollection<ProductResult>();
        private ObservableCollection<ProductResult> _SuggestObList;
        public ObservableCollection<ProductResult> SuggestObList { get => _SuggestObList; set { _SuggestObList = value; OnPropertyChanged(nameof(SuggestObList)); } }
        private string _PlaceholderText = Translator.Instance["placeholder"];
        private string _NoGoods = Translator.Instance["no_goods"];
        private bool _IsButtonShow = true;
        /// <summary>
        /// Holds the page most recently returned by the API, before any coupon or status filter. It
        /// is the source the local refilter works from.
        /// </summary>
        public List<ProductResult> Values = new List<ProductResult>();
        /// <summary>
        /// Supplies the area map and the gourmet name list used by the local refilter. It starts as
        /// an empty response object.
        /// </summary>
        public WA0370Response Response = new WA0370Response();
        public SearchCommonResult searchCommonResultData = new SearchCommonResult();
        public NarrowDownConditions narrowDownConditions = new NarrowDownConditions();
        public CustomListView modelListView = new CustomListView();
        private string _NoGoodsApiCode;
        private bool _isSearchWithNarrow = false;
        /// <summary>
        /// Two taps within 1000 ms of the first one trigger the scroll to the top.
        /// </summary>
        private const long CLICK_INTERVAL = 1000;
        private const int CLICK_COUNT = 2;
        private int CurrentClickCount = 0;
        private Stopwatch stopWatch;
        public Command ListViewCommand
        {
            // A new Command is created on each read, and each one runs ListViewComeBack.
            get { return new Command(() => ListViewComeBack()); }
        }
        internal static CAT02_SearchResultPageViewModel NewInstance()
        {
            return CAT02_SearchResultPageModel.NewViewModelInstance();
        }
        /// <summary>
        /// 検索テキスト
        /// </summary>
        public string SearchBarText
        {
            get
            {
                return _SearchBarText;
            }
            set
            {
                _SearchBarText = value;
                OnPropertyChanged(nameof(SearchBarText));
            }
        }

        public string PlaceholderText
        {
            get
            {
                return _PlaceholderText;
            }
            set
            {
                _PlaceholderText = value;
                OnPropertyChanged(nameof(PlaceholderText));
            }
        }

        public bool isSearchButtonClicked
        {
            get { return _isSearchButtonClicked; }
            set
            {
                _isSearchButtonClicked = value;
                OnPropertyChanged(nameof(isSearchButtonClicked));
            }
        }

        public bool IsNoGoodsTextShow
        {
            get { return _IsNoGoodsTextShow; }
            set
            {
                _IsNoGoodsTextShow = value;
                OnPropertyChanged(nameof(IsNoGoodsTextShow));
            }
        }

        public bool isShowSugest
        {
            get { return _isShowSugest; }

            set
            {
                _isShowSugest = value;
                OnPropertyChanged(nameof(isShowSugest));
            }
        }

        public bool isSearchResultShow
        {
            get { return _isSearchResultShow; }
            set
            {
                _isSearchResultShow = value;
                OnPropertyChanged(nameof(isSearchResultShow));
            }
        }
        public string NoGoods
        {
            get { return _NoGoods; }
            set
            {
                _NoGoods = value;
                OnPropertyChanged(nameof(NoGoods));
            }
        }

        public string NoGoodsApiCode
        {
            get { return _NoGoodsApiCode; }
            set
            {
                _NoGoodsApiCode = value;
                OnPropertyChanged(nameof(NoGoodsApiCode));
            }
        }

        public bool IsButtonShow
        {
            get
            {
                return _IsButtonShow;
            }
            set
            {
                _IsButtonShow = value;
                OnPropertyChanged(nameof(IsButtonShow));
            }
        }

        public bool isSearchWithNarrow
        {
            get
            {
                return _isSearchWithNarrow;
            }
            set
            {
                _isSearchWithNarrow = value;
                OnPropertyChanged(nameof(isSearchWithNarrow));
            }
        }

        /// <summary>
        /// 絞込み実行ボタンを押した際の検索結果一覧表示を行う
        /// </summary>
        public async void updateSearchResultWithConditions()
        {
            IsIndicatorActive = true;
            try
            {

                List<ProductResult> productList = Values.ToList();
                //スマホ検索・選択している絞り込み条件（販売状況・お買い得状況）を反映する
                if (narrowDownConditions.isOnlyShowProductCanBeUsedNow)
                {
                    productList = productList.FindAll(delegate (ProductResult product) { return product.Copon_flag.Equals("1"); });
                }
                if (narrowDownConditions.isOnlyShowProductAcceptingNow)
                {
                    productList = productList.FindAll(delegate (ProductResult product) { return product.Shohin_status.Equals("0"); });
                }
                if (narrowDownConditions.Ken_cd != 0)
                {
                    // The area check looks up Ken_cd in the map built from Response. It passes
                    // when the chosen district is listed under that prefecture or when no district
                    // (0) is chosen.
                    productList = productList.FindAll(delegate (ProductResult product)
                    {
                        Dictionary<string, List<string>> dist = getAreaDic(Response);
                        if (dist.ContainsKey(narrowDownConditions.Ken_cd.ToString()))
                        {
                            if (dist[narrowDownConditions.Ken_cd.ToString()].Contains(narrowDownConditions.District_cd.ToString()))
                            {
                                return true;
                            }
                            else if (narrowDownConditions.District_cd == 0)
                            {
                                return true;
                            }
                        }
                        return false;
                    });
                }
                //グルメカテゴリ（ctgr_id = 165）の場合
                if (Constants.Gourmet_cd.Contains(CategoryItem.CategoryID))
                {
                    if (narrowDownConditions.GuRuMeCategoryList.Count > 0 &&
                        !narrowDownConditions.GuRuMeCategoryList[0].Equals("すべて"))
                    {
                        productList = productList.FindAll(delegate (ProductResult product)
                        {
                            return getGurRuMeList(Response).Intersect(narrowDownConditions.GuRuMeCategoryList).Count() > 0;
                        });
                    }
                }
                else
                {
                    if (narrowDownConditions.SubCategory_id != 0)
                    {
                        productList = productList.FindAll(delegate (ProductResult product)
                        {
                            return product.Subcategory.Equals(narrowDownConditions.SubCategory_id.ToString());
                        });
                    }
                }
                if (ResultList.Count != 0)
                {
                    ResultList.Clear();
                }
                ResultList.AddRange(productList);
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }

            IsIndicatorActive = false;
        }
        /// <summary>
        /// APIレスポンスからグルメ絞込み名の一覧を取得
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public List<string> getGurRuMeList(WA0370Response response)
        {
            List<string> gurumeList = new List<string>();
            foreach (Shiborikomis shiborikomi in response.Nm_shiborikomis)
            {
                gurumeList.Add(shiborikomi.Shiborikomi_name);
            }
            return gurumeList.Distinct().ToList();
        }
        /// <summary>
        /// APIからレスポンス（市区町村）を取得
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public Dictionary<string, List<string>> getAreaDic(WA0370Response response)
        {
            Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();
            foreach (Shiborikomis_local shiborikomi_local in response.Local_cds)
            {
                foreach (Shiborikomis_local.Shiborikomis_ken shiborikomi_ken in shiborikomi_local.Ken_cds)
                {
                    foreach (Shiborikomis_local.Shiborikomis_ken.Shiborikomis_district shiborikomi_district in shiborikomi_ken.District_cds)
                    {
                        if (dict.ContainsKey(shiborikomi_ken.Ken_cd.ToString()))
                        {
                            dict[shiborikomi_ken.Ken_cd.ToString()].Add(shiborikomi_district.District_cd);
                        }
                        else
                        {
                            List<string> list = new List<string>();
                            list.Add(shiborikomi_district.District_cd);
                            dict.Add(shiborikomi_ken.Ken_cd.ToString(), list);
                        }
                    }
                }
            }
            foreach (KeyValuePair<string, List<string>> a in dict)
            {
                a.Value.Sort(delegate (string x, string y) { return int.Parse(x).CompareTo(int.Parse(y)); });
            }
            return dict;
        }

        public void SetData(CAT01_CategoryViewModel.CategoryItem categoryItem, bool isWithNarrow, bool isReset = false)
        {
            // The model's Task is not awaited, so this returns before loading ends. The model
            // shows the indicator meanwhile.
            model.SetData(categoryItem, this, isWithNarrow, isReset);
        }
        public void SetSearchData(CAT01_CategoryViewModel.CategoryItem categoryItem, string KeyWord, bool isReset = false)
        {
            model.SetSearchData(categoryItem, this, KeyWord, isReset);
        }
        public string getSmallshibcd(CAT01_CategoryViewModel.CategoryItem item)
        {
            return model.getSmallshibcd(item, this);
        }

        public void ClosePage()
        {
            model.ClosePage();
        }

        public void ListViewComeBack()
        {
            try
            {
                // The first tap starts the timer and counts as 1. A second tap within
                // CLICK_INTERVAL reaches CLICK_COUNT, scrolls to the first row and resets. A tap
                // after the interval resets the state without counting, so the next tap starts
                // over. An empty ResultList makes ResultList[0] throw, and the exception is only
                // logged.
                if (stopWatch == null)
                {
                    stopWatch = new Stopwatch();
                    stopWatch.Start();
                }
                if (stopWatch.ElapsedMilliseconds <= CLICK_INTERVAL)
                {
                    if (++CurrentClickCount >= CLICK_COUNT)
                    {
                        modelListView.ScrollTo(ResultList[0], ScrollToPosition.Center, true);
                        stopWatch.Stop();
                        stopWatch = null;
                        CurrentClickCount = 0;
                    }
                }
                else
                {
                    stopWatch.Stop();
                    stopWatch = null;
                    CurrentClickCount = 0;
                }
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }

        }
        public void sendMessage(bool isShowGood = false)
        {
            model.sendMessage(this ,isShowGood);
        }
    }

    /// <summary>
    /// The user's narrowing choices, read by both the model's requests and the local refilter. A
    /// value of 0 in Ken_cd, District_cd or SubCategory_id means nothing is chosen, and local_cd
    /// "0" is sent as null.
    /// </summary>
    public class NarrowDownConditions
    {
        public List<string> GuRuMeCategoryList = new List<string>();
        public int Ken_cd = 0;
        public int District_cd = 0;
        public int SubCategory_id = 0;
        /// <summary>
        /// Used in getSmallshibcd as the subcategory part of every "sub|code" gourmet pair.
        /// </summary>
        public int GurumeSubCategory_id = -1;
        public string SubCategory_name;
        public bool isOnlyShowProductCanBeUsedNow;
        public bool isOnlyShowProductAcceptingNow;
        public List<Shiborikomis> gurumeShiborikomiList = new List<Shiborikomis>();
        public string shiborikomi_g_pack;
        public string shiborikomi_cd_pack;
        public string local_cd;
    }
}
