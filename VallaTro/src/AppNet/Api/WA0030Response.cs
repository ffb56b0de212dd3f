/*
 * Request with non-nullable IDs, so an unset ID is sent as 0; the response reuses WA0020Response's
 * fields and IsValid unchanged.
 */
using Newtonsoft.Json;

namespace VallaTro.AppNet.Api
{
    //簡単ログイン・旧アプリ移行
    public class WA0030Request
    {
        [JsonProperty(PropertyName = "brand_id")]
        public int Brand_id { get; set; }	//ブランドＩＤ M
        [JsonProperty(PropertyName = "user_id")]
        public long User_id { get; set; }	//会員ID M
    }

    public class WA0030Response : WA0020Response
    {
    }
}
