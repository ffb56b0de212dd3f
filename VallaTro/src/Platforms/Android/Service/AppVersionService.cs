/*
 * Reports the installed app version string and opens a store URL without awaiting it. A null or
 * malformed url throws from new Uri.
 */
using VallaTro.UI.Pages;

namespace VallaTro.Platforms.Android.Service
{
    public class AppVersionService : IAppVersionService
    {
        public string GetLocalAppVersion()
        {
            return AppInfo.VersionString;
        }

        public void GotoAppStore(string url)
        {
            _ = Launcher.OpenAsync(new Uri(url));
        }
    }
}
