/*
 * Members take the values 0 to 6 in declaration order, so reordering them changes their values.
 */
namespace VallaTro.AppLog
{
    /// <summary>
    /// ログタイプ（DebugLogSend.LogTypeGetName の順）
    /// </summary>
    public enum LogType
    {
        E0001,
        E0002,
        E0003,
        E0004,
        C0001,
        C0002,
        ApiErrorLog,
    }
}
