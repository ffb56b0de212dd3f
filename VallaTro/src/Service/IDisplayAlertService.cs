/*
 * Declares an awaitable alert with accept and cancel labels that reports the user's choice as a
 * boolean.
 */
using System.Threading.Tasks;

namespace VallaTro.Service
{
    /// <summary>
    /// 画面が無い時のアラート表示
    /// </summary>
    public interface IDisplayAlertService
    {
        Task<bool> DisplayAlert(string title, string message, string accept, string cancel);
    }
}
