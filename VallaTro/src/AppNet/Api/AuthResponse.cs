/*
 * Holds a deserialized authentication reply: a header with status and detail strings, the user
 * data in comInfo, and an error string, with no validation or JsonProperty rules on any member.
 */
using VallaTro.Models;
using System.Numerics;
using Newtonsoft.Json;
using VallaTro.AppNet;
using VallaTro.AppLog;
using VallaTro.AppConvert;

namespace VallaTro.AppNet.Api
{
    /// <summary>
    /// レスポンスヘッダークラス
    /// </summary>
    public class AuthResponseHeader
    {
        public string status { get; set; }
        public string detail { get; set; }
    }
    /// <summary>
    /// 認証のレスポンスクラス
    /// </summary>
    public class AuthResponse
    {
        /// <summary>
        /// レスポンスヘッダー
        /// </summary>
        public AuthResponseHeader Header { get; set; }
        public User comInfo { get; set; }

        public string error { get; set; }




    }
    

}
