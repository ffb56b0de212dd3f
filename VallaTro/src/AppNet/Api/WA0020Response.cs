/*
 * Request and response shapes for the one-time-password call. WA0020Response adds member and brand
 * fields to the error fields of WA0050Response, and nullable IDs let IsValid tell a missing field
 * apart from zero.
 */
using Newtonsoft.Json;

namespace VallaTro.AppNet.Api
{
    //ワンタイムパスワード認証
    public class WA0020Request
    {
        [JsonProperty(PropertyName = "onetime_password")]
        public string Onetime_password { get; set; }	//ワンタイムパスワード M
    }

    /// <summary>
    /// 会員認証レスポンス（WA0020/WA0030/WA0040 共通）
    /// </summary>
    public class WA0020Response : WA0050Response
    {
        [JsonProperty(PropertyName = "user_id")]
        public long? User_id { get; set; }	//会員ID M
        [JsonProperty(PropertyName = "brand_name")]
        public string Brand_name { get; set; }	//ブランド名
        [JsonProperty(PropertyName = "brand_id")]
        public int? Brand_id { get; set; }	//ブランドＩＤ M
        [JsonProperty(PropertyName = "kiki_cd")]
        public int? Kiki_cd { get; set; }	//機器コード M
        [JsonProperty(PropertyName = "br_url_w_sp")]
        public string Br_url_w_sp { get; set; }	//ブランドサイトURL M
        [JsonProperty(PropertyName = "fre_kbn")]
        public string Fre_kbn { get; set; }	//会員区分 1:無料 2:有料 M
        [JsonProperty(PropertyName = "t_user_id2")]
        public string T_user_id2 { get; set; }	//トライアル会員ID2

        public override bool IsValid()
        {
            // The base error-code rule runs first, so an invalid code fails before any member
            // field is looked at.
            if (!base.IsValid()) { return false; }
            // Any of these IDs that is absent from the JSON stays null and fails here; Brand_name
            // and T_user_id2 are never checked.
            if (User_id == null || Brand_id == null || Kiki_cd == null) { return false; }
            if (string.IsNullOrEmpty(Br_url_w_sp)) { return false; }
            // Only the exact strings "1" and "2" pass; null, empty or padded values fail.
            if (Fre_kbn != "1" && Fre_kbn != "2") { return false; }
            return true;
        }
    }
}
