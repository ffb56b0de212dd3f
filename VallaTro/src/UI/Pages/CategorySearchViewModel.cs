/*
 * Backs a category search filter popup. getArea loads area data through the model and then calls
 * dataUpdate. dataUpdate turns Response into the area dictionary, the sub-category list and the
 * filter-name list, then resets the display labels from narrowDownConditions, using database
 * lookups for names. The two checkbox handlers flip their flags and copy them into dataViewModel's
 * conditions. SelectClick closes the popup, packs the chosen gourmet filter codes, logs an
 * analytics event, fixes up the region codes and asks dataViewModel to reload its results with the
 * filters applied.
 */
namespace VallaTro.UI.Pages;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using VallaTro.AppLog;
using VallaTro.AppNet.Api;
using VallaTro.UI.Views;

public class CategorySearchViewModel : BaseViewModel
{
    /// <summary>
    /// Event name logged by SelectClick for categories outside Constants.Gourmet_cd; the next
    /// constant is used for gourmet categories.
    /// </summary>
    private const string EV_category_search_results_filter_end = "EV_category_search_results_filter_end";

    private const string EV_category_search_results_filter_end_gourmet = "EV_category_search_results_filter_end_g";

    public CategorySearchModel model = new CategorySearchModel();

    public CAT02_SearchResultPageViewModel dataViewModel;

    /// <summary>
    /// Area and filter data read by dataUpdate and by the two code lookup methods; starts empty so
    /// their loops run without a null check.
    /// </summary>
    public WA0370Response Response = new WA0370Response();

    public NarrowDownConditions narrowDownConditions;

    public Dictionary<string, List<string>> AreaDic;

    public List<string> SubCategoryList;

    private Thickness _Introduce_Margin = new Thickness(15, 10, 15, 15);

    /// <summary>
    /// The getter picks a margin from the main display's pixel size and stores it in the backing
    /// field, so a value set through the setter is overwritten whenever a branch matches. On iOS,
    /// widths up to 750 keep the current value, 1170 gives a top margin of 16, and widths above
    /// 1290 keep it. On other platforms, 1080x2400 gives (15,10,15,15) and 1080x2520 gives a bottom
    /// margin of 10.
    /// </summary>
    public Thickness Introduce_Margin
    {
        get
        {
            var display = DeviceDisplay.MainDisplayInfo;
            int width = (int)display.Width;
            int height = (int)display.Height;
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                if (display.Width <= 640 || display.Width <= 750) { }
                else if (display.Width <= 1125) { _Introduce_Margin = new Thickness(15, 17, 15, 15); }
                else if (display.Width <= 1170) { _Introduce_Margin = new Thickness(15, 16, 15, 15); }
                else if (display.Width <= 1290) { _Introduce_Margin = new Thickness(15, 15, 15, 15); }
            }
            else
            {
                if (width <= 1080 && height <= 2400) { _Introduce_Margin = new Thickness(15, 10, 15, 15); }
                else if (width <= 1080 && height <= 2520) { _Introduce_Margin = new Thickness(15, 10, 15, 10); }
                else if (width <= 1440 && height <= 2960) { _Introduce_Margin = new Thickness(15, 10, 15, 15); }
            }

            return _Introduce_Margin;
        }
        set
        {
            _Introduce_Margin = value;
            OnPropertyChanged(nameof(Introduce_Margin));
        }
    }

    private string _SelectCategoryName;

    public string SelectCategoryName
    {
        get
        {
            return _SelectCategoryName;
        }
        set
        {
            _SelectCategoryName = value;
            OnPropertyChanged(nameof(SelectCategoryName));
        }
    }

    private string _SelectKenName;

    public string SelectKenName
    {
        get
        {
            return _SelectKenName;
        }
        set
        {
            _SelectKenName = value;
            OnPropertyChanged(nameof(SelectKenName));
        }
    }

    private string _SelectDistrictColor = "LightGray";

    public string SelectDistrictColor
    {
        get
        {
            return _SelectDistrictColor;
        }
        set
        {
            _SelectDistrictColor = value;
            OnPropertyChanged(nameof(SelectDistrictColor));
        }
    }

    private string _SelectDistrictName;

    public string SelectDistrictName
    {
        get
        {
            return _SelectDistrictName;
        }
        set
        {
            _SelectDistrictName = value;
            OnPropertyChanged(nameof(SelectDistrictName));
        }
    }

    public int selectDistrictIndex;

    private bool _IsOnlyRigthAwayCoupon;

    public bool IsOnlyRigthAwayCoupon
    {
        get
        {
            return _IsOnlyRigthAwayCoupon;
        }
        set
        {
            _IsOnlyRigthAwayCoupon = value;
            OnPropertyChanged(nameof(IsOnlyRigthAwayCoupon));
        }
    }

    /// <summary>
    /// The flag is toggled before it is copied, so if dataViewModel or its conditions are null the
    /// checkbox still changes and only the logged exception shows the failure.
    /// </summary>
    public void RigthAwayCouponClicked()
    {
        try
        {
            //使用可能クーポンのみ表示チェックボックスチェック
            IsOnlyRigthAwayCoupon = !IsOnlyRigthAwayCoupon;
            //該当カテゴリー用の絞り込み条件に保存
            dataViewModel.narrowDownConditions.isOnlyShowProductCanBeUsedNow = IsOnlyRigthAwayCoupon;
        }
        catch (Exception e)
        {
            Log.Debug($"{e}");
        }
    }

    private bool _IsOnlyReceptionCoupon;

    public bool IsOnlyReceptionCoupon
    {
        get
        {
            return _IsOnlyReceptionCoupon;
        }
        set
        {
            _IsOnlyReceptionCoupon = value;
            OnPropertyChanged(nameof(IsOnlyReceptionCoupon));
        }
    }

    /// <summary>
    /// Works the same way as RigthAwayCouponClicked, but for the accepting-now flag of
    /// dataViewModel's conditions.
    /// </summary>
    public void OnlyReceptionCouponClicked()
    {
        try
        {
            //受付中クーポンのみ表示チェックボックスチェック
            IsOnlyReceptionCoupon = !IsOnlyReceptionCoupon;
            // 該当カテゴリー用の絞り込み条件に保存
            dataViewModel.narrowDownConditions.isOnlyShowProductAcceptingNow = IsOnlyReceptionCoupon;
        }
        catch (Exception e)
        {
            Log.Debug($"{e}");
        }
    }

    /// <summary>
    /// async void, so callers can't await it. Every exception, including one from a database
    /// lookup, is logged and swallowed. An exception partway through leaves the earlier assignments
    /// in place.
    /// </summary>
    public async void dataUpdate()
    {
        try
        {
            Dictionary<string, List<string>> areaDic = new Dictionary<string, List<string>>();
            List<string> tempSubCategoryList = new List<string>();
            List<string> tempShiboriKomiNameList = new List<string>();

            // Cleared before refilling so that repeated calls don't pile up duplicate filters from
            // earlier responses.
            dataViewModel.narrowDownConditions.gurumeShiborikomiList.Clear();

            foreach (var sub_category in Response.Sub_Categories)
            {
                // A null Sub_ctgr_id adds an empty string here, while the next line stores -1 for
                // it. The id is overwritten on each pass, so the last sub-category wins.
                tempSubCategoryList.Add(sub_category.Sub_ctgr_id.ToString());
                dataViewModel.narrowDownConditions.GurumeSubCategory_id = sub_category.Sub_ctgr_id.HasValue ? sub_category.Sub_ctgr_id.GetValueOrDefault() : -1;
            }

            foreach (var shiboriKomi in Response.Nm_shiborikomis)
            {
                tempShiboriKomiNameList.Add(shiboriKomi.Shiborikomi_name);
                dataViewModel.narrowDownConditions.gurumeShiborikomiList.Add(shiboriKomi);
            }

            foreach (var shiboriKomiLocal in Response.Local_cds)//グルメの処理
            {
                foreach (var ken_cd in shiboriKomiLocal.Ken_cds)
                {
                    foreach (var district_cd in ken_cd.District_cds)
                    {
                        // Groups district codes under their prefecture code as a string. Codes
                        // seen under several local entries are appended again and are not removed
                        // here.
                        if (areaDic.ContainsKey(ken_cd.Ken_cd.ToString()))
                        {
                            areaDic[ken_cd.Ken_cd.ToString()].Add(district_cd.District_cd);
                        }
                        else
                        {
                            List<string> tempDistrict_cds = new List<string>();
                            tempDistrict_cds.Add(district_cd.District_cd);
                            areaDic.Add(ken_cd.Ken_cd.ToString(), tempDistrict_cds);
                        }
                    }
                }
            }

            foreach (KeyValuePair<string, List<string>> entry in areaDic)
            {
                entry.Value.Sort(delegate (string x, string y)
                {
                    // Sorts numerically rather than as text, so "9", "10", "100" stay in that
                    // order instead of "10", "100", "9". A code that isn't an integer throws
                    // FormatException, which skips every assignment below it.
                    return int.Parse(x).CompareTo(int.Parse(y));
                });
            }

            AreaDic = areaDic;
            SubCategoryList = tempSubCategoryList.Distinct().ToList();
            ShiboriKomiNameList = tempShiboriKomiNameList.Distinct().ToList();

            //初期化
            SelectDistrictName = "エリア指定なし";
            SelectDistrictColor = "LightGray";
            SelectKenName = "すべて";
            SelectCategoryName = "すべて";
            // Checkbox state is read from this view model's own narrowDownConditions, while the
            // click handlers write to dataViewModel's.
            IsOnlyReceptionCoupon = narrowDownConditions.isOnlyShowProductAcceptingNow;
            IsOnlyRigthAwayCoupon = narrowDownConditions.isOnlyShowProductCanBeUsedNow;

            //選んだサブカテゴリー値をデータベースから引いて、選択中カテゴリーにセットする
            if (Constants.Gourmet_cd.Contains(dataViewModel.CategoryItem.CategoryID))
            {
                // Joins the chosen gourmet names with "/" and drops the leading separator, so
                // ["A","B"] becomes "A/B". A result longer than showMax (12) keeps its first 12
                // characters and gets "..." appended.
                if (narrowDownConditions.GuRuMeCategoryList.Count() > 0)
                {
                    string CategoryStr = "";
                    foreach (var item in narrowDownConditions.GuRuMeCategoryList)
                    {
                        CategoryStr += "/" + item;
                    }
                    if (CategoryStr.Length > 0)
                    {
                        CategoryStr = CategoryStr.Remove(0, 1);
                    }
                    if (CategoryStr.Length > showMax)
                    {
                        CategoryStr = CategoryStr.Substring(0, showMax) + "...";
                    }
                    SelectCategoryName = CategoryStr;
                }
            }
            else
            {
                // Only positive sub-category ids are looked up. The resolved name is also stored
                // back into the conditions.
                if (narrowDownConditions.SubCategory_id > 0)
                {
                    SelectCategoryName = await App.DataBase.GetTbSubCategoryNameAsync(narrowDownConditions.SubCategory_id.ToString());
                    narrowDownConditions.SubCategory_name = SelectCategoryName;
                }
            }

            //対象地域IDから都道府県名を特定し、指定エリアにセットする処理
            //対象地域IDから市区町村エリア名を特定し、指定エリアにセットする処理
            SelectKenName = await App.DataBase.GetTbKenNameAsync(narrowDownConditions.Ken_cd.ToString());
            // For the nationwide name, the label becomes "すべて" and the method returns early, so
            // the district stays at the "エリア指定なし" label and the LightGray colour set above.
            // Otherwise the district name is looked up and shown in Black.
            if (SelectKenName.Equals("全国"))
            {
                SelectKenName = "すべて";
                return;
            }
            SelectDistrictName = await App.DataBase.GetTbDistritNameAsync(narrowDownConditions.District_cd.ToString());
            SelectDistrictColor = "Black";
        }
        catch (Exception e)
        {
            Log.Debug($"{e}");
        }
    }

    private int showMax = 12;

    /// <summary>
    /// Each read builds a new Command. The popup is popped before the try block, so an exception
    /// from PopAsync is not caught by the handler below.
    /// </summary>
    public Command SelectClick
    {
        get
        {
            return new Command(async (arg) =>
            {
                await Mopups.Services.MopupService.Instance.PopAsync(true);
                try
                {
                    string gaCategory = "";
                    string gaCategoryCd = "";

                    string gacategory_gourmet = "";
                    string gaShiboriKomiGCd = "";
                    string gaShiboriKomiChCd = "";
                    string gaShiboriKomiName = "";
                    if (Constants.Gourmet_cd.Contains(dataViewModel.CategoryItem.CategoryID))
                    {
                        // Both packs are reset to null first. An empty list, or one whose first
                        // entry is "すべて", therefore logs null codes and an empty name.
                        narrowDownConditions.shiborikomi_cd_pack = narrowDownConditions.shiborikomi_g_pack = null;
                        if (narrowDownConditions.GuRuMeCategoryList.Count() > 0 && !narrowDownConditions.GuRuMeCategoryList[0].Equals("すべて"))
                        {
                            foreach (var item in narrowDownConditions.GuRuMeCategoryList)
                            {
                                gaCategory += "/" + item;
                                // Each name is mapped to its codes through Response, and a leading
                                // comma is stripped afterwards. Names with g codes 1 and 2 give
                                // ",1,2", which becomes "1,2". A name with no match contributes an
                                // empty element, e.g. "1,".
                                gaShiboriKomiGCd += "," + getShiborikomi_g_cd(item);
                                gaShiboriKomiChCd += "," + getCh_shiborikomi_cd(item);
                                gaShiboriKomiName += "," + item;
                            }

                            gaCategory = gaCategory.Remove(0, 1);
                            narrowDownConditions.shiborikomi_cd_pack = gaShiboriKomiChCd.Remove(0, 1);
                            narrowDownConditions.shiborikomi_g_pack = gaShiboriKomiGCd.Remove(0, 1);
                            gaShiboriKomiName = gaShiboriKomiName.Remove(0, 1);
                        }
                        DebugLogSend.Log(EV_category_search_results_filter_end_gourmet, new Dictionary<string, string>
                        {
                            { "ken_cd", $"{narrowDownConditions.Ken_cd}" },
                            { "shiborikomi_g_cd", narrowDownConditions.shiborikomi_g_pack },
                            { "ch_shiborikomi_cd", narrowDownConditions.shiborikomi_cd_pack },
                            { "shiborikomi_name", gaShiboriKomiName },
                        }, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
                    }
                    else
                    {
                        gaCategory = SelectCategoryName;
                        gaCategoryCd = narrowDownConditions.SubCategory_id.ToString();
                        DebugLogSend.Log(EV_category_search_results_filter_end, new Dictionary<string, string>
                        {
                            { "ken_cd", $"{narrowDownConditions.Ken_cd}" },
                            { "cat_nm", gaCategory },
                            { "category", gaCategoryCd },
                        }, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
                    }

                    // The local code is looked up before Ken_cd may be reset below, so it always
                    // reflects the prefecture as it was when the button was pressed.
                    var local = await App.DataBase.GetLocalByKenAsync(narrowDownConditions.Ken_cd.ToString());

                    // Nationwide selection zeroes the prefecture and district codes and sets
                    // local_cd to the string "0", discarding the looked-up local.
                    if (SelectKenName.Equals("すべて"))//全国の場合
                    {
                        narrowDownConditions.Ken_cd = 0;
                        narrowDownConditions.local_cd = "0";
                        narrowDownConditions.District_cd = 0;
                    }
                    else //都道府県指定ありの場合
                    {
                        narrowDownConditions.local_cd = local;
                    }

                    dataViewModel.isSearchWithNarrow = true;
                    // A non-null search text, even an empty one, takes the keyword path, which
                    // resets the current and total page counters. Otherwise the start count is
                    // reset and the category data is reloaded.
                    if (dataViewModel.SearchBarText is not null)
                    {
                        Settings.SetCurrentPage(0);
                        Settings.SetTotalPage(0);
                        dataViewModel.isKeyWordApi = true;
                        dataViewModel.SetSearchData(dataViewModel.CategoryItem, dataViewModel.SearchBarText, dataViewModel.isSearchWithNarrow);
                    }
                    else
                    {
                        Settings.SetStartCount(0);
                        dataViewModel.isKeyWordApi = false;
                        dataViewModel.SetData(dataViewModel.CategoryItem, dataViewModel.isSearchWithNarrow, true);
                    }
                }
                catch (Exception e)
                {
                    Log.Debug($"{e}");
                }
            });
        }
    }

    public string Shiborikomi_name { get; private set; }

    /// <summary>
    /// Scans every filter entry, so the last one whose name matches wins. Returns an empty string
    /// when nothing matches. A null name or a null list raises an exception, which is logged, and
    /// the empty string is returned.
    /// </summary>
    public string getShiborikomi_g_cd(string name)
    {
        string text = string.Empty;
        try
        {
            foreach (var shiboriKomi in Response.Nm_shiborikomis)
            {
                if (name.Equals(shiboriKomi.Shiborikomi_name))
                {
                    text = shiboriKomi.Shiborikomi_g_cd.ToString();
                }
            }
        }
        catch (Exception e)
        {
            Log.Debug($"{e}");
        }
        return text;
    }

    /// <summary>
    /// Same lookup as getShiborikomi_g_cd, but it returns the ch code string of the last matching
    /// entry.
    /// </summary>
    public string getCh_shiborikomi_cd(string name)
    {
        string text = string.Empty;
        try
        {
            foreach (var shiboriKomi in Response.Nm_shiborikomis)
            {
                if (name.Equals(shiboriKomi.Shiborikomi_name))
                {
                    text = shiboriKomi.Ch_shiborikomi_cd;
                }
            }
        }
        catch (Exception e)
        {
            Log.Debug($"{e}");
        }

        return text;
    }

    public List<string> ShiboriKomiNameList = new List<string>();

    /// <summary>
    /// The indicator is cleared once dataUpdate reaches its first await, so its database lookups
    /// may still be running when the indicator turns off.
    /// </summary>
    public async Task getArea()
    {
        IsIndicatorActive = true;
        await model.GetAreaAsync(this);
        dataUpdate();
        IsIndicatorActive = false;
    }

    /// <summary>
    /// Creation goes through CategorySearchModel.NewViewModelInstance rather than the constructor.
    /// </summary>
    internal static CategorySearchViewModel NewInstance()
    {
        return CategorySearchModel.NewViewModelInstance();
    }
}
