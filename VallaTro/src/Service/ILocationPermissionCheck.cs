/*
 * Declares permission queries for push notifications and location; the location query takes a
 * boolean request flag.
 */
namespace VallaTro.Service
{
    /// <summary>
    /// プッシュ通知・位置情報の権限確認
    /// </summary>
    public interface ILocationPermissionCheck
    {
        bool HasPushPermission();
        bool HasLocationPermission(bool request);
    }
}
