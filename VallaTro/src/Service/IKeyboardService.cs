namespace VallaTro.Service
{
    /// <summary>
    /// キーボード制御
    /// </summary>
    public interface IKeyboardService
    {
        /// <summary>
        /// May do nothing on devices without a soft keyboard.
        /// </summary>
        void HideKeyboard();
    }
}
