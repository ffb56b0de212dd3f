using VallaTro.Models;
using System.Numerics;
using VallaTro.AppConvert;
using VallaTro.AppLog;
using Newtonsoft.Json;

namespace VallaTro.AppNet.Api
{
    /// <summary>
    /// エラーログ送信I/F用レスポンスクラス
    /// </summary>
    public class ErrorLogResponse
    {
        /// <summary>
        /// エラーコード
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string error_code { get; set; }

        /// <summary>
        /// エラー内容
        /// </summary>
        public string error_messsage { get; set; }

    }
}
