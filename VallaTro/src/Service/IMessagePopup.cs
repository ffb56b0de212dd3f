/*
 * Declares one call that shows a message, with a boolean isLong flag.
 */
namespace VallaTro.Service
{
    /// <summary>
    /// トースト表示
    /// </summary>
    public interface IMessagePopup
    {
        void MessagePopup(string message, bool isLong);
    }
}
