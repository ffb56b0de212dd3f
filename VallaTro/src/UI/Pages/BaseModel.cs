/*
 * The base class for page models. It provides the IsBusy flag that subclasses use to block
 * re-entry, wrappers around the main page's alert dialogs, and a shared keyword search. The search
 * runs two network calls in sequence. FCAPI01 returns matching request numbers with paging data,
 * then searchGoods fetches goods for those hits, and the goods are filtered back against the hits.
 * Every outcome, including errors, is reported through the callBack argument rather than a return
 * value.
 */
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.Models;
using VallaTro.Models.TeldaVo;
using VallaTro.Resx;
using VallaTro.Service;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;


namespace VallaTro.UI.Pages
{
    /// <summary>
    /// Subclasses set IsBusy through the protected setter and supply their own static view-model
    /// factory.
    /// </summary>
    public class BaseModel
    {
        /// <summary>
        /// ViewModel初期化
        /// </summary>
        public static BaseViewModel NewViewModelInstance()
        {
            // This returns a plain BaseViewModel; screen models such as AuthSettingModel define
            // their own factory that returns their specific type.
            return new BaseViewModel();
        }


        /// <summary>
        /// 2重表示対策
        /// </summary>
        public bool IsBusy { get; protected set; }

        /// <summary>
        /// ポップアップ表示を可能にする
        /// </summary>
        public Task DisplayAlert(string title, string message, string cancel)
        {
            // Alerts are shown on Application.Current.MainPage, so these methods need a running
            // app with a main page set. The returned Task completes when the dialog is dismissed.
            return Application.Current.MainPage.DisplayAlert(title, message, cancel);
        }

        /// <summary>
        /// ポップアップ表示を可能にする
        /// </summary>
        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            // The Task's result is true when the accept button is pressed and false for cancel.
            return Application.Current.MainPage.DisplayAlert(title, message, accept, cancel);
        }



        /// <summary>
        /// キーワード検索共通API
        /// </summary>
        public async static Task keywordSearchCommon(System.Action<SearchCommonResult> callBack, KeywordSearchConditions searchConditionsItem, string pageId)
        {
            // One result object is filled in step by step and passed to callBack on every path.
            // The caller's search conditions are stored in it unchanged, so the caller gets them
            // back along with the outcome.
            var result = new SearchCommonResult();

            // ページ番号を戻ってくる値で補完する
            result.keywordsSearchConditions = searchConditionsItem;

            //検索条件を登録する
            var fCAPI01Request = new FCAPI01Request()
            {
                SysKbn = "1", //システム区分
                Brandid = result.keywordsSearchConditions.Brand_id, //ブランドID
                ServiceType = "4", //業態
                ChargeType = result.keywordsSearchConditions.Fre_kbn, //送料
                Kikicd = result.keywordsSearchConditions.Kiki_cd, //機器コード
                KeyWord = searchConditionsItem.Keyword, //キーワード
                Chihocd = searchConditionsItem.Local_cd, //地方コード
                Kencd = searchConditionsItem.Ken_cd, //県コード
                Areacd = searchConditionsItem.District_cd, //細分割コード
                mIDDLECD = searchConditionsItem.Ctgr_id, //商品カテゴリID
                sMALLCD = searchConditionsItem.Sub_ctgr_id, //商品分類ID
                sMALLSHIBCD = searchConditionsItem.Shiborikomi_cd_pack, //絞り込みパック
                Rpp = 20,//ページ毎表示件数
                PageNo = searchConditionsItem.Page_num //ページNo
            };

            // The try covers both API calls; any exception ends in the catch with resultCode 1.
            try
            {
                VallaTro.AppLog.Log.Debug($"start time: {DateTime.Now}");
                var fCAPI01Response = await VallaTro.AppNet.Network.FCAPI01GetAsync(fCAPI01Request);
                VallaTro.AppLog.Log.Debug($"over time :{DateTime.Now}");
                // A null response skips every branch below and falls through to resultCode 1.
                if (fCAPI01Response != null)
                {
                    var resultData = fCAPI01Response.DeserializedObject;
                    // For a non-OK status, the server's error message may be replaced with
                    // translated text, and the response goes back to the caller. resultCode is not
                    // set on this path, and the second API is not called.
                    if (fCAPI01Response.HttpStatusCode != System.Net.HttpStatusCode.OK)
                    {
                        switch (fCAPI01Response.HttpStatusCode)
                        {
                            case System.Net.HttpStatusCode.BadRequest:
                                // For example, a 400 response whose Status is "99" and whose error
                                // code is "E0001" gets the "FCAPI01" resource text. A 400 with any
                                // other code keeps the server's own message.
                                if (fCAPI01Response.DeserializedObject.Status.Equals("99"))
                                {
                                    if (fCAPI01Response.DeserializedObject.Error_Info.Code.Equals("E0001"))
                                    {
                                        fCAPI01Response.DeserializedObject.Error_Info.Message = Translator.Instance["FCAPI01"];
                                    }
                                    else if (fCAPI01Response.DeserializedObject.Error_Info.Code.Equals("E0002"))
                                    {
                                        fCAPI01Response.DeserializedObject.Error_Info.Message = Translator.Instance["FCAPI02"];
                                    }
                                }
                                break;
                            case System.Net.HttpStatusCode.Forbidden:
                                if (fCAPI01Response.DeserializedObject.Status.Equals("99") &&
                                    fCAPI01Response.DeserializedObject.Error_Info.Code.Equals("E0003"))
                                {
                                    fCAPI01Response.DeserializedObject.Error_Info.Message = Translator.Instance["FCAPI03"];
                                }
                                break;
                            case System.Net.HttpStatusCode.InternalServerError:
                                if (fCAPI01Response.DeserializedObject.Status.Equals("99") &&
                                    fCAPI01Response.DeserializedObject.Error_Info.Code.Equals("E9999"))
                                {
                                    fCAPI01Response.DeserializedObject.Error_Info.Message = Translator.Instance["FCAPI04"];
                                }
                                break;
                            default:
                                // Any status not listed above, such as 404, gets the "RCAPI_025"
                                // text without checking Status or the error code.
                                fCAPI01Response.DeserializedObject.Error_Info.Message = Translator.Instance["RCAPI_025"];
                                break;
                        }

                        result.searchResultPost = fCAPI01Response;

                        callBack(result);
                        return;
                    }

                    // An OK response that fails IsValid is also returned without a resultCode and
                    // without calling the second API.
                    if (!resultData.IsValid())
                    {
                        result.searchResultPost = fCAPI01Response;
                        callBack(result);
                        return;
                    }

                    AppLog.Log.Trace("FCAPI01ステータス=00の場合");
                    var requestNoList = new List<FCAPI01Response.RequestNoList>();

                    requestNoList = resultData.Values;

                    result.currentPage = resultData.CurrentPage;
                    result.totalPage = resultData.TotalPage;
                    result.searchResultPost = fCAPI01Response;

                    //第２APIの実行
                    var fullntextSearchResult = new List<KeyWordResultItem>();
                    // One KeyWordResultItem is built per FCAPI01 hit, copying the request number,
                    // name and coupon flag. This list is both the input to searchGoods and the
                    // filter applied to its output.
                    for (var i = 0; i < requestNoList.Count; i++)
                    {
                        //第２APIのレスポンスを格納するクラス
                        var requestNoItem = new KeyWordResultItem();
                        requestNoItem.Request_no = requestNoList[i].RequestNo;
                        requestNoItem.name = requestNoList[i].Name;
                        requestNoItem.screenCouponFlg = requestNoList[i].ScreenCouponFlg;
                        fullntextSearchResult.Add(requestNoItem);
                    }
                    // Zero hits give resultCode 1 even though FCAPI01 returned OK; the goods API
                    // is not called.
                    if (fullntextSearchResult.Count <= 0)
                    {
                        result.resultCode = 1;
                        callBack(result);
                        return;
                    }

                    //商品情報取得API
                    var sendData = new WA0350Request();
                    // An exception thrown by searchGoods is caught below; only a null result is
                    // handled here.
                    var wA0350Response = await VallaTro.AppNet.Network.searchGoods(fullntextSearchResult, pageId);

                    if (wA0350Response == null)
                    {
                        result.resultCode = 1;
                        result.WA0350Result = wA0350Response;
                        callBack(result);
                        return;
                    }

                    // Goods are kept only when both their request number and their name contain
                    // the number and name of one and the same hit. These are substring matches: a
                    // hit with request number "A1" and name "Tea" keeps goods with request number
                    // "A12" and name "Green Tea".
                    var list = wA0350Response.Values.Where(a => fullntextSearchResult.Exists(t =>
                        a.Request_no.Contains(t.Request_no) && a.Shohin_name.Contains(t.name))).ToList();

                    // resultCode 0 is set only on this path, after both APIs have answered.
                    result.resultCode = 0;
                    result.WA0350Result = wA0350Response;
                    result.setSearchResultItems(list);
                    callBack(result);
                    return;
                }
                result.resultCode = 1;
                callBack(result);
            }
            catch (Exception)//エラーログ処理
            {
                // On an exception, an error log is sent with the device ID, the page ID and the
                // "RCAPI_025" text, and the caller gets resultCode 1.
                VallaTro.AppLog.ErrorLogSend.Log(App.Instance.deviceID, "1", VallaTro.AppLog.ErrorLogSend.GetCrashlogBody(pageId, Translator.Instance["RCAPI_025"]));
                result.resultCode = 1;
                callBack(result);
            }
        }
    }
}
