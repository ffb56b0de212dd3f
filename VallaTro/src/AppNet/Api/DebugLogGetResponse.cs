using VallaTro.Models;
using System.Numerics;
using VallaTro.AppConvert;
using VallaTro.AppLog;
using Newtonsoft.Json;

namespace VallaTro.AppNet.Api
{
    /// <summary>
    /// アプリ状態ログ取得I/F用レスポンスクラス
    /// </summary>
    public class DebugLogGetResponse
    {

        /// <summary>
        /// コード
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string code { get; set; }

    }
}
