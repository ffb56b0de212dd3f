/*
 * Android map service. It reports Apple Maps as unavailable and checks whether the Google Maps
 * package is installed by asking the package manager for it. It returns the device position as a
 * Coordinator, using the last known fix or, if none is cached, a fresh medium-accuracy request
 * limited to five seconds. Any exception is logged and the method returns null.
 */
using System.Threading.Tasks;
using VallaTro.AppLog;
using VallaTro.Service;
using Microsoft.Maui.Devices.Sensors;

namespace VallaTro.Platforms.Android.Service
{
    public class MapService : IMapService
    {
        public bool HasAppleMapAvailable()
        {
            return false;
        }

        public bool HasGoogleMapAvailable()
        {
            var packageManager = global::Android.App.Application.Context.PackageManager;
            var hasGoogleMapAvailable = false;

            try
            {
                // GetPackageInfo throws NameNotFoundException when the package is not installed,
                // and that exception is the only signal of absence.
                packageManager.GetPackageInfo("com.google.android.apps.maps", global::Android.Content.PM.PackageInfoFlags.Activities);
                hasGoogleMapAvailable = true;
            }
            catch (global::Android.Content.PM.PackageManager.NameNotFoundException)
            {
                hasGoogleMapAvailable = false;
            }

            return hasGoogleMapAvailable;
        }

        public async Task<Coordinator> GetPositionAsync()
        {
            try
            {
                var location = await Geolocation.GetLastKnownLocationAsync();

                if (location == null)
                {
                    // If this request also returns null, the next line throws, and the catch block
                    // returns null.
                    location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium, System.TimeSpan.FromSeconds(5)));
                }

                location.Accuracy = 50;

                return new Coordinator
                {
                    Latitude = location.Latitude,
                    Longitude = location.Longitude
                };
            }
            catch (System.Exception ex)
            {
                Log.Debug($"{ex}");
                return null;
            }
        }
    }
}
