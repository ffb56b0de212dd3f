/*
 * Wraps one completed call's outcome: the deserialized body of type T together with the raw status
 * code, content and headers. All four are set once in the constructor and have private setters, so
 * other code can only read them.
 */
using System.Net;
using System.Net.Http.Headers;

namespace VallaTro.AppNet {
    /// <summary>
    /// 通信結果クラス
    /// </summary>
    public class NetworkResult<T> {

        /// <summary>
        /// デシリアライズした結果
        /// </summary>
        public T DeserializedObject { get; private set; }

        /// <summary>
        /// レスポンスステータスコード
        /// </summary>
        public HttpStatusCode HttpStatusCode { get; private set; }

        /// <summary>
        /// レスポンスContent
        /// </summary>
        public string HttpContent { get; private set; }

        /// <summary>
        /// レスポンスHeaders
        /// </summary>
        public HttpResponseHeaders Headers { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NetworkResult(T deserialized, HttpStatusCode code, string content, HttpResponseHeaders headers) {

            // The raw content is kept beside the deserialized object.
            DeserializedObject = deserialized;
            HttpStatusCode = code;
            HttpContent = content;
            Headers = headers;

            return;
        }

        /// <summary>
        /// string型でプロパティを出力する
        /// </summary>
        public override string ToString() {
            // Delegates formatting to the ToStringProperties extension method.
            return this.ToStringProperties();
        }
    }
}
