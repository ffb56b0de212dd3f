namespace VallaTro.Service
{
    /// <summary>
    /// 端末ID取得
    /// </summary>
    public interface IGetDeviceID
    {
        /// <summary>
        /// Returns the same ID on every call once generated.
        /// </summary>
        string GetDeviceIDMethod();
    }
}
