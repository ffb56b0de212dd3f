/*
 * Request body for the member-information call; both IDs are non-nullable, so unset ones are sent
 * as 0.
 */
using Newtonsoft.Json;

namespace VallaTro.AppNet.Api
{
    //会員情報取得
    public class WA0060Request
    {
        [JsonProperty(PropertyName = "user_id")]
        public long User_id { get; set; }	//会員ID M
        [JsonProperty(PropertyName = "brand_id")]
        public int Brand_id { get; set; }	//ブランドＩＤ M
    }
}
