/*
 * Wraps a failed DB write and keeps the original error as InnerException for callers.
 */
using System;

namespace VallaTro.Service
{
    /// <summary>
    /// DB書込エラー
    /// </summary>
    public class DBWriteException : Exception
    {
        public DBWriteException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
