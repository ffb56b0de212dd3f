/*
 * Permission checks: whether the app's notifications are enabled, and whether when-in-use location
 * is granted, optionally asking for it.
 */
using AndroidX.Core.App;
using VallaTro.Service;
using Application = Android.App.Application;

namespace VallaTro.Platforms.Android.Service
{
    /// <summary>
    /// プッシュ通知・位置情報の権限確認
    /// </summary>
    public class LocationPermissionCheck : ILocationPermissionCheck
    {
        public bool HasPushPermission()
        {
            return NotificationManagerCompat.From(Application.Context).AreNotificationsEnabled();
        }

        public bool HasLocationPermission(bool request)
        {
            // Blocks the caller until the status is read. The result is the status from before any
            // request, so the call that opens the dialog returns false even if the user then
            // grants.
            var status = Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>().GetAwaiter().GetResult();
            if (status != PermissionStatus.Granted && request)
            {
                // 許可されていなければ権限ダイアログを出す（結果は次回の確認で反映）
                _ = Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            }
            return status == PermissionStatus.Granted;
        }
    }
}
