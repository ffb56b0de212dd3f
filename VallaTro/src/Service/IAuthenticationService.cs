/*
 * Abstracts device authentication: an availability check, then an awaitable prompt with title and
 * reason that yields success.
 */
using System.Threading.Tasks;

namespace VallaTro.Service
{
    /// <summary>
    /// 端末認証（生体・画面ロック）
    /// </summary>
    public interface IAuthenticationService
    {
        bool IsAvailable();
        Task<bool> IsAuthenticatedAsync(string title, string reason);
    }
}
