/*
 * Opens the system location-source settings screen in a new task, started from the MainActivity
 * instance.
 */
using Android.Content;
using VallaTro.Android;
using VallaTro.Service;

namespace VallaTro.Platforms.Android.Service
{
    public class SettingsServiceAndroid : ISettingsService
    {
        public void openSettings()
        {
            var intent = new Intent("android.settings.LOCATION_SOURCE_SETTINGS");
            intent.SetFlags(ActivityFlags.NewTask);
            MainActivity.Instance.StartActivity(intent);
        }
    }
}
