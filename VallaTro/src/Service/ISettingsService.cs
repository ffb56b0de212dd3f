namespace VallaTro.Service
{
    /// <summary>
    /// 端末の設定画面を開く
    /// </summary>
    public interface ISettingsService
    {
        /// <summary>
        /// Returns nothing, so the caller cannot tell whether the screen opened.
        /// </summary>
        void openSettings();
    }
}
