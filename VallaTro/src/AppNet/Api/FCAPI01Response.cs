/*
 * Describes the reply of the request-number list API: a status, optional error info, paging counts
 * and a list of entries, all mapped to their JSON names through JsonProperty. IsValid checks only
 * Status and the entries and returns false at the first rule broken. Error info and the paging
 * counts are not examined.
 */
using VallaTro.AppNet.Api;
using VallaTro.Models;
using System;
using System.Collections.Generic;

namespace VallaTro.AppNet.Api
{
    /// <summary>
    /// 入会機関一覧取得のレスポンスクラス
    /// </summary>
    public class FCAPI01Response
    {
        /// <summary>
        /// A code and message pair read from errorInfo; IsValid never looks at it.
        /// </summary>
        public class ErrorInfo
        {
            /// <summary>
            /// エラーコード
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "code")]
            public string Code { get; set; }
            /// <summary>
            /// エラーメッセージ
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "message")]
            public string Message { get; set; }
        }

        /// <summary>
        /// Despite its name, one instance is a single entry, and Values holds a list of them.
        /// </summary>
        public class RequestNoList
        {
            /// <summary>
            /// 申込書番号
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "requestNo")]
            public string RequestNo { get; set; }

            /// <summary>
            /// 基幹名
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "name")]
            public string Name { get; set; }

            /// <summary>
            /// スクリーンクーポン印刷フラグ
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "screenCouponFlg")]
            public int ScreenCouponFlg { get; set; }
        }


        /// <summary>
        /// ステータス
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        /// <summary>
        /// エラー情報
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "errorInfo")]
        public ErrorInfo Error_Info { get; set; }

        /// <summary>
        /// 該当件数
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "totalCount")]
        public int TotalCount { get; set; }

        /// <summary>
        /// トータルページ数
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "totalPage")]
        public int TotalPage { get; set; }

        /// <summary>
        /// 現在のページ数
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "currentPage")]
        public int CurrentPage { get; set; }

        /// <summary>
        /// 申込書番号リスト
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "requestNoList")]
        public List<RequestNoList> Values { get; set; }

        /// <summary>
        /// 妥当性チェック
        /// </summary>
        /// <returns>検査結果</returns>
        public bool IsValid()
        {
            // Any exception inside the checks is caught below and turned into false, so callers
            // see only true or false.
            try
            {
                // ステータスの妥当性チェックする
                if (!string.IsNullOrEmpty(Status))
                {
                    // Status must be exactly two characters long, and its content is not checked;
                    // null or empty fails in the else branch.
                    if (Status.Length != 2)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                // Valuesがnullでないときに妥当性チェックする
                if (Values != null)
                {
                    // A null Values is accepted, and so is an empty list; both give true if Status
                    // passed. A null element makes item.RequestNo throw, which the catch turns
                    // into false.
                    foreach (var item in Values)
                    {
                        if (!string.IsNullOrEmpty(item.RequestNo))
                        {
                            // RequestNo must be exactly seven characters: "1234567" passes,
                            // "123456" fails.
                            if (item.RequestNo.Length != 7)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                        if (string.IsNullOrEmpty(item.Name))
                        {
                            return false;
                        }

                        // The flag must be 0 or 1; any other integer, such as 2, fails.
                        if (
                            item.ScreenCouponFlg != 1
                            && item.ScreenCouponFlg != 0
                        )
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // Logs the class name joined directly to the exception text, with no separator, at
                // debug level.
                AppLog.Log.Debug(GetType().Name + e.ToString());
                return false;
            }
        }
    }
}
