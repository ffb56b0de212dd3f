/*
 * Drives a popup list for one narrowing step of a category search, chosen by selectMode: Ken
 * codes, the district codes under the chosen Ken, GuRuMei category names, or sub-category codes.
 * updateData rebuilds CategorySelectAreaList in one of two ways. With isInitial it marks the rows
 * that match the shared categorySearchViewModel.narrowDownConditions; otherwise it applies the
 * tapped row index and writes that choice back into the conditions and display names. Codes come
 * from AreaDic or categorySearchViewModel, names from App.DataBase, and each list method invokes
 * its callback only after publishing the new list. SelectButtonClick then closes the popup,
 * commits GuRuMei choices, or chains from Ken selection into district selection.
 */
using VallaTro.AppLog;
using VallaTro.Models;
using VallaTro.Resx;
using VallaTro.UI.Views;
using Mopups.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VallaTro.UI.Pages
{
    public class CategorySelectAreaViewModel : BaseViewModel
    {
        /// <summary>
        /// Maps each Ken code to its district codes. Keys go through int.Parse, so they must be
        /// numeric, and the district codes may repeat. showKenSelect lists the keys and
        /// showDistrictSelect reads the value for the current Ken_cd.
        /// </summary>
        public Dictionary<string, List<string>> AreaDic;
        /// <summary>
        /// Shared with the search page: narrowDownConditions receives every selection, and the
        /// Select*Name and Select*Color properties receive the text and color shown for it.
        /// </summary>
        public CategorySearchViewModel categorySearchViewModel;
        /// <summary>
        /// Chooses which list updateData builds and what SelectButtonClick does.
        /// </summary>
        public SubCategoryMode selectMode;


        private List<NarrowCategoryItem> _CategorySelectAreaList;
        /// <summary>
        /// Character limit for the joined GuRuMei label built by updateGuRuMeiSelectList; longer
        /// text is cut at this length and gets "..." appended.
        /// </summary>
        int showMax = 12;
        /// <summary>
        /// Builds the instance through CategorySelectAreaModel.NewViewModelInstance rather than the
        /// constructor.
        /// </summary>
        internal static CategorySelectAreaViewModel NewInstance()
        {
            return CategorySelectAreaModel.NewViewModelInstance();
        }
        public List<NarrowCategoryItem> CategorySelectAreaList
        {
            get => _CategorySelectAreaList;
            set
            {
                _CategorySelectAreaList = value;
                OnPropertyChanged(nameof(CategorySelectAreaList));
            }
        }
        /// <summary>
        /// Dispatches on selectMode; index is the tapped row and is ignored when isInitial is true.
        /// Only showKenSelect is awaited. The other three are async void and not awaited, so for
        /// the district and sub-category lists, which await database lookups, this task can
        /// complete before their list is published.
        /// </summary>
        public async Task updateData(int index, System.Action callback, bool isInitial = false)
        {
            switch (selectMode)
            {
                case SubCategoryMode.KenSelect:
                    TitleName = "都道府県";
                    await showKenSelect(index, isInitial, callback);
                    break;
                case SubCategoryMode.AreaSelect:
                    showDistrictSelect(index, isInitial, callback);
                    TitleName = "エリア";
                    break;
                case SubCategoryMode.CategotyGuRuMeiSelect:
                    showCategotyGuRuMeiSelect(index, isInitial, callback);
                    TitleName = "料理ジャンル";
                    break;
                case SubCategoryMode.SubCategorySelect:
                    showSubCategotySelect(index, isInitial, callback);
                    TitleName = "カテゴリ";
                    break;
            }
        }

        private string _TitleName;
        public string TitleName
        {
            get => _TitleName;
            set
            {
                _TitleName = value;
                OnPropertyChanged(nameof(TitleName));
            }
        }

        private bool _SelectIsShow;
        public bool SelectIsShow
        {
            get => _SelectIsShow;
            set
            {
                _SelectIsShow = value;
                OnPropertyChanged(nameof(SelectIsShow));
            }
        }
        /// <summary>
        /// Each setSelect* method writes one field of the shared narrowDownConditions. A null
        /// categorySearchViewModel or narrowDownConditions is caught and logged, and the selection
        /// is not applied.
        /// </summary>
        public void setSelectKenCD(int KenCD)
        {
            try
            {
                categorySearchViewModel.narrowDownConditions.Ken_cd = KenCD;
            }
            catch (System.Exception e)
            {
                Log.Debug($"{e}");
            }

        }
        public void setSelectDistrictCd(int DistrictCd)
        {
            try
            {
                categorySearchViewModel.narrowDownConditions.District_cd = DistrictCd;
            }
            catch (System.Exception e)
            {
                Log.Debug($"{e}");
            }

        }
        public void setSelectGuRuMeiCategoryId(List<string> GuRuMeiCategoryList)
        {
            try
            {

                categorySearchViewModel.narrowDownConditions.GuRuMeCategoryList = GuRuMeiCategoryList;

            }
            catch (System.Exception e)
            {
                Log.Debug($"{e}");
            }


        }

        public void setSelectSubCategoryId(int SubCategoryId)
        {
            try
            {
                categorySearchViewModel.narrowDownConditions.SubCategory_id = SubCategoryId;
            }
            catch (System.Exception e)
            {
                Log.Debug($"{e}");
            }


        }

        /// <summary>
        /// Builds the Ken list from the AreaDic keys with one database name lookup per key, and
        /// shows the name "全国" as "すべて". Rows are sorted by numeric code and index refers to that
        /// sorted order: keys "13", "1", "0" become rows 0, 1, 13, so index 1 picks code 1. When
        /// not initial, the rebuilt list has only the tapped row marked, and that row's code and
        /// name are written to the shared conditions.
        /// </summary>
        public async Task showKenSelect(int index, bool isInitial, System.Action callback)
        {
            try
            {

                List<NarrowCategoryItem> KenList = new List<NarrowCategoryItem>();

                foreach (KeyValuePair<string, List<string>> pair in AreaDic)
                {

                    string KenName = await App.DataBase.GetTbKenNameAsync(pair.Key);
                    if (KenName.Equals("全国"))
                    {
                        KenName = "すべて";
                    }

                    NarrowCategoryItem item = new NarrowCategoryItem() { CategoryId = int.Parse(pair.Key), CategoryName = KenName };
                    if (isInitial)
                    {
                        try
                        {
                            // Initial pass: mark the row whose code equals the stored Ken_cd. A
                            // failure here is logged and only skips marking this row.
                            if (categorySearchViewModel.narrowDownConditions != null && categorySearchViewModel.narrowDownConditions.Ken_cd == int.Parse(pair.Key))
                            {
                                item.IsShowSelectIcon = true;
                            }
                        }
                        catch (System.Exception e)
                        {
                            Log.Debug($"{e.StackTrace}");
                        }
                    }
                    KenList.Add(item);
                }
                // Sorting must come before the index lookup below, because index counts rows in
                // this numeric order rather than in dictionary order.
                KenList.Sort((x, y) => x.CategoryId.Value.CompareTo(y.CategoryId.Value));
                if (!isInitial)
                {
                    KenList[index].IsShowSelectIcon = true;
                    setSelectKenCD(KenList[index].CategoryId.Value);
                    categorySearchViewModel.SelectKenName = KenList[index].CategoryName;
                }
                CategorySelectAreaList = KenList;
                // Reached only when no step above threw. On a bad key, an index out of range or a
                // failed lookup, the error is logged and the callback is not invoked.
                callback.Invoke();
            }
            catch (System.Exception e)
            {
                Log.Debug($"{e}");
            }

        }

        /// <summary>
        /// Lists the district codes stored under the current Ken_cd, drops those named "エリア指定なし",
        /// and prepends a row with id 0 named SelectKenName + "すべて". On the initial pass that row
        /// is marked only when no district matches District_cd. A Ken_cd missing from AreaDic
        /// throws KeyNotFoundException, which is logged and leaves both the list and the callback
        /// untouched.
        /// </summary>
        public async void showDistrictSelect(int index, bool isInitial, System.Action callback)
        {
            try
            {
                List<NarrowCategoryItem> DistrictList = new List<NarrowCategoryItem>();
                // Distinct removes repeated codes. Otherwise rows keep the stored order, unlike
                // the Ken list, which is sorted.
                List<string> DistrictCDList = AreaDic[categorySearchViewModel.narrowDownConditions.Ken_cd.ToString()].Distinct().ToList();

                bool allFlg = isInitial;

                foreach (string districtCd in DistrictCDList)
                {
                    string districtName = await App.DataBase.GetTbDistritNameAsync(districtCd);

                    if (!districtName.Equals("エリア指定なし"))
                    {
                        bool selected = isInitial && categorySearchViewModel.narrowDownConditions.District_cd == int.Parse(districtCd);
                        if (selected)
                        {
                            allFlg = false;
                        }
                        DistrictList.Add(new NarrowCategoryItem() { CategoryId = int.Parse(districtCd), CategoryName = districtName, IsShowSelectIcon = selected });
                    }
                }
                var item = new NarrowCategoryItem() { IsShowSelectIcon = allFlg, CategoryId = 0, CategoryName = categorySearchViewModel.SelectKenName + "すべて" };
                DistrictList.Insert(0, item);

                // index counts the prepended row. Index 0 sets District_cd to 0 and shows
                // "エリア指定なし"; index 2 picks the second district that survived the name filter. Any
                // row whose name contains "すべて" takes the first branch.
                if (!isInitial)
                {
                    DistrictList[index].IsShowSelectIcon = true;
                    setSelectDistrictCd(DistrictList[index].CategoryId.Value);
                    if (DistrictList[index].CategoryName.Contains("すべて"))
                    {
                        categorySearchViewModel.SelectDistrictName = "エリア指定なし";
                    }
                    else
                    {
                        categorySearchViewModel.SelectDistrictName = DistrictList[index].CategoryName;
                    }

                    categorySearchViewModel.SelectDistrictColor = "Black";
                }

                CategorySelectAreaList = DistrictList;
                callback.Invoke();


            }
            catch (System.Exception e)
            {
                Log.Debug($"{e}");
            }

        }
        /// <summary>
        /// Multi-select list built from ShiboriKomiNameList; rows carry only names and no
        /// CategoryId. The current marks are read through getSelectedItem before the list is
        /// replaced. On the initial pass, names found in GuRuMeCategoryList are marked. Otherwise
        /// index only separates the "すべて" row, 0, from the rest: 0 clears every mark, and any other
        /// index keeps the names already marked. Matching is by name, so duplicate names are marked
        /// together.
        /// </summary>
        public async void showCategotyGuRuMeiSelect(int index, bool isInitial, System.Action callback)
        {
            try
            {
                List<NarrowCategoryItem> SubCategotyList = new List<NarrowCategoryItem>();

                List<string> CateGotyNameList = categorySearchViewModel.ShiboriKomiNameList;

                List<string> SelecteNameList = getSelectedItem();

                bool allFlg = true;

                foreach (string CateGotyName in CateGotyNameList)
                {
                    var cateItem = new NarrowCategoryItem();
                    cateItem.CategoryName = CateGotyName;
                    if (isInitial)
                    {
                        if (categorySearchViewModel.narrowDownConditions != null && categorySearchViewModel.narrowDownConditions.GuRuMeCategoryList != null && categorySearchViewModel.narrowDownConditions.GuRuMeCategoryList.Contains(CateGotyName))
                        {
                            cateItem.IsShowSelectIcon = true;
                            allFlg = false;
                        }
                    }
                    else
                    {
                        if (index != 0 && SelecteNameList.Contains(CateGotyName))
                        {
                            cateItem.IsShowSelectIcon = true;
                            allFlg = false;
                        }
                    }
                    SubCategotyList.Add(cateItem);
                }


                // Inserted after the loop so that row 0 is always "すべて", marked exactly when no
                // other row was marked.
                SubCategotyList.Insert(0, new NarrowCategoryItem() { IsShowSelectIcon = allFlg, CategoryId = 0, CategoryName = "すべて" });
                CategorySelectAreaList = SubCategotyList;
                callback.Invoke();

            }
            catch (System.Exception e)
            {
                Log.Debug($"{e}");
            }

        }

        /// <summary>
        /// Sub-category list: codes come from categorySearchViewModel.SubCategoryList and names
        /// from the database. Rows named "DB情報未登録" are dropped and an id 0 "すべて" row is prepended.
        /// The initial match compares SubCategory_id.ToString() with the code text, so a code "07"
        /// would not match id 7.
        /// </summary>
        public async void showSubCategotySelect(int index, bool isInitial, System.Action callback)
        {
            try
            {
                List<NarrowCategoryItem> SubCategotyList = new List<NarrowCategoryItem>();

                List<string> CateGotyCDList = categorySearchViewModel.SubCategoryList;


                bool allFlg = true;
                foreach (string subCategoryCd in CateGotyCDList)
                {
                    string CateGotyName = await App.DataBase.GetTbSubCategoryNameAsync(subCategoryCd);

                    if (!CateGotyName.Equals("DB情報未登録"))
                    {
                        var cateItem = new NarrowCategoryItem() { CategoryId = int.Parse(subCategoryCd), CategoryName = CateGotyName };
                        if (isInitial)
                        {
                            if (categorySearchViewModel.narrowDownConditions != null && categorySearchViewModel.narrowDownConditions.SubCategory_id.ToString().Equals(subCategoryCd))
                            {
                                cateItem.IsShowSelectIcon = true;
                                allFlg = false;
                            }
                        }
                        SubCategotyList.Add(cateItem);
                    }
                }

                var item = new NarrowCategoryItem() { IsShowSelectIcon = allFlg, CategoryId = 0, CategoryName = "すべて" };
                SubCategotyList.Insert(0, item);

                // index counts the prepended row, so index 0 sets SubCategory_id to 0 and the
                // shown name to "すべて".
                if (!isInitial)
                {
                    SubCategotyList[index].IsShowSelectIcon = true;
                    setSelectSubCategoryId(SubCategotyList[index].CategoryId.Value);
                    categorySearchViewModel.SelectCategoryName = SubCategotyList[index].CategoryName;
                }

                CategorySelectAreaList = SubCategotyList;
                callback.Invoke();

            }
            catch (System.Exception e)
            {
                Log.Debug($"{e}");
            }

        }

        /// <summary>
        /// Closes the popup according to selectMode. After the Ken list closes, a nonzero Ken_cd
        /// immediately opens a new page in AreaSelect mode and sets the district color to Black.
        /// Ken_cd 0 instead resets the district text to "エリア指定なし" and greys it. GuRuMei choices are
        /// committed before the pop; the other modes only close, because their selection was
        /// already written when the row was tapped.
        /// </summary>
        public async void SelectButtonClick()
        {
            try
            {
                switch (selectMode)
                {
                    case SubCategoryMode.KenSelect:
                        await MopupService.Instance.PopAsync();
                        if (categorySearchViewModel.narrowDownConditions.Ken_cd != 0)
                        {
                            await MopupService.Instance.PushAsync(new CategorySelectAreaPage(categorySearchViewModel, SubCategoryMode.AreaSelect, 0));
                            categorySearchViewModel.SelectDistrictColor = "Black";
                        }
                        else
                        {
                            categorySearchViewModel.SelectDistrictName = "エリア指定なし";
                            categorySearchViewModel.SelectDistrictColor = "LightGray";
                        }
                        break;
                    case SubCategoryMode.AreaSelect:
                        await MopupService.Instance.PopAsync();
                        break;
                    case SubCategoryMode.CategotyGuRuMeiSelect:
                        updateGuRuMeiSelectList();
                        await MopupService.Instance.PopAsync();
                        break;
                    case SubCategoryMode.SubCategorySelect:
                        await MopupService.Instance.PopAsync();
                        break;
                }
            }
            catch (System.Exception e)
            {
                Log.Debug($"{e}");
            }
        }

        /// <summary>
        /// Commits the marked GuRuMei names to the conditions, including "すべて" when that row is
        /// marked, then builds the label. ["AB", "CD"] becomes "/AB/CD", and removing the leading
        /// slash gives "AB/CD". A 15-character result keeps its first 12 characters plus "...".
        /// With nothing marked, the conditions get an empty list and SelectCategoryName keeps its
        /// old text.
        /// </summary>
        public void updateGuRuMeiSelectList()
        {

            try
            {
                categorySearchViewModel.narrowDownConditions.GuRuMeCategoryList = getSelectedItem();
                if ((categorySearchViewModel.narrowDownConditions.GuRuMeCategoryList.Count()) > 0)
                {
                    string GuRuMeiCategoryName = "";
                    foreach (string item in categorySearchViewModel.narrowDownConditions.GuRuMeCategoryList)
                    {

                        GuRuMeiCategoryName += "/" + item;
                    }
                    if (GuRuMeiCategoryName.Length > 0)
                    {
                        GuRuMeiCategoryName = GuRuMeiCategoryName.Remove(0, 1);
                    }
                    if (GuRuMeiCategoryName.Length > showMax)
                    {
                        GuRuMeiCategoryName = GuRuMeiCategoryName.Substring(0, showMax) + "...";
                    }

                    categorySearchViewModel.SelectCategoryName = GuRuMeiCategoryName;
                }
            }
            catch (System.Exception e)
            {
                Log.Debug($"{e}");
            }


        }

        /// <summary>
        /// Returns the names of marked rows in list order; an unset list yields an empty list,
        /// never null.
        /// </summary>
        public List<string> getSelectedItem()
        {
            var selectedNames = new List<string> { };
            try
            {
                if (CategorySelectAreaList != null)
                {
                    foreach (var item in CategorySelectAreaList)
                    {
                        if (item.IsShowSelectIcon)
                        {
                            selectedNames.Add(item.CategoryName);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                Log.Debug($"{e}");
            }
            return selectedNames;
        }

        public CategorySelectAreaModel model = new CategorySelectAreaModel();
    }
}
