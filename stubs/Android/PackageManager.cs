// Stand-in for Android (Mono.Android): PackageManager and the installed packages of the device.
using System.Collections.Generic;

namespace Android.Content.PM
{
    public enum PackageInfoFlags
    {
        Activities = 1,
    }

    public class PackageInfo : Java.Lang.Object
    {
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>Other apps installed on the device (package names).</summary>
        public static HashSet<string> Installed = new HashSet<string>();

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (!Installed.Contains(packageName))
                throw new NameNotFoundException(packageName);
            return new PackageInfo();
        }

        public class NameNotFoundException : Android.Util.AndroidException
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}

namespace Android.Util
{
    public class AndroidException : System.Exception
    {
        public AndroidException(string message) : base(message) { }
    }
}
