/*
 * Shows the user's favorite products together with their current coupon data. The favorites are
 * read from the local database, and the coupon data for all of them is fetched in one WA0340
 * request. Matching results are copied into FavList, which the page binds to. If the list ends up
 * empty, IsNoCoupon is set and the zero-hit analytics events are sent; otherwise the non-empty
 * events are sent. A separate helper asks WA0370 for one subcategory name, and CouponCommand opens
 * the coupon selected in the view.
 */
using System.Collections.ObjectModel;
using VallaTro.AppLog;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.DB;
using VallaTro.Extensions;
using VallaTro.Models.TeldaVo;
using VallaTro.Resx;
using VallaTro.Service;
using VallaTro.UI.Views;
using System.Net;

namespace VallaTro.UI.Pages;
/// <summary>
/// This represents the ViewModel for AreaCoupon.
/// </summary>
public class AreaCouponViewModel : CouponBaseViewModel
{
	/// <summary>
	/// カテゴリクーポンモデル
	/// </summary>
	private AreaCouponModel model = new AreaCouponModel();

	/// <summary>
	/// Gets / sets 表示するクーポン
	/// </summary>
	public ObservableCollection<FavProduct> FavList { get; set; } = new ObservableCollection<FavProduct>();


	/// <summary>
	/// クーポンなしの表示状態
	/// </summary>
	private bool _IsNoCoupon = false;

	/// <summary>
	/// クーポンなしの表示状態
	/// </summary>
	public bool IsNoCoupon
	{
		get => _IsNoCoupon;
		set
		{
			_IsNoCoupon = value;
			// Raises the change notification on every set, even when the value is unchanged.
			OnPropertyChanged(nameof(IsNoCoupon));
		}
	}

	public static AreaCouponViewModel NewInstance()
	{
		// Instances are built by AreaCouponModel rather than by callers directly.
		return AreaCouponModel.NewViewModelInstance();
	}

	/// <summary>
	/// お気に入りリストの更新
	/// </summary>
	public async void updateCouponItems()
	{
		// The method is async void, so callers cannot catch its failures; the outer catch turns
		// any exception into the empty state instead.
		try
		{
			List<TB_PRODUCT_FAV_ITEM> productFavlist = await App.DataBase.GetProductFav();

			if (productFavlist.Count > 0)
			{
				IsNoCoupon = false;
				//一括で検査情報とクーポン情報を取得
				string requestNos = string.Join(",", productFavlist.Select(a => a.request_no));
				string tokutenGroupCds = string.Join(",", productFavlist.Select(a => a.vc_tokuten_group_cd));
				var request = new WA0340Request()
				{
					Request_no_pack = requestNos,
					Vc_tokuten_group_cd_pack = tokutenGroupCds,
					Brand_id = App.Instance.userItem.Brand_id,
					Kiki_cd = App.Instance.userItem.Kiki_cd.Value
				};
				// A null result falls through to the empty state below.
				var networkResult = await Network.WA0340PostAsync(request);
				if (networkResult != null)
				{
					var result = networkResult.DeserializedObject;
					if (networkResult.HttpStatusCode.Equals(HttpStatusCode.OK))
					{
						// 結果がOK
						if (!(result.Error_code == 0))
						{
							// A non-zero server error code records a close error code and shows
							// the empty state, without an alert.
							Settings.SetCloseErrorCode($"WA0340_{result.Error_code}");
							// お気に入り登録0件時
							FavList.Clear();
							IsNoCoupon = true;
							sendMessage();
							return;
						}
						else if (!result.IsValid())
						{
							// On an invalid response FavList is left as it was, so the count check
							// below decides which events are sent.
							await AlertDialog.DisplayAlert(null, Translator.Instance["RCAPI_025"], Translator.Instance["btn_close"]);
							Settings.SetCloseErrorCode("RCAPI_025");
						}
						else
						{
							// ステータス=200かつエラーコード=0の場合
							AppLog.Log.Trace("ステータス=200かつエラーコード=0の場合");
							var favItems = result.Values;
							var copiedItems = new List<FavProduct>();

							// The loop walks the local favorites, not the server results, so the
							// display follows database order, and favorites with no server match
							// are dropped.
							foreach (var favitem in productFavlist)
							{
								try
								{
									// A match needs both the request number and the group code; an
									// exception here only skips this favorite.
									var foundItem = favItems.Find(a => a.Request_no.Equals(favitem.request_no) && a.Vc_tokuten_group_cd.Equals(favitem.vc_tokuten_group_cd));
									if (foundItem != null)
									{
										// Each server item is copied field by field into a new
										// FavProduct before it is added.
										var item = new FavProduct();
										item.Request_no = foundItem.Request_no;
										item.Shisetsu_cd = foundItem.Shisetsu_cd;
										item.Vc_tokuten_group_cd = foundItem.Vc_tokuten_group_cd;
										item.Vc_tokuten_group_name = foundItem.Vc_tokuten_group_name;
										item.Shohin_status = foundItem.Shohin_status;
										item.Image_file_name = foundItem.Image_file_name;
										item.Shohin_name = foundItem.Shohin_name;
										item.Comment = foundItem.Comment;
										item.Copon_flag = foundItem.Copon_flag;
										item.Da_tekiyo_from_to = foundItem.Da_tekiyo_from_to;
										item.ShowTokutenGroup = foundItem.ShowTokutenGroup;
										item.Category = foundItem.Category;
										item.Subcategory = foundItem.Subcategory;
										copiedItems.Add(item);
									}
								}
								catch (Exception debug)
								{
									AppLog.Log.Debug($"request_no: {favitem.request_no} exception: {debug}");
								}
							}

							// お気に入りリストを初期化
							if (FavList.Count != 0)
							{
								FavList.Clear();
							}

							// FavList is cleared first, so the collection is replaced with the
							// copies rather than appended to.
							FavList.AddRange(copiedItems);
						}

						// お気に入りリストの結果を表示
						if (FavList.Count > 0)
						{
							sendMessage(true);
						}
						else
						{
							// お気に入り登録0件時
							FavList.Clear();
							IsNoCoupon = true;
							sendMessage();
						}
					}
					else
					{
						// お気に入り登録0件時
						FavList.Clear();
						IsNoCoupon = true;
						sendMessage();
					}
				}
				else
				{
					// お気に入り登録0件時
					FavList.Clear();
					IsNoCoupon = true;
					sendMessage();
				}
			}
			else
			{
				// お気に入り登録0件時
				FavList.Clear();
				IsNoCoupon = true;
				sendMessage();
			}
		}
		catch (Exception)
		{
			// お気に入り登録0件時
			FavList.Clear();
			IsNoCoupon = true;
			sendMessage();
		}
	}

	private const String Key_IsLikedRegisted = "お気に入り登録経験有無";
	private const String Key_LikedCount = "お気に入り登録件数";
	private const String PV_favlist_HIT0 = "PV_favlist_HIT0";
	private const String PV_favlist_HIT0_show = "FAV01_お気に入り_HIT0";
	private const String PV_favlist = "PV_favlist";
	private const String PV_favlist_show = "FAV01_お気に入り";

	/// <summary>
	/// アプリログ送信
	/// </summary>
	/// <param name="showFavlist">お気に入りクーポンを1件以上表示しているか</param>
	public void sendMessage(Boolean showFavlist = false)
	{
		//向こう側の判定ロジックに合致するように0件の場合と1件以上の場合でログを出し分ける
		if (showFavlist)
		{
			//登録件数が0件より大きい場合は通常のログ送信をする
			DebugLogSend.Log(PV_favlist_show, null, MethodBraze.empty, MethodFirebase.logEvent);
			// Each case sends two events: the display name through Firebase logEvent, and the PV
			// key as a Braze custom event.
			DebugLogSend.Log(PV_favlist, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
		}
		else
		{
			//0件の場合は0件用のログを送信する
			DebugLogSend.Log(PV_favlist_HIT0_show, null, MethodBraze.empty, MethodFirebase.logEvent);
			DebugLogSend.Log(PV_favlist_HIT0, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
		}
	}

	/// <summary>
	/// カテゴリコードから、中カテゴリ名称を取得する処理
	/// </summary>
	public async Task<String> getSubCategoryNameAsync(String categroyID)
	{
		// Stays empty on every failure path, so callers get "" rather than an exception.
		String SubCategoryName = "";
		try
		{
			WA0370Request param = new WA0370Request();
			param.User_id = App.Instance.userItem.User_id.Value;
			param.Brand_id = App.Instance.userItem.Brand_id.Value;
			param.Kiki_cd = App.Instance.userItem.Kiki_cd.Value;
			// A non-numeric categroyID makes Parse throw; the catch below then returns "".
			param.Category = int.Parse(categroyID);

			var woWA0370Res = new WA0370Response();
			var networkResult = await Network.WA0370PostAsync(param);
			// A null network result returns "" with no alert.
			if (networkResult != null)
			{
				var subCateRes = networkResult.DeserializedObject;
				if (subCateRes.Error_code != 0)
				{
					// エラー表示
					await AlertDialog.DisplayAlert(null, subCateRes.Error_message, Translator.Instance["btn_close"]);
					Settings.SetCloseErrorCode($"WA0340_{subCateRes.Error_code}");
					return "";
				}
				else if (!subCateRes.IsValid())
				{
					// エラー表示
					await AlertDialog.DisplayAlert(null, Translator.Instance["RCAPI_025"], Translator.Instance["btn_close"]);
					Settings.SetCloseErrorCode("RCAPI_025");
					return "";
				}
				else
				{
					woWA0370Res = subCateRes;
					// Exactly one subcategory is expected; zero or several are logged and thrown
					// into the catch, so the result stays "".
					if (woWA0370Res.Sub_Categories.Count == 1)
					{
						SubCategoryName = woWA0370Res.Sub_Categories[0].Sub_cat_nm;
					}
					else
					{
						AppLog.Log.Error("must one item");
						throw new Exception();
					}
				}
			}
		}
		catch (Exception ex)
		{
			AppLog.Log.Error("", ex);
		}
		finally
		{
			// Runs on every path, including the early returns above.
			AppLog.Log.End();
		}
		return SubCategoryName;
	}

	/// <summary>
	/// The expression-bodied property creates a new Command on each read.
	/// </summary>
	public Command CouponCommand => new(arg => {
		SelectedCouponItem = arg as DisplayCouponBaseItem;

		var transition = App.GetTransition<ICouponBaseTransition>();
		// Does nothing if no transition is registered; otherwise it navigates with the product ID
		// as text and Splash as the page ID.
		transition?.CouponBaseAreaNative(SelectedCouponItem.ProductID.ToString(), "", PageID.Splash);
	});

}
