/*
 * Defines three exception types that carry an error code, HTTP status, response body and headers
 * from a network call. UnauthorizedException and NoneInternetExceptionRetry have public setters
 * and a parameterless constructor, so the thrower fills them with an object initializer.
 * NetworkException sets the same data only through its two constructors and prefixes its message
 * with "NetworkException : ".
 */
using System;
using System.Net;
using System.Net.Http.Headers;

namespace VallaTro.AppNet {
    /// <summary>
    /// 認証エラー
    /// </summary>
    public class UnauthorizedException : Exception {
        /// <summary>
        /// A Network.ErrorCode value set by the thrower; it keeps the enum default until assigned.
        /// </summary>
        public Network.ErrorCode Code { get; set; }

        /// <summary>
        /// レスポンスステータスコード
        /// </summary>
        public HttpStatusCode HttpStatusCode { get; set; }

        /// <summary>
        /// レスポンスContent
        /// </summary>
        public string HttpContent { get; set; }

        /// <summary>
        /// レスポンスHeaders
        /// </summary>
        public HttpResponseHeaders Headers { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UnauthorizedException() {
            // Nothing is initialized here; content and headers stay null and the status code stays
            // 0 until they are set.
            return;
        }
    }



    /// <summary>
    /// Carries the same four settable properties as UnauthorizedException; only the type differs,
    /// so callers can catch the two cases separately.
    /// </summary>
    public class NoneInternetExceptionRetry : Exception {
        public Network.ErrorCode Code { get; set; }

        /// <summary>
        /// レスポンスステータスコード
        /// </summary>
        public HttpStatusCode HttpStatusCode { get; set; }

        /// <summary>
        /// レスポンスContent
        /// </summary>
        public string HttpContent { get; set; }

        /// <summary>
        /// レスポンスHeaders
        /// </summary>
        public HttpResponseHeaders Headers { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NoneInternetExceptionRetry() {
            return;
        }
    }


    /// <summary>
    /// 通信時例外クラス
    /// </summary>
    public class NetworkException : Exception {

        /// <summary>
        /// エラーCode
        /// </summary>
        public Network.ErrorCode Code { get; private set; }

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
        public NetworkException(Network.ErrorCode code, HttpStatusCode httpStatusCode, string httpContent, HttpResponseHeaders headers, Exception innerException) : base("NetworkException : " + innerException.Message, innerException) {

            // innerException must not be null: its Message is read while building the base
            // message, before this body runs, and it becomes the wrapped cause.
            Code = code;
            HttpStatusCode = httpStatusCode;
            HttpContent = httpContent;
            Headers = headers;
        }

        /// <summary>
        /// コンストラクタ（HttpStatus用）
        /// </summary>
        public NetworkException(string message, Network.ErrorCode code, HttpStatusCode httpStatusCode, string httpContent, HttpResponseHeaders headers) : base("NetworkException : " + message) {

            // Used when there is no underlying exception; the caller's message follows the same
            // prefix.
            Code = code;
            HttpStatusCode = httpStatusCode;
            HttpContent = httpContent;
            Headers = headers;
        }

    }
}
