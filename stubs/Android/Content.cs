// Stand-in of the Android platform (contexts, intents, resources, the package manifest, Java.Lang.Object)
// for running the app on a console device. Not the real Android: a small, plain imitation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Runtime;
using Android.Views;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";

        public Resources Resources => Resources.App;
        public Context ApplicationContext => Application.Context;
        public string PackageName => Resources.App.Manifest.Package;
        public PackageManager PackageManager => new PackageManager();

        public string GetString(int resId) => Resources.GetString(resId);

        /// <summary>
        /// Every name except the layout inflater gives null in this stub, unlike Android, which
        /// also returns services such as the notification manager.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => name == LayoutInflaterService ? new LayoutInflater(this) : null;

        /// <summary>Creates the activity, sets its Intent, calls OnCreate and OnResume, and puts it on top of the back stack.</summary>
        public void StartActivity(Intent intent) => Instrumentation.Start(intent);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
    }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000 }

    public class Intent : Java.Lang.Object
    {
        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        /// <summary>
        /// packageContext is ignored here, while Android takes the target component's package from
        /// it.
        /// </summary>
        public Intent(Context packageContext, Type type) { ActivityType = type; }

        /// <summary>The activity class this intent starts.</summary>
        public Type ActivityType { get; }
        public ActivityFlags Flags { get; private set; }

        public Intent PutExtra(string name, int value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public int GetIntExtra(string name, int defaultValue) => extras.TryGetValue(name, out var v) && v is int i ? i : defaultValue;
        public string GetStringExtra(string name) => extras.TryGetValue(name, out var v) ? v as string : null;
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            var manifest = Resources.App.Manifest;
            // An unknown package throws ArgumentException here, where Android throws
            // PackageManager.NameNotFoundException. The flags argument is ignored.
            if (packageName != manifest.Package) throw new ArgumentException($"unknown package {packageName}");
            return manifest;
        }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string Package { get; internal set; }
        public int VersionCode { get; internal set; }
    }
}

namespace Android.Content.Res
{
    /// <summary>The app's resources: the ids of its Resource class, and the files in its output folder.</summary>
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources App = new Resources();
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static Assembly appAssembly;
        Dictionary<(string Kind, string Name), int> ids;
        Dictionary<int, string> names;
        Dictionary<string, string> strings;
        PackageInfo manifest;
        string folder;

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }

        internal static void NoteAppAssembly(Assembly assembly)
        {
            if (appAssembly == null && assembly.GetCustomAttribute<ResourceDesignerAttribute>() != null) appAssembly = assembly;
        }

        /// <summary>Maps names and ids from the const int fields of Resource's nested classes (Layout, Id, String, Drawable).</summary>
        void Load()
        {
            if (ids != null) return;
            var assembly = appAssembly ?? AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetCustomAttribute<ResourceDesignerAttribute>() != null)
                ?? throw new InvalidOperationException("no loaded assembly carries Android.Runtime.ResourceDesignerAttribute");
            var resource = assembly.GetType(assembly.GetCustomAttribute<ResourceDesignerAttribute>().FullName, true);
            var fields = resource.GetNestedTypes().SelectMany(kind => kind.GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.IsLiteral && f.FieldType == typeof(int)).Select(f => (Kind: kind.Name.ToLowerInvariant(), f.Name, Id: (int)f.GetRawConstantValue()))).ToList();
            folder = Path.GetDirectoryName(assembly.Location);
            names = fields.GroupBy(f => f.Id).ToDictionary(g => g.Key, g => g.First().Name);
            ids = fields.ToDictionary(f => (f.Kind, f.Name), f => f.Id);
        }

        string File(params string[] path) { Load(); return Path.Combine(folder, Path.Combine(path)); }

        /// <summary>Package and versionCode of Properties/AndroidManifest.xml.</summary>
        internal PackageInfo Manifest => manifest ??= ReadManifest(XDocument.Load(File("Properties", "AndroidManifest.xml")).Root);

        static PackageInfo ReadManifest(XElement root) => new PackageInfo
        {
            Package = (string)root.Attribute("package"),
            VersionCode = (int?)root.Attribute(AndroidNs + "versionCode") ?? 0,
        };

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            Load();
            // defPackage is ignored and only the app's own Resource class is searched, unlike
            // Android, which looks the name up in the given package.
            return ids.TryGetValue((defType.ToLowerInvariant(), name), out int id) ? id : 0;
        }

        public string GetResourceEntryName(int resid)
        {
            Load();
            return names.TryGetValue(resid, out var name) ? name : throw new NotFoundException($"unknown resource id 0x{resid:X}");
        }

        /// <summary>A string of Resources/values/strings.xml.</summary>
        public string GetString(int id)
        {
            strings ??= XDocument.Load(File("Resources", "values", "strings.xml")).Root.Elements("string").ToDictionary(
                e => (string)e.Attribute("name"), e => e.Value.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\""));
            string name = GetResourceEntryName(id);
            return strings.TryGetValue(name, out var text) ? text : throw new NotFoundException($"no string named {name}");
        }

        internal XDocument GetLayout(int id) => XDocument.Load(File("Resources", "layout", GetResourceEntryName(id) + ".xml"));

        /// <summary>Resolves "@string/NAME" to its text; other values are returned as they are.</summary>
        internal string ResolveText(string value) =>
            value != null && value.StartsWith("@string/") ? GetString(GetIdentifier(value.Substring(8), "string", null)) : value;

        internal static XName Attr(string name) => AndroidNs + name;
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    public enum BuildVersionCodes { O = 26, Tiramisu = 33 }

    public class Build
    {
        public class VERSION
        {
            /// <summary>
            /// The stub always reports API level 33, where a device reports its own level, so code
            /// guarded by version checks always takes the level-33 path.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }
}

namespace Android
{
    /// <summary>Platform resources.</summary>
    public sealed class Resource
    {
        public sealed class Layout
        {
            public const int SimpleSpinnerItem = 0x01090008;
        }
    }
}

namespace Java.Lang
{
    /// <summary>Base of the Java-side classes; a string converts to one whose ToString is that string.</summary>
    public class Object : IDisposable
    {
        readonly string text;

        public Object() { }
        Object(string text) { this.text = text; }

        public static implicit operator Object(string text) => text == null ? null : new Object(text);

        public override string ToString() => text ?? base.ToString();

        /// <summary>
        /// Dispose does nothing here, unlike Java.Lang.Object on Android, which releases its Java
        /// peer.
        /// </summary>
        public void Dispose() { }
    }
}
