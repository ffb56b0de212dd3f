// Stand-in for .NET MAUI Essentials (preferences, device info, permissions, location, launcher, clipboard...): headless, answers from Host settings and files in Host.DataDirectory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.StandIn;

namespace Microsoft.Maui.Storage
{
    // JSON ファイルに保存する（変更のたびに書き出し、最初の利用時に読み込む）
    sealed class JsonStore
    {
        readonly string _name;
        Dictionary<string, string> _values;
        public JsonStore(string name) { _name = name; }
        string File => Path.Combine(Host.DataDirectory, _name);
        Dictionary<string, string> Values
        {
            get
            {
                if (_values != null) return _values;
                try { _values = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : null; }
                catch (JsonException) { _values = null; }
                return _values ??= new Dictionary<string, string>();
            }
        }
        void Save()
        {
            Directory.CreateDirectory(Host.DataDirectory);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(_values, new JsonSerializerOptions { WriteIndented = true }));
        }
        public bool TryGet(string key, out string value) { lock (this) return Values.TryGetValue(key, out value); }
        public void Set(string key, string value) { lock (this) { if (value == null) Values.Remove(key); else Values[key] = value; Save(); } }
        public bool Remove(string key) { lock (this) { var r = Values.Remove(key); Save(); return r; } }
        public void Clear() { lock (this) { Values.Clear(); Save(); } }
        public bool Contains(string key) { lock (this) return Values.ContainsKey(key); }
        public void Reload() { lock (this) _values = null; }
    }

    public static class Preferences
    {
        static readonly JsonStore _store = new JsonStore("preferences.json");
        static string K(string key, string sharedName) => sharedName == null ? key : sharedName + "/" + key;
        static string S(IFormattable v) => v.ToString(null, CultureInfo.InvariantCulture);
        static T Get<T>(string key, T def, string shared, Func<string, T> parse)
        {
            if (!_store.TryGet(K(key, shared), out var s)) return def;
            try { return parse(s); } catch (FormatException) { return def; }
        }
        public static bool ContainsKey(string key, string sharedName = null) => _store.Contains(K(key, sharedName));
        public static void Remove(string key, string sharedName = null) => _store.Remove(K(key, sharedName));
        /// <summary>
        /// The sharedName argument is ignored and every stored preference is cleared, unlike MAUI,
        /// which clears only the named shared container.
        /// </summary>
        public static void Clear(string sharedName = null) => _store.Clear();
        public static string Get(string key, string defaultValue, string sharedName = null) => Get(key, defaultValue, sharedName, s => s);
        public static bool Get(string key, bool defaultValue, string sharedName = null) => Get(key, defaultValue, sharedName, bool.Parse);
        public static int Get(string key, int defaultValue, string sharedName = null) => Get(key, defaultValue, sharedName, s => int.Parse(s, CultureInfo.InvariantCulture));
        public static long Get(string key, long defaultValue, string sharedName = null) => Get(key, defaultValue, sharedName, s => long.Parse(s, CultureInfo.InvariantCulture));
        public static double Get(string key, double defaultValue, string sharedName = null) => Get(key, defaultValue, sharedName, s => double.Parse(s, CultureInfo.InvariantCulture));
        public static float Get(string key, float defaultValue, string sharedName = null) => Get(key, defaultValue, sharedName, s => float.Parse(s, CultureInfo.InvariantCulture));
        public static DateTime Get(string key, DateTime defaultValue, string sharedName = null) => Get(key, defaultValue, sharedName, s => DateTime.FromBinary(long.Parse(s, CultureInfo.InvariantCulture)));
        public static DateTimeOffset Get(string key, DateTimeOffset defaultValue, string sharedName = null) => Get(key, defaultValue, sharedName, s => DateTimeOffset.Parse(s, CultureInfo.InvariantCulture));
        public static void Set(string key, string value, string sharedName = null) => _store.Set(K(key, sharedName), value);
        public static void Set(string key, bool value, string sharedName = null) => _store.Set(K(key, sharedName), value.ToString());
        public static void Set(string key, int value, string sharedName = null) => _store.Set(K(key, sharedName), S(value));
        public static void Set(string key, long value, string sharedName = null) => _store.Set(K(key, sharedName), S(value));
        public static void Set(string key, double value, string sharedName = null) => _store.Set(K(key, sharedName), value.ToString("R", CultureInfo.InvariantCulture));
        public static void Set(string key, float value, string sharedName = null) => _store.Set(K(key, sharedName), value.ToString("R", CultureInfo.InvariantCulture));
        public static void Set(string key, DateTime value, string sharedName = null) => _store.Set(K(key, sharedName), S(value.ToBinary()));
        public static void Set(string key, DateTimeOffset value, string sharedName = null) => _store.Set(K(key, sharedName), value.ToString("O", CultureInfo.InvariantCulture));
        internal static void Reload() => _store.Reload();
    }

    public static class SecureStorage
    {
        /// <summary>
        /// Values go unencrypted into a JSON file in Host.DataDirectory, unlike MAUI, which keeps
        /// them in the platform's secure storage.
        /// </summary>
        static readonly JsonStore _store = new JsonStore("securestorage.json");
        public static Task<string> GetAsync(string key) => Task.FromResult(_store.TryGet(key, out var v) ? v : null);
        public static Task SetAsync(string key, string value) { _store.Set(key, value); return Task.CompletedTask; }
        public static bool Remove(string key) => _store.Remove(key);
        public static void RemoveAll() => _store.Clear();
    }

    public static class FileSystem
    {
        static string Dir(string name) { var d = Path.Combine(Host.DataDirectory, name); Directory.CreateDirectory(d); return d; }
        public static string AppDataDirectory => Dir("files");
        public static string CacheDirectory => Dir("cache");
        /// <summary>
        /// Opens the file from AppContext.BaseDirectory, not from the app package as MAUI does.
        /// </summary>
        public static Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));
    }
}

namespace Microsoft.Maui.Devices
{
    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string _name;
        DevicePlatform(string name) { _name = name; }
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public static DevicePlatform WinUI { get; } = new DevicePlatform("WinUI");
        public static DevicePlatform MacCatalyst { get; } = new DevicePlatform("MacCatalyst");
        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");
        public static DevicePlatform Create(string devicePlatform) => new DevicePlatform(devicePlatform);
        public bool Equals(DevicePlatform other) => string.Equals(_name, other._name, StringComparison.Ordinal);
        public override bool Equals(object obj) => obj is DevicePlatform p && Equals(p);
        public override int GetHashCode() => _name?.GetHashCode() ?? 0;
        public override string ToString() => _name ?? "";
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        readonly string _name;
        DeviceIdiom(string name) { _name = name; }
        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");
        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");
        public static DeviceIdiom Desktop { get; } = new DeviceIdiom("Desktop");
        public static DeviceIdiom Unknown { get; } = new DeviceIdiom("Unknown");
        public bool Equals(DeviceIdiom other) => _name == other._name;
        public override bool Equals(object obj) => obj is DeviceIdiom p && Equals(p);
        public override int GetHashCode() => _name?.GetHashCode() ?? 0;
        public override string ToString() => _name ?? "";
        public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);
        public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);
    }

    public enum DeviceType { Unknown, Physical, Virtual }

    public interface IDeviceInfo
    {
        string Model { get; } string Manufacturer { get; } string Name { get; } string VersionString { get; } Version Version { get; }
        DevicePlatform Platform { get; } DeviceIdiom Idiom { get; } DeviceType DeviceType { get; }
    }

    /// <summary>
    /// Gives fixed values for a virtual Android phone whatever the host is, while MAUI reports the
    /// device it runs on.
    /// </summary>
    sealed class StandInDeviceInfo : IDeviceInfo
    {
        public string Model => "Pixel 7";
        public string Manufacturer => "Google";
        public string Name => "VallaTro stand-in device";
        public string VersionString => "14";
        public Version Version => new Version(14, 0);
        public DevicePlatform Platform => DevicePlatform.Android;
        public DeviceIdiom Idiom => DeviceIdiom.Phone;
        public DeviceType DeviceType => DeviceType.Virtual;
    }

    public static class DeviceInfo
    {
        public static IDeviceInfo Current { get; } = new StandInDeviceInfo();
        public static string Model => Current.Model;
        public static string Manufacturer => Current.Manufacturer;
        public static string Name => Current.Name;
        public static string VersionString => Current.VersionString;
        public static Version Version => Current.Version;
        public static DevicePlatform Platform => Current.Platform;
        public static DeviceIdiom Idiom => Current.Idiom;
        public static DeviceType DeviceType => Current.DeviceType;
    }

    public enum DisplayOrientation { Unknown, Portrait, Landscape }
    public enum DisplayRotation { Unknown, Rotation0, Rotation90, Rotation180, Rotation270 }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation, DisplayRotation rotation)
        { Width = width; Height = height; Density = density; Orientation = orientation; Rotation = rotation; }
        public double Width { get; } public double Height { get; } public double Density { get; }
        public DisplayOrientation Orientation { get; } public DisplayRotation Rotation { get; }
        /// <summary>
        /// Always 60 in this stub, unlike MAUI, which reports the display's actual refresh rate.
        /// </summary>
        public float RefreshRate => 60;
    }

    public interface IDeviceDisplay { DisplayInfo MainDisplayInfo { get; } bool KeepScreenOn { get; set; } }
    sealed class StandInDisplay : IDeviceDisplay
    {
        /// <summary>
        /// A fixed portrait display rather than the real screen as in MAUI; KeepScreenOn is only
        /// stored and keeps nothing awake.
        /// </summary>
        public DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(1080, 1920, 2.625, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
        public bool KeepScreenOn { get; set; }
    }
    public static class DeviceDisplay
    {
        public static IDeviceDisplay Current { get; } = new StandInDisplay();
        public static DisplayInfo MainDisplayInfo => Current.MainDisplayInfo;
    }
}

namespace Microsoft.Maui.Devices.Sensors
{
    public enum GeolocationAccuracy { Default, Lowest, Low, Medium, High, Best }

    public class GeolocationRequest
    {
        public GeolocationRequest() { }
        public GeolocationRequest(GeolocationAccuracy accuracy) { DesiredAccuracy = accuracy; }
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) { DesiredAccuracy = accuracy; Timeout = timeout; }
        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    public class Location
    {
        public Location() { }
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public Location(Location point) : this(point.Latitude, point.Longitude) { Accuracy = point.Accuracy; Timestamp = point.Timestamp; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Altitude { get; set; }
        public double? Accuracy { get; set; }
        public DateTimeOffset Timestamp { get; set; } = DateTimeOffset.UtcNow;
        public override bool Equals(object obj) => obj is Location l && l.Latitude == Latitude && l.Longitude == Longitude;
        public override int GetHashCode() => HashCode.Combine(Latitude, Longitude);
        public static bool operator ==(Location left, Location right) => ReferenceEquals(left, right) || (left is not null && left.Equals(right));
        public static bool operator !=(Location left, Location right) => !(left == right);
        public override string ToString() => FormattableString.Invariant($"Latitude: {Latitude}, Longitude: {Longitude}");
    }

    public interface IGeolocation
    {
        Task<Location> GetLastKnownLocationAsync();
        Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken);
    }

    sealed class StandInGeolocation : IGeolocation
    {
        static Location Current()
        {
            var status = new Permissions.LocationWhenInUse().CheckStatusAsync().Result;
            if (status != PermissionStatus.Granted) throw new PermissionException("Permission LocationWhenInUse was not granted: " + status);
            return Host.Location == null ? null : new Location(Host.Location) { Timestamp = DateTimeOffset.UtcNow };
        }
        public Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Current());
        /// <summary>
        /// The requested accuracy, the timeout and the cancellation token are ignored, and the
        /// answer comes straight from Host.Location.
        /// </summary>
        public Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) => Task.FromResult(Current());
    }

    public static class Geolocation
    {
        public static IGeolocation Default { get; } = new StandInGeolocation();
        public static Task<Location> GetLastKnownLocationAsync() => Default.GetLastKnownLocationAsync();
        public static Task<Location> GetLocationAsync() => Default.GetLocationAsync(new GeolocationRequest(), default);
        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Default.GetLocationAsync(request, default);
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) => Default.GetLocationAsync(request, cancelToken);
    }

    public static class GeolocationExtensions
    {
        public static Task<Location> GetLocationAsync(this IGeolocation geolocation) => geolocation.GetLocationAsync(new GeolocationRequest(), default);
        public static Task<Location> GetLocationAsync(this IGeolocation geolocation, GeolocationRequest request) => geolocation.GetLocationAsync(request, default);
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public enum AppTheme { Unspecified, Light, Dark }
    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted, Limited }

    public class PermissionException : UnauthorizedAccessException { public PermissionException(string message) : base(message) { } }
    public class FeatureNotSupportedException : NotSupportedException { public FeatureNotSupportedException(string message) : base(message) { } }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            /// <summary>
            /// Permissions other than location report Granted without asking anyone, unlike MAUI,
            /// which checks and requests them from the platform.
            /// </summary>
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);
            public virtual Task<PermissionStatus> RequestAsync() => CheckStatusAsync();
            public virtual bool ShouldShowRationale() => false;
        }
        public abstract class BasePlatformPermission : BasePermission { }
        // 位置情報の許可は Host.LocationPermission で決まる
        public abstract class LocationPermission : BasePlatformPermission
        {
            // 一度も尋ねていない間は Unknown、尋ねると利用者の答え（Host.LocationPermission）をデータフォルダに残す
            static string AnswerFile => Path.Combine(Host.DataDirectory, "permission_location.txt");
            public override Task<PermissionStatus> CheckStatusAsync() =>
                Task.FromResult(File.Exists(AnswerFile) ? Host.LocationPermission : PermissionStatus.Unknown);
            public override Task<PermissionStatus> RequestAsync()
            {
                var status = Host.LocationPermission;
                Directory.CreateDirectory(Host.DataDirectory);
                File.WriteAllText(AnswerFile, status.ToString());
                Host.Record($"permission: {GetType().Name} -> {status}");
                return Task.FromResult(status);
            }
            public override bool ShouldShowRationale() => Host.LocationPermission == PermissionStatus.Denied;
        }
        public class LocationWhenInUse : LocationPermission { }
        public class LocationAlways : LocationPermission { }
        public class Camera : BasePlatformPermission { }
        public class StorageRead : BasePlatformPermission { }
        public class StorageWrite : BasePlatformPermission { }
        public class PostNotifications : BasePlatformPermission { }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().CheckStatusAsync();
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().RequestAsync();
        public static bool ShouldShowRationale<TPermission>() where TPermission : BasePermission, new() => new TPermission().ShouldShowRationale();
    }

    public static class Platform
    {
        public static Android.App.Activity CurrentActivity => MauiAppCompatActivity.Current;
    }

    public static class AppInfo
    {
        public static string Name => "VallaTro";
        public static string PackageName => "jp.co.vallatro.app";
        public static string VersionString => "3.0.0";
        public static Version Version => new Version(3, 0, 0);
        public static string BuildString => "300";
        public static AppTheme RequestedTheme => AppTheme.Light;
        /// <summary>
        /// Only records the call, while MAUI opens the app's settings page.
        /// </summary>
        public static void ShowSettingsUI() => Host.Record("settings: app");
    }

    public static class VersionTracking
    {
        const string Key = "VersionTracking.Versions";
        static bool _tracked;
        static List<string> _history;
        static bool _firstEver, _firstForVersion;
        public static void Track()
        {
            if (_tracked) return;
            _tracked = true;
            var stored = Storage.Preferences.Get(Key, null);
            _history = stored == null ? new List<string>() : new List<string>(stored.Split('|'));
            _firstEver = _history.Count == 0;
            _firstForVersion = !_history.Contains(AppInfo.VersionString);
            if (_firstForVersion) { _history.Add(AppInfo.VersionString); Storage.Preferences.Set(Key, string.Join("|", _history)); }
        }
        public static bool IsFirstLaunchEver { get { Track(); return _firstEver; } }
        public static bool IsFirstLaunchForCurrentVersion { get { Track(); return _firstForVersion; } }
        public static string CurrentVersion => AppInfo.VersionString;
        public static string CurrentBuild => AppInfo.BuildString;
        public static string PreviousVersion { get { Track(); return _history.Count > 1 ? _history[^2] : null; } }
        public static IReadOnlyList<string> VersionHistory { get { Track(); return _history; } }
    }

    public enum BrowserLaunchMode { SystemPreferred, External }

    public static class Launcher
    {
        /// <summary>
        /// Any absolute URI counts as openable in this stub, while MAUI asks the platform whether
        /// an app can handle it.
        /// </summary>
        public static Task<bool> CanOpenAsync(string uri) => Task.FromResult(Uri.TryCreate(uri, UriKind.Absolute, out _));
        public static Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(uri != null);
        public static Task<bool> OpenAsync(string uri) => OpenAsync(new Uri(uri));
        /// <summary>
        /// Nothing is opened: the URI is only recorded and true is returned, unlike MAUI, which
        /// hands it to the platform.
        /// </summary>
        public static Task<bool> OpenAsync(Uri uri) { Host.Record("browser: " + uri); return Task.FromResult(true); }
        public static Task<bool> TryOpenAsync(string uri) => Uri.TryCreate(uri, UriKind.Absolute, out var u) ? OpenAsync(u) : Task.FromResult(false);
        public static Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
    }

    public static class Browser
    {
        public static Task<bool> OpenAsync(string uri) => Launcher.OpenAsync(uri);
        public static Task<bool> OpenAsync(Uri uri) => Launcher.OpenAsync(uri);
        /// <summary>
        /// The launch mode is ignored, and the call goes to Launcher like every other overload.
        /// </summary>
        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode) => Launcher.OpenAsync(uri);
        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode) => Launcher.OpenAsync(uri);
    }
}

namespace Microsoft.Maui.ApplicationModel.DataTransfer
{
    public static class Clipboard
    {
        /// <summary>
        /// Text is kept in a static field of this process, not on the system clipboard as in MAUI.
        /// </summary>
        static string _text;
        public static bool HasText => !string.IsNullOrEmpty(_text);
        public static Task SetTextAsync(string text) { _text = text; Host.Record("clipboard: " + text); return Task.CompletedTask; }
        public static Task<string> GetTextAsync() => Task.FromResult(_text);
    }
}

namespace Microsoft.Maui.Networking
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }
    public enum ConnectionProfile { Unknown, Bluetooth, Cellular, Ethernet, WiFi }
    public static class Connectivity
    {
        /// <summary>
        /// Always reports internet over Wi-Fi, unlike MAUI, which reads the device's current
        /// connection.
        /// </summary>
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
        public static IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.WiFi };
    }
}

// MAUI の暗黙 using が指す名前空間（アプリはこの中の型を使わない）
namespace Microsoft.Maui.Accessibility { static class NamespacePlaceholder { } }
namespace Microsoft.Maui.Authentication { static class NamespacePlaceholder { } }
namespace Microsoft.Maui.Media { static class NamespacePlaceholder { } }
namespace Microsoft.Maui.ApplicationModel.Communication { static class NamespacePlaceholder { } }
namespace Microsoft.Maui.Controls.Shapes { static class NamespacePlaceholder { } }
namespace Microsoft.Maui.Animations { static class NamespacePlaceholder { } }
