/*
 * Declares a single parameterless call that refreshes content cards.
 */
namespace VallaTro.Service
{
    /// <summary>
    /// コンテンツカード更新
    /// </summary>
    public interface IContentCardUpdate
    {
        void UpdateContent();
    }
}
