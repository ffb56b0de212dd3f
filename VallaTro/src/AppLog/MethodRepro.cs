namespace VallaTro.AppLog
{
    /// <summary>
    /// Repro 送信方法
    /// </summary>
    public enum MethodRepro
    {
        /// <summary>
        /// As the only value, it is also what an unset MethodRepro holds.
        /// </summary>
        setStringUserProfile,
    }
}
