/*
 * Defines a request with a packed request number, a device code and an optional brand id. Its
 * response reuses WA0340Response unchanged, including that class's FavProduct checks and duplicate
 * flagging.
 */
using Newtonsoft.Json;
using VallaTro.Models.TeldaVo;

namespace VallaTro.AppNet.Api
{
    public class WA0350Request
    {
        [JsonProperty(PropertyName = "request_no_pack")]
        public string Request_no_pack { get; set; }	//申請書番号 M
        [JsonProperty(PropertyName = "kiki_cd")]
        public int Kiki_cd { get; set; }	//機器コード M
        [JsonProperty(PropertyName = "brand_id")]
        public int? Brand_id { get; set; }	//ブランドＩＤ
    }
        
    public class WA0350Response : WA0340Response
    {
    }
}
