/*
 * Loads and presents a coupon's detail. UpdateProduceDetail posts WA0320 with the request number,
 * tokuten group code, and the user's brand and device codes, checks the error code and validity,
 * and copies the response into the view model. When the response has a facility code and the
 * coupon flag is not "0", UpdateStoreList fetches WA0330 before setProductData runs; otherwise
 * setProductData runs at once. Either way a COUPON_DETAIL_UPDATE message goes to the previous
 * page. An HTTP 401 triggers one retry with retried set to true. LoadCouponAsync wraps the load
 * and sets the native/outside flags, and IsBusy guards closing and opening external links.
 */
using VallaTro.AppNet;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VallaTro.Resx;
using VallaTro.AppLog;
using VallaTro.Service;
using System.Net;
using VallaTro.AppNet.Api;

namespace VallaTro.UI.Pages
{
    public class NativeCouponDetailModel : BaseModel
    {
        public async Task UpdateProduceDetail(NativeCouponDetailViewModel nativeCouponDetailViewModel, Action? updateTokuten = null, bool retried = false)
        {
            Log.Start();
            try
            {
                /* ////////////////////////////////////////////////////
                /  商品詳細取得
                //////////////////////////////////////////////////// */
                Log.Event("商品詳細取得");
                var requestBody = new WA0320Request();
                requestBody.Request_no = nativeCouponDetailViewModel.shgrId;
                requestBody.Vc_tokuten_group_cd = nativeCouponDetailViewModel.Vc_tokuten_group_cd;
                // If userItem is null, the null-conditional leaves Brand_id and Kiki_cd null in
                // the request.
                requestBody.Brand_id = App.Instance.userItem?.Brand_id.GetValueOrDefault();
                requestBody.Kiki_cd = App.Instance.userItem?.Kiki_cd.GetValueOrDefault();

                // ブランドランダムボタンでこのメソッドが呼ばれた時はVc_tokuten_group_cd=""になるので、その時はnullを設定する
                if (nativeCouponDetailViewModel.Vc_tokuten_group_cd == "")
                {
                    requestBody.Vc_tokuten_group_cd = null;
                }

                var result = await Network.WA0320PostAsync(requestBody);
                var responseData = result.DeserializedObject;

                // Only OK and a first 401 are handled; any other status, or a 401 during a retry,
                // leaves the view model unchanged and shows no alert.
                if (result.HttpStatusCode.Equals(HttpStatusCode.OK))
                {
                    if (responseData.Error_code != 0)
                    {
                        await AlertDialog.DisplayAlert(null, responseData.Error_message, Translator.Instance["btn_close"]);
                        // The stored close code carries the API prefix, e.g. Error_code 5 becomes
                        // "WA0320_5".
                        Settings.SetCloseErrorCode($"WA0320_{responseData.Error_code}");
                        return;
                    }

                    var valid = responseData.IsValid();
                    if (!valid)
                    {
                        await AlertDialog.DisplayAlert(null, Translator.Instance["RCAPI_025"], Translator.Instance["btn_close"]);
                        Settings.SetCloseErrorCode("RCAPI_025");
                        return;
                    }
                    
                    /* ////////////////////////////////////////////////////
                    /  クーポン詳細へデータ設定
                    //////////////////////////////////////////////////// */
                    nativeCouponDetailViewModel.coupounDetail = responseData;

                    nativeCouponDetailViewModel.categroyId = responseData.Category;
                    
                    // Only "0" hides the status label; any other value leaves its visibility as it
                    // was.
                    if (nativeCouponDetailViewModel.coupounDetail.Shohin_status == "0")
                    {
                        nativeCouponDetailViewModel.StatusLabelVisible = false;
                    }

                    if (!string.IsNullOrWhiteSpace(responseData.Shisetsu_cd)
                        && (!nativeCouponDetailViewModel.coupounDetail.Coupon_flg.Equals("0")))
                    {

                        /* ////////////////////////////////////////////////////
                        /  クーポン詳細地図情報取得
                        //////////////////////////////////////////////////// */
                        UpdateStoreList(nativeCouponDetailViewModel, updateTokuten, retried);
                    }
                    else
                    {
                        /* ////////////////////////////////////////////////////
                        /  クーポン詳細へデータ設定
                        //////////////////////////////////////////////////// */
                        nativeCouponDetailViewModel.setProductData(updateTokuten);
                    }

                    // 前ページへ更新指示
                    MessagingCenter.Send(this, MessengerKeys.COUPON_DETAIL_UPDATE);

                }
                else if (result.HttpStatusCode.Equals(HttpStatusCode.Unauthorized) && !retried)
                {
                    /* ////////////////////////////////////////////////////
                    /  クーポン詳細へデータ設定
                    //////////////////////////////////////////////////// */
                    await UpdateProduceDetail(nativeCouponDetailViewModel, updateTokuten, true);       // 最新データ更新
                }
            }
            catch (Exception exception)
            {
                // Errors are logged and not rethrown, so LoadCouponAsync's catch never sees
                // failures raised inside this method.
                Log.Error("", exception);
            }
            finally
            {
                Log.End();
            }
        }

        /// <summary>
        /// 店舗一覧 取得
        /// </summary>
        /// <param name="nativeCouponDetailViewModel"></param>
        public async void UpdateStoreList(NativeCouponDetailViewModel nativeCouponDetailViewModel, Action? updateTokuten = null, bool retried = false)
        {
            // This method is async void, so callers cannot await it or observe its exceptions; all
            // failures are caught and logged here.
            Log.Start();
            try
            {
                // ＡＰＩ送信
                Log.Event("店舗一覧取得");
                WA0330Request RequestData = new WA0330Request();
                RequestData.Shisetsu_cd     = nativeCouponDetailViewModel.coupounDetail.Shisetsu_cd;
                var result = await Network.WA0330PostAsync(RequestData);

                // ＡＰＩのHTTPレスポンスコードを判定する
                var responseData = result.DeserializedObject;
                if (result.HttpStatusCode.Equals(HttpStatusCode.OK))
                {
                    // エラーコードの判定
                    if (responseData.Error_code != 0)
                    {
                        // An API error code is not shown to the user; the product is still
                        // displayed, just without store data.
                        nativeCouponDetailViewModel.setProductData(updateTokuten);
                        return;
                    }
                    // ValidDataの判定
                    var valid = responseData.IsValid();
                    if (!valid)
                    {
                        await AlertDialog.DisplayAlert(null, Translator.Instance["RCAPI_025"], Translator.Instance["btn_close"]);
                        Settings.SetCloseErrorCode("RCAPI_025");
                        return;
                    }

                    nativeCouponDetailViewModel.storeDetailList = responseData;
                    nativeCouponDetailViewModel.setProductData(updateTokuten);
                }
                else if (result.HttpStatusCode.Equals(HttpStatusCode.Unauthorized) && !retried)
                {
                    // A 401 restarts from the product detail request with retried set to true, so
                    // both calls run again once; a second 401 is ignored.
                    await UpdateProduceDetail(nativeCouponDetailViewModel, updateTokuten, true);
                }
            }
            catch (Exception exception)
            {
                Log.Error("", exception);
            }
            finally
            {
                Log.End();
            }
        }

        /// <summary>
        /// クーポン詳細クローズ
        /// </summary>
        /// <param name="nativeCouponDetailViewModel"></param>
        public void NativeCouponDetailCloseCommand(NativeCouponDetailViewModel nativeCouponDetailViewModel)
        {
            Log.Start();

            // 二重クリック禁止
            if (IsBusy) { Log.End("busy"); return; }

            try
            {
                // ナビゲーション画面更新
                Log.Event("閉じるボタン押下イベント");

                // IsBusy is cleared in finally right after the synchronous close call, so the
                // guard only blocks re-entry while this call is running.
                IsBusy = true;

                App.GetTransition<INativeCouponDetailPageTransition>()
                    ?.NativeCouponDetailPageClose();
            }
            catch (Exception exception)
            {
                ExceptionCheck.DBExceptionCheck(exception, PageID.AreaCouponNativeDetail);
                Log.Error("", exception);
            }
            finally
            {
                Log.End();
                IsBusy = false;
            }
        }

        internal async Task LoadCouponAsync(NativeCouponDetailViewModel viewModel, string id, Action? updateTokuten, string? area = null)
        {
            try
            {
                await this.UpdateProduceDetail(viewModel, updateTokuten);
                // Any value other than "1", including "0", marks the coupon as outside. If
                // coupounDetail was never filled because the load failed, the resulting exception
                // reaches the catch below, which closes the page.
                if (viewModel.coupounDetail.Coupon_flg.Equals("1"))
                {
                    viewModel.IsNativeProduct = true;
                    viewModel.IsOutsideProduct = false;
                }
                else
                {
                    viewModel.IsNativeProduct = false;
                    viewModel.IsOutsideProduct = true;
                }

            }
            catch (Exception ex)
            {
                // 取得失敗であれば詳細画面を閉じる
                NativeCouponDetailCloseCommand(viewModel);
            }
        }

        public static NativeCouponDetailViewModel NewViewModelInstance()
        {
            Log.Trace();
            return new NativeCouponDetailViewModel();
        }

        /// <summary>
        /// Turns bold markup into red text, e.g. "&lt;strong&gt;10%&lt;/strong&gt;" becomes
        /// "&lt;font color='red'&gt;10%&lt;/font&gt;"; null input returns an empty string.
        /// </summary>
        public string addTagRedbenefit(string text)
        {
            if(text != null)
            {
                text = text.Replace("<strong>", "<font color='red'>");
                text = text.Replace("</strong>", "</font>");
                return text;
            }
            return "";

        }

        /// <summary>
        /// Also async void; IsBusy is checked at entry and reset to false in finally.
        /// </summary>
        public async void OpenOtherAppByLink(NativeCouponDetailViewModel viewModel, string? url)
        {
            Log.Start();
            // 二重クリック禁止
            if (IsBusy) { Log.End("busy"); return; }
            try
            {
                bool enabled = false;
                if (!string.IsNullOrWhiteSpace(url))
                {
                    // A blank or null URL skips the CanOpenAsync check, so enabled stays false.
                    enabled = await Launcher.CanOpenAsync(url);
                }
                if(enabled)
                {
                    await Launcher.OpenAsync(url);
                }
                else
                {
                    // Shown when the URL is blank or the launcher reports that no app can open it.
                    await DisplayAlert(string.Empty, Translator.Instance["err_msg_out_app_cannot_open"], Translator.Instance["btn_close"]);
                }

            }
            catch (Exception exception)
            {
                ExceptionCheck.DBExceptionCheck(exception, PageID.AreaCouponNativeDetail);
                Log.Error("", exception);
            }
            finally
            {
                Log.End();
                IsBusy = false;
            }
        }
    }
}
