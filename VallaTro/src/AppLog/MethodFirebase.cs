namespace VallaTro.AppLog
{
    /// <summary>
    /// Firebase 送信方法
    /// </summary>
    public enum MethodFirebase
    {
        /// <summary>
        /// empty is the first value, so an unset MethodFirebase means empty.
        /// </summary>
        empty,
        logEvent,
        setUserproperty,
        userprofile,
    }
}
