/*
 * Loads location-search results around the device position and keeps only those whose category id
 * exists in the local category or subcategory master. Up to 30 of them become pins, which are then
 * filled in with detail records from the WA0350 request. getProductData and updateProductData both
 * fill ProductListTemp and a comma-joined string of request numbers, then hand off to
 * getProListWithRequestNo, which builds ProductListSelect and, on the initial load only,
 * ProductList. updateSelectCategoryID later filters ProductListSelect into ProductList and pushes
 * it to the map view. lanbeVoMapView, update and disableSelectButton need to be assigned before
 * these calls, and the async methods catch and log their exceptions instead of rethrowing.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using VallaTro.AppLog;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.DB;
using VallaTro.Extensions;
using VallaTro.Models;
using VallaTro.Models.TeldaVo;
using VallaTro.Resx;
using VallaTro.Service;
using VallaTro.UI.Views;

namespace VallaTro.UI.Pages
{
    public class MemberCardViewModel : BaseViewModel
    {
        /// <summary>
        /// Products currently shown: updateSelectCategoryID hands this same collection to the map
        /// view, and on the initial load getProListWithRequestNo fills it directly.
        /// </summary>
        public ObservableCollection<LocationProduct> ProductList { get; set; } = new ObservableCollection<LocationProduct>();

        /// <summary>
        /// Full detailed result set from the last successful WA0350 lookup, which
        /// updateSelectCategoryID filters by category; it is replaced with a new collection rather
        /// than cleared.
        /// </summary>
        public ObservableCollection<LocationProduct> ProductListSelect { get; set; } = new ObservableCollection<LocationProduct>();

        MemberCardModel model = new MemberCardModel();

        /// <summary>
        /// When set, getProductData throws after the location search, so its catch block empties
        /// ProductList and hides the carousel.
        /// </summary>
        public bool MapLoadFail = false;
        /// <summary>
        /// Must be set before getProductData or updateSelectCategoryID run, since they call
        /// ResetCamera and RefreshLocation and assign its ProductList without a null check; a
        /// missing view ends in their catch blocks.
        /// </summary>
        public LANBEVOMapView lanbeVoMapView;

        /// <summary>
        /// Raised by updateSelectCategoryID with Id 0 before filtering and with the selected
        /// category id once pins exist; if unassigned, Invoke throws and the whole selection is
        /// abandoned in the catch block.
        /// </summary>
        public EventHandler<UpdateCategoryEventArgs> update;

        /// <summary>
        /// Location-search hits that passed the master check, at most 30, waiting to be matched
        /// against WA0350 details by request number.
        /// </summary>
        public ObservableCollection<LocationProduct> ProductListTemp { get; set; } = new ObservableCollection<LocationProduct>();

        /// <summary>
        /// "-1" stands for all categories in updateSelectCategoryID, which stores the last applied
        /// id here.
        /// </summary>
        public string SelectCategoryID = "-1";
        /// <summary>
        /// Last response with error code 0, kept so getGroupCD can look up group codes by request
        /// number.
        /// </summary>
        private WA0350Response wa0350Response;

        /// <summary>
        /// Called whenever the detail lookup returns a non-200 status, no result or a non-zero
        /// error code.
        /// </summary>
        public Action disableSelectButton;

        /// <summary>
        /// Set after the detail lookup's error dialog closes, so the empty-map alert in
        /// updateSelectCategoryID does not add a second dialog; cleared again on the next
        /// successful lookup.
        /// </summary>
        public bool apiDialogShow = false;

        /// <summary>
        /// Category id to map icon name; lookups go through getCategoryIconName, and ids not listed
        /// here fall back to map_icon_12.
        /// </summary>
        private IDictionary<string, string> map =
            new Dictionary<string, string>{
                {"32","map_icon_01"},
                {"33","map_icon_01"},
                {"74","map_icon_07"},
                {"25","map_icon_02"},
                {"27","map_icon_02"},
                {"123","map_icon_02"},
                {"124","map_icon_02"},
                {"125","map_icon_03"},
                {"126","map_icon_03"},
                {"127","map_icon_03"},
                {"99","map_icon_03"},
                {"175","map_icon_03"},
                {"177","map_icon_03"},
                {"26","map_icon_08"},
                {"179","map_icon_08"},
                {"65","map_icon_08"},
                {"76","map_icon_08"},
                {"78","map_icon_08"},
                {"128","map_icon_08"},
                {"28","map_icon_08"},
                {"176","map_icon_08"},
                {"186","map_icon_08"},
                {"119","map_icon_09"},
                {"241","map_icon_09"},
                {"130","map_icon_09"},
                {"131","map_icon_09"},
                {"81","map_icon_10"},
                {"82","map_icon_10"},
                {"72","map_icon_10"},
                {"54","map_icon_11"},
                {"59","map_icon_11"},
                {"18","map_icon_05"},
                {"101","map_icon_05"},
                {"122","map_icon_05"},
                {"22","map_icon_05"},
                {"30","map_icon_06"},
                {"31","map_icon_06"},
                {"135","map_icon_06"},
                };
        /// <summary>
        /// Cleared when a search yields no items, the detail lookup fails or filtering leaves
        /// nothing; it also decides whether ProductList is cleared and refiltered.
        /// </summary>
        public bool isCaruselViewContentDisplay = true;

        public MemberCardViewModel()
        {
        }

        public void ShowPermissionDialog()
        {
            model.ShowPermissionDialogAsync();
        }

        /// <summary>
        /// Passes the model's task straight through, without awaiting it or catching anything here.
        /// </summary>
        public Task<WA0320Response> GetWA0320Response(string Request_no, string Vc_tokuten_group_cd)
        {
            return model.getWA0320Response(Request_no, Vc_tokuten_group_cd);
        }

        /// <summary>
        /// Initial load: reads the device position from the IMapService dependency, records it on
        /// App.Instance and searches with category "0". It then builds ProductListTemp and calls
        /// getProListWithRequestNo with isUpdate false, so ProductList is filled as well as
        /// ProductListSelect.
        /// </summary>
        public async System.Threading.Tasks.Task getProductData()
        {
            try
            {
                IMapService service = DependencyService.Get<IMapService>();
                var position = await service.GetPositionAsync();

                App.Instance.MapLatitude = position.Latitude;
                App.Instance.MapLongitude = position.Longitude;
                var result = await Network.AuthLocationSearchRequestAsync(position.Latitude.ToString(), position.Longitude.ToString(), "0");

                if (result != null)
                {
                    // Throwing here reuses the catch block, which clears ProductList and hides the
                    // carousel.
                    if (MapLoadFail)
                    {
                        throw new Exception();
                    }

                    lanbeVoMapView.ResetCamera();

                    // Both master tables are read once per load and reused for every item's
                    // category check.
                    List<TB_CATEGORY_ITEM> listCat = await App.DataBase.GetTbCategoryItemAsync();
                    List<TB_SUB_CATEGORY_ITEM> listSubCat = await App.DataBase.GetTbSubCategoryItemAsync();

                    LocationProductResponse locationProductResponse = result.DeserializedObject;
                    // Collects request numbers with a trailing comma, e.g. kept items A1 and B2
                    // give "A1,B2,", which becomes Request_no_pack of the detail request.
                    string categorySearchString = "";
                    ProductListTemp.Clear();
                    if (locationProductResponse.ProductItem != null)
                    {
                        isCaruselViewContentDisplay = true;
                        foreach (var item in locationProductResponse.ProductItem)
                        {
                            var lat = Convert.ToDouble(item.Lat);
                            var lon = Convert.ToDouble(item.Lon);

                            // Find takes the first column whose name contains the substring; if an
                            // item lacks one of these columns, .text throws on null and the whole
                            // load ends in the catch block.
                            var shohin_name = item.ContentItem.Find(x => x.col.Contains("NAME")).text;
                            var category_ID = item.ContentItem.Find(x => x.col.Contains("COL_20")).text;
                            var request_no = item.ContentItem.Find(x => x.col.Contains("COL_11")).text;

                            // int.Parse throws on a non-numeric category id, which likewise aborts
                            // the load.
                            int categoryID = int.Parse(category_ID);

                            // マスタにあるか確認
                            TB_CATEGORY_ITEM targetCode = (from x in listCat
                                                           where x.Ctgr_id == int.Parse(category_ID)
                                                           select x).FirstOrDefault();

                            TB_SUB_CATEGORY_ITEM targetSubCode = (from x in listSubCat
                                                                  where x.SCtgr_id == int.Parse(category_ID)
                                                                  select x).FirstOrDefault();

                            // An item is kept when its id appears as either a category id or a
                            // subcategory id; items in neither master are dropped and do not count
                            // toward the limit of 30.
                            if (targetCode != null || targetSubCode != null)
                            {
                                string Image_file_name = item.Icon_url;

                                categorySearchString = categorySearchString + request_no + ",";

                                ProductListTemp.Add(new LocationProduct
                                {
                                    latitude = lat
                                    ,
                                    longitude = lon
                                    ,
                                    iconName = getCategoryIconName(category_ID)
                                    ,
                                    Shohin_name = shohin_name
                                    ,
                                    categoryId = category_ID
                                    ,
                                    strId = request_no
                                    ,
                                    Image_file_name = Image_file_name
                                    ,
                                    locationProductItem = item
                                    ,
                                    Comment = ""
                                });
                                // Stops after 30 kept items, so later items in the response are
                                // ignored.
                                if (ProductListTemp.Count >= 30)
                                {
                                    break;
                                }
                            }
                        }
                        // Runs even when no item passed the check, in which case it sends an empty
                        // request number string.
                        await getProListWithRequestNo(categorySearchString, false);
                    }
                    else
                    {
                        ProductListTemp.Clear();
                        ProductList.Clear();
                        // Rebuilt from the now-empty ProductList, so later category filtering also
                        // yields nothing.
                        ProductListSelect = new ObservableCollection<LocationProduct>(ProductList);
                        isCaruselViewContentDisplay = false;

                        Log.Debug($"ProductListTemp {ProductListTemp.Count}");
                        Log.Debug($"ProductList {ProductList.Count}");
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including the MapLoadFail throw, leaves no pins shown.
                ProductList.Clear();
                isCaruselViewContentDisplay = false;
                Log.Debug($"{e}");
            }
        }

        /// <summary>
        /// Repeat search for a given position and category. It builds ProductListTemp the same way
        /// but without name, image or comment, then calls getProListWithRequestNo with isUpdate
        /// true. Only ProductListSelect is rebuilt there; ProductList is cleared and left for
        /// updateSelectCategoryID to refill.
        /// </summary>
        public async System.Threading.Tasks.Task updateProductData(double latitude, double Lonitude, string CategoryID = "0")
        {
            try
            {
                // The coordinates are formatted with double.ToString, which follows the current
                // culture.
                var result = await Network.AuthLocationSearchRequestAsync(latitude.ToString(), Lonitude.ToString(), CategoryID);
                if (result != null)
                {
                    LocationProductResponse locationProductResponse = result.DeserializedObject;
                    string categorySearchString = "";

                    ProductListTemp.Clear();
                    if (locationProductResponse.ProductItem != null)
                    {
                        isCaruselViewContentDisplay = true;
                        List<VallaTro.Models.LocationProductItem> items = locationProductResponse.ProductItem;

                        if (items != null)
                        {
                            List<TB_CATEGORY_ITEM> listCat = await App.DataBase.GetTbCategoryItemAsync();
                            List<TB_SUB_CATEGORY_ITEM> listSubCat = await App.DataBase.GetTbSubCategoryItemAsync();

                            foreach (var item in items)
                            {
                                var lat = Convert.ToDouble(item.Lat);
                                var lon = Convert.ToDouble(item.Lon);

                                var shohin_name = item.ContentItem.Find(x => x.col.Contains("NAME")).text;
                                var category_ID = item.ContentItem.Find(x => x.col.Contains("COL_20")).text;

                                // マスタにあるか確認
                                TB_CATEGORY_ITEM targetCode = (from x in listCat
                                                               where x.Ctgr_id == int.Parse(category_ID)
                                                               select x).FirstOrDefault();

                                TB_SUB_CATEGORY_ITEM targetSubCode = (from x in listSubCat
                                                                 where x.SCtgr_id == int.Parse(category_ID)
                                                                 select x).FirstOrDefault();
                                if (targetCode != null || targetSubCode != null)
                                {
                                    // Unlike getProductData, the request number is read only for
                                    // items that pass the master check.
                                    string request_no = item.ContentItem.Find(x => x.col.Contains("COL_11")).text;
                                    string Image_file_name = item.Icon_url;

                                    categorySearchString = categorySearchString + request_no + ",";

                                    ProductListTemp.Add(new LocationProduct
                                    {
                                        latitude = lat
                                        ,
                                        longitude = lon
                                        ,
                                        iconName = getCategoryIconName(category_ID)
                                        ,
                                        categoryId = category_ID
                                        ,
                                        strId = request_no
                                        ,
                                        locationProductItem = item
                                    });
                                    if (ProductListTemp.Count >= 30)
                                    {
                                        break;
                                    }
                                }
                            }
                            // isUpdate true keeps getProListWithRequestNo from adding entries to
                            // ProductList.
                            await getProListWithRequestNo(categorySearchString, true);
                        }
                    }
                    else
                    {
                        ProductListTemp.Clear();
                        ProductList.Clear();

                        ProductListSelect = new ObservableCollection<LocationProduct>(ProductList);
                        isCaruselViewContentDisplay = false;

                        Log.Debug($"ProductListTemp {ProductListTemp.Count}");
                        Log.Debug($"ProductList {ProductList.Count}");
                    }
                }
            }
            catch (Exception e)
            {
                // Unlike getProductData, a failure here hides the carousel but leaves ProductList
                // as it was.
                isCaruselViewContentDisplay = false;
                Log.Debug($"{e}");
            }
        }

        /// <summary>
        /// Filters ProductListSelect into ProductList for one category. "-1" copies every entry,
        /// and any other id keeps entries whose Subcategory maps to that parent id in the database,
        /// stopping at 30. The result goes to the map view, and SelectCategoryID records the
        /// choice.
        /// </summary>
        public async Task updateSelectCategoryID(string categoryID, bool alertFlag = false)
        {
            try
            {
                // While the carousel is hidden, the list and map are left untouched, but the
                // empty-list alert below can still fire.
                if (isCaruselViewContentDisplay)
                {
                    update.Invoke(this, new UpdateCategoryEventArgs(0));
                    // 前回値があったらクリア
                    if (ProductList.Count > 0)
                    {
                        ProductList.Clear();
                    }
                    // カテゴリを照らし合わせて出しわける。
                    // 等しいものをtmpListに保持
                    List<LocationProduct> tmplist = new List<LocationProduct>();

                    if (categoryID.Equals("-1"))
                    {
                        tmplist.AddRange(ProductListSelect);
                    }
                    else
                    {
                        foreach (LocationProduct locationProduct in ProductListSelect)
                        {
                            // A null Subcategory is looked up as an empty string; if no parent id
                            // is found, the nullable concatenates to "", which never equals a
                            // numeric category id.
                            int? parentCategoryId = await App.DataBase.GetCategoryIdBysubCategoryID(locationProduct.Subcategory ?? "");

                            if (categoryID.Equals(parentCategoryId + ""))
                            {
                                tmplist.Add(locationProduct);
                            }
                            if (tmplist.Count >= 30)
                            {
                                break;
                            }
                        }
                    }
                    // 最大30個 追加
                    ProductList.AddRange(tmplist);

                    if (ProductList.Count == 0)
                    {
                        isCaruselViewContentDisplay = false;
                    }
                    // The map view receives the same collection instance and then redraws from it.
                    lanbeVoMapView.ProductList = ProductList;
                    lanbeVoMapView.RefreshLocation();

                    if (ProductList.Count > 0)
                    {
                        // For "-1" this raises Id -1; a non-numeric id throws here after the map
                        // has already been updated, which skips the SelectCategoryID assignment.
                        update.Invoke(this, new UpdateCategoryEventArgs(int.Parse(categoryID)));
                    }
                    SelectCategoryID = categoryID;
                }
                // マップにピンがない場合、警告を表示
                if (ProductList.Count == 0)
                {
                    // alertFlag lets the caller opt in, and apiDialogShow suppresses the alert
                    // when the detail lookup has already shown its error.
                    if (alertFlag && !apiDialogShow)
                    {

                        await AlertDialog.DisplayAlert(null, Translator.Instance["RCAPI_031"], null, "OK");
                    }
                }
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
        }

        /// <summary>
        /// Returns Vc_tokuten_group_cd of the first stored WA0350 value with the given request
        /// number. It returns an empty string when that code is null, when no value matches, or
        /// when no response is stored yet, because the null access is caught.
        /// </summary>
        public string getGroupCD(string strID)
        {
            string groupCd = "";
            try
            {
                if (wa0350Response.Values.Find(x => x.Request_no.Equals(strID)).Vc_tokuten_group_cd != null)
                {
                    groupCd = wa0350Response.Values.Find(x => x.Request_no.Equals(strID)).Vc_tokuten_group_cd;
                }
            }
            catch (Exception e)
            {
                VallaTro.AppLog.Log.Debug($"{e}");
            }
            return groupCd;
        }

        /// <summary>
        /// Sends strID as Request_no_pack, with brand and Kiki_cd taken from the stored user item
        /// when one exists. On HTTP 200 with error code 0, it expands each ProductListTemp entry
        /// into one LocationProduct per detail value sharing its request number. The results go to
        /// ProductListSelect and, when isUpdate is false, also to ProductList.
        /// </summary>
        public async System.Threading.Tasks.Task getProListWithRequestNo(string strID, bool isUpdate)
        {
            Log.Start();

            try
            {
                List<LocationProduct> tmplist = new List<LocationProduct>();

                Log.Event("商品一覧取得（複数）");

                // ProductList is cleared only while results are shown, so a hidden carousel keeps
                // its previous contents through this call.
                if (isCaruselViewContentDisplay)
                {
                    ProductList.Clear();
                }
                var request = new WA0350Request();
                request.Request_no_pack = strID;
                TB_USER_ITEM userItem = await App.DataBase.GetUserItemAsync();
                if (userItem != null)
                {
                    request.Brand_id = (int)userItem.Brand_id;
                    request.Kiki_cd = (int)userItem.Kiki_cd;
                }
                var result = await Network.WA0350PostAsync(request);
                if (result != null)
                {
                    var response = result.DeserializedObject;
                    if (result.HttpStatusCode.Equals(HttpStatusCode.OK))
                    {
                        // apiDialogShow is set only after the dialog closes, and the stored
                        // close-error code takes the form WA0350_ followed by the number, e.g.
                        // WA0350_5.
                        if (response.Error_code != 0)
                        {
                            isCaruselViewContentDisplay = false;
                            await AlertDialog.DisplayAlert(null, response.Error_message, Translator.Instance["btn_close"]);
                            apiDialogShow = true;
                            disableSelectButton.Invoke();
                            Settings.SetCloseErrorCode($"WA0350_{response.Error_code}");
                            ErrorLogSend.Log(App.Instance.deviceID, "1"
                                ,
                            ErrorLogSend.GetCrashlogBody("NEI01", response.Error_message)
                                );
                        }
                        else
                        {
                            // Stored only on success, so after an error getGroupCD keeps reading
                            // the previous good response.
                            wa0350Response = response;
                            ObservableCollection<LocationProduct> productListTemp = ProductListTemp;
                            {
                                apiDialogShow = false;

                                // If IsValid fails or ProductListTemp is empty, tmplist stays
                                // empty and ProductListSelect below becomes an empty collection.
                                if (wa0350Response.IsValid() && productListTemp.Count > 0)
                                {
                                    foreach (var locationProduct in productListTemp)
                                    {
                                        // productlistにまだ存在しないものでtemplistにあるものを取り出す。
                                        if (ProductList.Where(item => item.strId == locationProduct.strId).Count() == 0)
                                        {
                                            // One request number can yield several detail values,
                                            // and each becomes its own entry at the same pin
                                            // location.
                                            var datasource = wa0350Response.Values.FindAll(x => x.Request_no.Equals(locationProduct.strId));
                                            if (datasource != null)
                                            {
                                                foreach (var item in datasource)
                                                {
                                                    LocationProduct newProduct = new LocationProduct();
                                                    // Available label width in device-independent units:
                                                    // pixel width divided by density, minus 100, minus
                                                    // 16, minus the entry's side padding. For example,
                                                    // 1080 px at density 3 on Android gives 360 - 100 -
                                                    // 16 - 15 - 25 = 204.
                                                    double widthOfOder = ((DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density - 100) - 16 - newProduct.padding.Left - newProduct.padding.Right);
                                                    item.MemberCardLabelWidth = widthOfOder;
                                                    newProduct.latitude = locationProduct.latitude;
                                                    newProduct.longitude = locationProduct.longitude;
                                                    newProduct.iconName = locationProduct.iconName;
                                                    newProduct.strId = locationProduct.strId;
                                                    newProduct.categoryId = locationProduct.categoryId;
                                                    newProduct.groupCd = locationProduct.groupCd;
                                                    newProduct.Shohin_name = item.Shohin_name;
                                                    newProduct.Vc_tokuten_group_name = item.Vc_tokuten_group_name;
                                                    newProduct.Vc_tokuten_group_cd = item.Vc_tokuten_group_cd;
                                                    newProduct.Comment = item.Comment;
                                                    newProduct.Da_tekiyo_from_to = item.Da_tekiyo_from_to;
                                                    newProduct.Image_file_name = item.Image_file_name;
                                                    newProduct.Copon_flag = item.Copon_flag;
                                                    newProduct.Subcategory = item.Subcategory;
                                                    newProduct.ShowTokutenGroup = item.ShowTokutenGroup;
                                                    newProduct.tokutenString_to_show = item.tokutenString;
                                                    tmplist.Add(newProduct);
                                                    if (!isUpdate)
                                                    {
                                                        ProductList.Add(newProduct);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                Log.Debug($"ProductListTemp {ProductListTemp.Count}");
                                Log.Debug($"ProductListTemp {ProductListTemp.ToList().FindAll(a => "228" == a.categoryId).Count}");
                                Log.Debug($"ProductList {ProductList.ToList().FindAll(a => "228" == a.categoryId).Count}");
                                // Reached on success even when nothing matched, so the flag is
                                // turned back on here, and an empty result is handled later when
                                // updateSelectCategoryID finds ProductList empty.
                                isCaruselViewContentDisplay = true;
                                ProductListSelect = new ObservableCollection<LocationProduct>(tmplist);
                            }
                        }
                    }
                    else
                    {
                        // Non-200 status: hide results and disable selection without showing a
                        // dialog.
                        isCaruselViewContentDisplay = false;
                        disableSelectButton.Invoke();
                    }
                }
                else
                {
                    isCaruselViewContentDisplay = false;
                    disableSelectButton.Invoke();
                }
            }
            catch (Exception e)
            {

                Log.Error("", e);
            }
            finally
            {
                // Pairs with Log.Start above and runs on every exit, including after a caught
                // exception.
                Log.End();
            }
        }

        /// <summary>
        /// Normalizes the id through int.Parse before the lookup, so "025" becomes key "25" and
        /// gives map_icon_02; unlisted, null or non-numeric ids give map_icon_12.
        /// </summary>
        public string getCategoryIconName(string category_ID)
        {
            try
            {
                return map.ContainsKey($"{int.Parse(category_ID)}") ? map[$"{int.Parse(category_ID)}"] : "map_icon_12";
            }
            catch (Exception)
            {
                return "map_icon_12";
            }
        }
    }

    /// <summary>
    /// Combines a pin's location and category data with the display fields copied from one WA0350
    /// detail value.
    /// </summary>
    public class LocationProduct : FavProduct
    {
        public double latitude;
        public double longitude;
        public string iconName;
        public string strId;
        public string categoryId;
        public string groupCd;
        public LocationProductItem locationProductItem;

        public FormattedString tokutenString_to_show { get; set; }

        /// <summary>
        /// iOS displays no larger than 750 by 1334 pixels get 15 on both sides, and everything else
        /// gets 25 on the right; getProListWithRequestNo subtracts both sides from the label width.
        /// </summary>
        public Thickness padding
        {
            get
            {
                if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
                {
                    var displayInfo = DeviceDisplay.MainDisplayInfo;
                    if(displayInfo.Width <= 750 && displayInfo.Height <= 1334)
                    {
                        return new Thickness(15,0,15,0);
                    }
                }
                return new Thickness(15,0,25,0);
            }
        }
        /// <summary>
        /// 40 on Android and 37 on every other platform.
        /// </summary>
        public double RowFiveHeight
        {
            get
            {
                if (DeviceInfo.Current.Platform == DevicePlatform.Android)
                {
                    return 40;

                }
                return 37;
            }
        }
    }

    /// <summary>
    /// Id carries the category passed to updateSelectCategoryID, or 0 for the reset raised before
    /// filtering.
    /// </summary>
    public class UpdateCategoryEventArgs : EventArgs
    {
        public UpdateCategoryEventArgs(int id)
        {
            Id = id;
        }

        public int Id { get; set; }
    }
}
