using VallaTro.Models;
using System.Numerics;
using VallaTro.AppConvert;
using VallaTro.AppLog;
using Newtonsoft.Json;

namespace VallaTro.AppNet.Api
{
    /// <summary>
    /// アクセスログ取得I/F用レスポンスクラス
    /// </summary>
    public class CouponLogGetResponse
    {

        /// <summary>
        /// クーポンコード
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string code { get; set; }

    }
}
