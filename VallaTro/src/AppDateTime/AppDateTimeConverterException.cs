using System;
namespace VallaTro.AppDateTime
{
    /// <summary>
    /// DateTime型と文字列の相互変換で発生した例外
    /// </summary>
    public class AppDateTimeConverterException : Exception
    {
        /// <summary>
        /// AppDateTimeConverterExceptionコンストラクタ
        /// </summary>
        /// <param name="innerException">原因となった例外</param>
        public AppDateTimeConverterException(Exception innerException) : base("AppDateTimeConverterException : " + innerException.Message, innerException)
        {
        }
    }
}
