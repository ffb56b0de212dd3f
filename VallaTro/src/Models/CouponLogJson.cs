/*
 * Request body that Newtonsoft.Json writes as an object whose coupon_log key holds the list. The
 * constructor stores the caller's list object itself.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VallaTro.Models
{
    /// <summary>
    /// クーポン表示ログ送信ボディ
    /// </summary>
    public class CouponLogJson
    {
        [JsonProperty("coupon_log")]
        public List<CouponLog> CouponLogs { get; set; }

        public CouponLogJson(List<CouponLog> couponLogs)
        {
            CouponLogs = couponLogs;
        }
    }
}
