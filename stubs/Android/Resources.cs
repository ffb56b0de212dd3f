// Stand-in for Android (Mono.Android): the installed app's resources. The app's assembly is its package: its resource
// table is what aapt writes into R (the app's Resource class, Resource.Drawable.placeholder and the like), looked up by
// name as Resources.GetIdentifier does. Drawables and layouts are not read: a drawable is only its name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Util;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        private static readonly Dictionary<Assembly, Resources> packages = new Dictionary<Assembly, Resources>();
        private readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private readonly Dictionary<int, string> names = new Dictionary<int, string>();

        private Resources(Assembly package)
        {
            var designer = package?.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.DeclaringType == null);
            foreach (var kind in designer?.GetNestedTypes() ?? Type.EmptyTypes)
                foreach (var field in kind.GetFields().Where(f => f.IsLiteral && f.FieldType == typeof(int)))
                {
                    var id = (int)field.GetRawConstantValue();
                    ids[$"{kind.Name.ToLowerInvariant()}/{field.Name}"] = id;
                    names[id] = field.Name;
                }
        }

        internal static Resources Of(Assembly package)
        {
            lock (packages)
            {
                if (!packages.TryGetValue(package, out var resources)) packages[package] = resources = new Resources(package);
                return resources;
            }
        }

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>0 when the package has no such resource, as on Android.</summary>
        public int GetIdentifier(string name, string defType, string defPackage) => ids.TryGetValue($"{defType}/{name}", out var id) ? id : 0;

        internal string NameOf(int id) => names.TryGetValue(id, out var name) ? name : null;
    }

    public class ColorStateList : Java.Lang.Object
    {
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 2.625f;
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>Xamarin.Android copies library resource ids into the app's Resource class; here the app is the only package.</summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Xamarin.Android.Net
{
    public class AndroidMessageHandler : System.Net.Http.HttpClientHandler
    {
    }
}
