/*
 * Base response with the error fields that other responses extend through the virtual IsValid.
 */
using Newtonsoft.Json;

namespace VallaTro.AppNet.Api
{
    /// <summary>
    /// API共通レスポンス（エラーコード 0:正常 1000:該当データなし）
    /// </summary>
    public class WA0050Response
    {
        [JsonProperty(PropertyName = "error_code")]
        public int Error_code { get; set; }	//エラーコード M
        [JsonProperty(PropertyName = "error_message")]
        public string Error_message { get; set; }	//エラーメッセージ

        public virtual bool IsValid()
        {
            if (Error_code < 0) { return false; }
            // A non-zero code such as 1000 needs a non-empty message, while code 0 passes with or
            // without one.
            if (Error_code != 0 && string.IsNullOrEmpty(Error_message)) { return false; }
            return true;
        }
    }
}
