/*
 * Wraps a failed DB read and keeps the original error as InnerException for callers.
 */
using System;

namespace VallaTro.Service
{
    /// <summary>
    /// DB読込エラー
    /// </summary>
    public class DBReadException : Exception
    {
        public DBReadException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
