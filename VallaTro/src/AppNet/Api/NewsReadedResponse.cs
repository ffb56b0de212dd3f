using VallaTro.AppNet.Api;
using VallaTro.Models;

namespace VallaTro.AppNet.Api
{
    /// <summary>
    /// NEWS既読状態登録のレスポンスクラス
    /// </summary>
    public class NewsReadedResponse
    {
        /// <summary>
        /// ステータス
        /// </summary>
        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always)]
        public string status { get; set; }
        /// <summary>
        /// レスポンスコード
        /// </summary>
        public string responseCode { get; set; }
        
    }
}
