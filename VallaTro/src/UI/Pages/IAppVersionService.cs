/*
 * Declares reading the installed app version and opening a store URL.
 */
namespace VallaTro.UI.Pages
{
    /// <summary>
    /// アプリバージョン取得・ストア遷移
    /// </summary>
    public interface IAppVersionService
    {
        string GetLocalAppVersion();
        void GotoAppStore(string url);
    }
}
