/*
 * Request for the three-field authentication call, and a response type that inherits
 * WA0020Response unchanged, so its replies pass or fail by the same IsValid rules.
 */
using Newtonsoft.Json;

namespace VallaTro.AppNet.Api
{
    //3点認証（アプリID・ログインID・メールアドレス）
    public class WA0040Request
    {
        [JsonProperty(PropertyName = "brand_id")]
        public int Brand_id { get; set; }	//アプリID（ブランドＩＤ） M
        [JsonProperty(PropertyName = "kijg_no")]
        public string Kijg_no { get; set; }	//ログインID M
        [JsonProperty(PropertyName = "email_address")]
        public string Email_address { get; set; }	//メールアドレス M
    }

    public class WA0040Response : WA0020Response
    {
    }
}
