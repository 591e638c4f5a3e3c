// Stand-in for Mono.Android (Android.Content, Android.Content.PM, Android.Content.Res,
// Android.Net): contexts, intents, resources read from the app's Resources/ folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public virtual Android.Content.Res.Resources Resources { get { return Android.Content.Res.Resources.System; } }
        public virtual string PackageName { get { return Android.Content.Res.Resources.Manifest.Attribute("package")?.Value; } }
        public virtual Context ApplicationContext { get { return Android.App.Application.Context; } }
        public Android.Content.PM.PackageManager PackageManager { get { return new Android.Content.PM.PackageManager(); } }
        public string GetString(int resId) { return Resources.GetString(resId); }
        /// <summary>
        /// The override configuration is ignored and the same context is returned, so resources
        /// keep the current locale, unlike Android, which returns a new context whose resources
        /// follow the given configuration.
        /// </summary>
        public Context CreateConfigurationContext(Android.Content.Res.Configuration overrideConfiguration) { return this; }
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            // Only these three service names give a manager here; every other name gives null,
            // where Android returns its system service for each known name.
            if (name == ConnectivityService) return new Android.Net.ConnectivityManager();
            if (name == SensorService) return new Android.Hardware.SensorManager();
            if (name == WindowService) return new Android.Views.WindowManagerImpl();
            return null;
        }
        public Android.Content.PM.Permission CheckSelfPermission(string permission)
        {
            return Android.Phone.Granted.Contains(permission) ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;
        }
        public virtual void StartActivity(Intent intent) { Android.App.Activity.Launch(intent, null); }
        public virtual void StartActivity(Type type) { StartActivity(new Intent(this, type)); }

        public const string ConnectivityService = "connectivity";
        public const string SensorService = "sensor";
        public const string WindowService = "window";
    }

    public class ContextWrapper : Context { }

    public class ActivityNotFoundException : Exception { }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, ClearTop = 0x04000000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public Intent() { }
        /// <summary>
        /// The context argument is ignored and only the target type is kept.
        /// </summary>
        public Intent(Context context, Type type) { Type = type; }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Type Type { get; }
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public ActivityFlags Flags { get; set; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, ScreenSize = 0x400, Locale = 0x4 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; set; }
        public string PackageName { get; set; }
    }

    [Flags]
    public enum PackageInfoFlags { Activities = 1, MetaData = 128 }

    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            XNamespace a = "http://schemas.android.com/apk/res/android";
            // The package name and flags are ignored and the version is always read from the app's
            // own manifest, so no package is ever reported missing, unlike Android, which throws
            // NameNotFoundException for a package that is not installed.
            return new PackageInfo { PackageName = packageName, VersionName = Android.Content.Res.Resources.Manifest.Attribute(a + "versionName")?.Value };
        }
        public PackageInfo GetPackageInfo(string packageName, int flags) { return GetPackageInfo(packageName, (PackageInfoFlags)flags); }
    }
}

namespace Android.Content.Res
{
    /// <summary>The phone's configuration: the locale comes from the process culture until the app sets one.</summary>
    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; private set; } = Java.Util.Locale.Default;
        public Android.OS.LocaleList Locales { get { return new Android.OS.LocaleList(Locale); } }
        public void SetLocale(Java.Util.Locale locale) { Locale = locale; }
    }

    /// <summary>The app's resources, read from Resources/ beside the program, through the generated Resource class.</summary>
    public class Resources : Java.Lang.Object
    {
        public static readonly Resources System = new Resources();
        static Dictionary<int, string> names;
        static Dictionary<string, int> ids;
        static Dictionary<string, string> strings;

        public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static XElement Manifest
        {
            get { return XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml")).Root; }
        }

        static void Load()
        {
            if (names != null) return;
            var n = new Dictionary<int, string>();
            var i = new Dictionary<string, int>();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var attr = asm.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>();
                if (attr == null) continue;
                var res = asm.GetType(attr.FullName);
                foreach (var kind in res.GetNestedTypes())
                    foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        int id = (int)f.GetValue(null);
                        n[id] = kind.Name.ToLowerInvariant() + "/" + f.Name;
                        i[kind.Name.ToLowerInvariant() + "/" + f.Name] = id;
                    }
            }
            var s = new Dictionary<string, string>();
            foreach (var file in Directory.GetFiles(Path.Combine(Folder, "values"), "*.xml"))
                foreach (var e in XDocument.Load(file).Root.Elements("string"))
                    s[e.Attribute("name").Value] = e.Value.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");
            strings = s; ids = i; names = n;
        }

        /// <summary>"kind/name" of an id, e.g. "layout/Main"; throws for an unknown id as a device does.</summary>
        public static string NameOf(int id)
        {
            Load();
            if (!names.TryGetValue(id, out var name)) throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            return name;
        }

        public static int IdOf(string kind, string name)
        {
            Load();
            return ids.TryGetValue(kind + "/" + name, out var id) ? id : 0;
        }

        /// <summary>The file of a layout, drawable, raw or menu resource.</summary>
        public static string FileOf(int id)
        {
            string name = NameOf(id);
            string folder = Path.Combine(Folder, name.Substring(0, name.IndexOf('/')));
            return Directory.GetFiles(folder).First(f => Path.GetFileNameWithoutExtension(f) == name.Substring(name.IndexOf('/') + 1));
        }

        public string GetString(int id)
        {
            string name = NameOf(id);
            if (!name.StartsWith("string/")) throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
            // An id that is known but has no string in the values files throws
            // KeyNotFoundException here, not the NotFoundException that Android throws.
            return strings[name.Substring(7)];
        }

        /// <summary>
        /// The package argument is ignored, and the type must be given separately, since
        /// "type/name" forms in the name are not split here.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage) { return IdOf(defType, name); }

        public Android.Util.DisplayMetrics DisplayMetrics { get { return new Android.Util.DisplayMetrics(); } }
        public Configuration Configuration { get; } = new Configuration();

        public class NotFoundException : Exception { public NotFoundException(string message) : base(message) { } }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) { return new Uri(uriString); }
        public override string ToString() { return text; }
    }

    public class Network : Java.Lang.Object { }

    public enum NetCapability { Internet = 12 }
    public enum TransportType { Cellular = 0, Wifi = 1, Bluetooth = 2, Ethernet = 3, Vpn = 4, WifiAware = 5, Lowpan = 6 }

    public class NetworkCapabilities : Java.Lang.Object
    {
        /// <summary>
        /// The capability argument is ignored: every capability is reported present whenever the
        /// network is on.
        /// </summary>
        public bool HasCapability(NetCapability capability) { return Android.Phone.NetworkOn; }
        public bool HasTransport(TransportType transport) { return Android.Phone.NetworkOn && transport == TransportType.Wifi; }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public Network ActiveNetwork { get { return Android.Phone.NetworkOn ? new Network() : null; } }
        public NetworkCapabilities GetNetworkCapabilities(Network network) { return network == null ? null : new NetworkCapabilities(); }
    }
}
