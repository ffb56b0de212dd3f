/*
 * Declares an awaitable alert with title, message, accept and cancel labels, returning no choice.
 */
using System.Threading.Tasks;

namespace VallaTro.Service
{
    /// <summary>
    /// iOS 用アラート表示
    /// </summary>
    public interface IDisplayAlertIOS
    {
        Task DisplayAlertIOS(string title, string message, string accept, string cancel);
    }
}
