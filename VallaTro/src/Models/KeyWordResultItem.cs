/*
 * Keyword search hit mapped from the JSON keys request_no, name and screen_coupon_flg. A missing
 * flag deserializes to the int default of 0.
 */
using Newtonsoft.Json;

namespace VallaTro.Models
{
    /// <summary>
    /// キーワード検索結果（リクエストNo）
    /// </summary>
    public class KeyWordResultItem
    {
        [JsonProperty("request_no")]
        public string Request_no { get; set; }

        [JsonProperty("name")]
        public string name { get; set; }

        /// <summary>画面クーポンフラグ（0/1）</summary>
        [JsonProperty("screen_coupon_flg")]
        public int screenCouponFlg { get; set; }
    }
}
