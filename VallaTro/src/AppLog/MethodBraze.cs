/*
 * Members take the values 0 to 5 in order, with empty as the zero default.
 */
namespace VallaTro.AppLog
{
    /// <summary>
    /// Braze 送信方法
    /// </summary>
    public enum MethodBraze
    {
        empty,
        logCustomEvent,
        changeUser,
        setCustomUserAttribute,
        userprofile,
        setBrazeUserProfile,
    }
}
