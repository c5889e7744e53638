// Stand-in for Mono.Android: the app, activity, context, intent, resources and views the Android head uses.
// Views only record what the renderers set on them; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void PutString(string key, string value) => values[key] = value;
        public string GetString(string key) => values.TryGetValue(key, out var v) ? v as string : null;
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            // Writes the message through the host's writer and returns 0, unlike Android, whose
            // Log.Debug returns the number of bytes written.
            SelraRa.StandIns.PluginHost.Write($"[log] {tag}: {msg}");
            return 0;
        }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// Fixed at 2.625 here, unlike Android, where density comes from the device's screen.
        /// </summary>
        public float Density { get; set; } = 2.625f;
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string value;
        Uri(string value) { this.value = value; }
        public static Uri Parse(string uriString) => uriString == null ? null : new Uri(uriString);
        public string Scheme => value.Contains(":") ? value.Substring(0, value.IndexOf(':')) : null;
        public override string ToString() => value;
    }
}

namespace Android.Content.PM
{
    [Flags] public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2 }
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.Content.Res
{
    [Flags] public enum UiMode { NightUndefined = 0, NightNo = 16, NightYes = 32 }

    public class Configuration : Java.Lang.Object
    {
        public UiMode UiMode { get; set; } = UiMode.NightNo;
    }

    /// <summary>The app's resources: ids from its Resource class, values from its Resources/values/*.xml (embedded in the head).</summary>
    public class Resources : Java.Lang.Object
    {
        readonly Assembly assembly;
        Dictionary<int, (string kind, string name)> ids;
        Dictionary<string, string> values;

        public Resources(Assembly assembly) { this.assembly = assembly; }

        public Configuration Configuration { get; } = new Configuration();
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        (string kind, string name) Lookup(int id)
        {
            if (ids == null)
            {
                ids = new Dictionary<int, (string, string)>();
                var resource = assembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.DeclaringType == null);
                foreach (var nested in resource?.GetNestedTypes() ?? new Type[0])
                {
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(nested.TypeHandle);
                    foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                        ids[(int)field.GetValue(null)] = (nested.Name.ToLowerInvariant(), field.Name);
                }
            }
            return ids.TryGetValue(id, out var found) ? found : throw new NotFoundException($"Resource ID #0x{id:x}");
        }

        string Value(string kind, string name)
        {
            if (values == null)
            {
                values = new Dictionary<string, string>();
                foreach (var resourceName in assembly.GetManifestResourceNames().Where(n => n.Contains("Resources/values/")))
                    using (var stream = assembly.GetManifestResourceStream(resourceName))
                        foreach (var element in XDocument.Load(stream).Root.Elements())
                            values[element.Name.LocalName + "/" + (string)element.Attribute("name")] = element.Value.Trim();
            }
            return values.TryGetValue(kind + "/" + name, out var v) ? v : throw new NotFoundException($"{kind}/{name}");
        }

        public string GetString(int id)
        {
            var (kind, name) = Lookup(id);
            return Value(kind, name);
        }

        public Android.Graphics.Color GetColor(int id)
        {
            var (kind, name) = Lookup(id);
            return Android.Graphics.Color.ParseColor(Value(kind, name));
        }

        public class NotFoundException : System.Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        Android.Content.Res.Resources resources;
        public virtual Android.Content.Res.Resources Resources => resources ??= new Android.Content.Res.Resources(GetType().Assembly);
        public virtual Context ApplicationContext => Android.App.Application.Context ?? this;
        public string PackageName => SelraRa.StandIns.PluginHost.PackageName;
        public string GetString(int resId) => Resources.GetString(resId);
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";

        public Intent() { }
        public Intent(string action, Android.Net.Uri uri = null) { Action = action; Data = uri; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; private set; }
        public string DataString => Data?.ToString();
        public string Scheme => Data?.Scheme;
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
    }

    public interface ISharedPreferences
    {
        bool GetBoolean(string key, bool defValue);
        string GetString(string key, string defValue);
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }
        public static Color Transparent => new Color(0, 0, 0, 0);
        public static Color White => new Color(255, 255, 255, 255);
        public static Color Black => new Color(0, 0, 0, 255);
        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;

        public static Color ParseColor(string colorString)
        {
            // Hex is accepted with or without '#', and color names throw a FormatException from
            // Convert. Android instead needs '#' for hex and also accepts names such as "red".
            var hex = colorString.TrimStart('#');
            if (hex.Length == 6) hex = "FF" + hex;
            var v = Convert.ToUInt32(hex, 16);
            return new Color((int)((v >> 16) & 0xFF), (int)((v >> 8) & 0xFF), (int)(v & 0xFF), (int)(v >> 24));
        }

        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public class Bitmap : Java.Lang.Object { }

    public class ColorFilter : Java.Lang.Object { }

    public static class PorterDuff
    {
        public enum Mode { Clear, Src, Dst, SrcOver, DstOver, SrcIn }
    }

    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode) { Color = color; Mode = mode; }
        public Color Color { get; }
        public PorterDuff.Mode Mode { get; }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Android.Graphics.Color color) { Color = color; }
        public Android.Graphics.Color Color { get; }
    }
}

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Android.Content.Context context) { Context = context; }

        public Android.Content.Context Context { get; }
        public Android.Content.Res.Resources Resources => Context?.Resources;
        /// <summary>
        /// A fresh view already has width -1 and height -2 here, unlike Android, where
        /// LayoutParameters stays null until layout parameters are set or the view is added to a
        /// parent.
        /// </summary>
        public ViewGroup.LayoutParams LayoutParameters { get; set; } = new ViewGroup.LayoutParams(-1, -2);
        public Android.Graphics.Drawables.Drawable Background { get; set; }
        public Android.Graphics.Color? BackgroundColor { get; private set; }
        public (int left, int top, int right, int bottom) Padding { get; private set; }
        public int ScrollY { get; private set; }

        public event EventHandler<ScrollChangeEventArgs> ScrollChange;

        public void SetPadding(int left, int top, int right, int bottom) => Padding = (left, top, right, bottom);
        /// <summary>
        /// Only BackgroundColor is recorded and Background is left as it was, unlike Android, where
        /// this sets the background to a ColorDrawable.
        /// </summary>
        public void SetBackgroundColor(Android.Graphics.Color color) => BackgroundColor = color;

        /// <summary>A scroll of the view's content (the host's scroll of a story).</summary>
        public void ScrollTo(int x, int y)
        {
            // Only ScrollY is stored and the event reports an old X of 0, unlike Android, which
            // also keeps ScrollX.
            var old = ScrollY;
            ScrollY = y;
            ScrollChange?.Invoke(this, new ScrollChangeEventArgs(x, y, 0, old));
        }

        public class ScrollChangeEventArgs : EventArgs
        {
            public ScrollChangeEventArgs(int scrollX, int scrollY, int oldScrollX, int oldScrollY) { ScrollX = scrollX; ScrollY = scrollY; OldScrollX = oldScrollX; OldScrollY = oldScrollY; }
            public int ScrollX { get; }
            public int ScrollY { get; }
            public int OldScrollX { get; }
            public int OldScrollY { get; }
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Android.Content.Context context) : base(context) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => children[index];
        /// <summary>
        /// Any view is accepted, even one already added elsewhere, unlike Android, which throws
        /// when the child already has a parent.
        /// </summary>
        public void AddView(View child) => children.Add(child);

        public class LayoutParams : Java.Lang.Object
        {
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(LayoutParams source) : base(source?.Width ?? -1, source?.Height ?? -2) { }
            public (int left, int top, int right, int bottom) Margins { get; private set; }
            public void SetMargins(int left, int top, int right, int bottom) => Margins = (left, top, right, bottom);
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
    }

    public class Window : Java.Lang.Object
    {
        public Window(Android.Content.Context context) { DecorView = new View(context); }
        public View DecorView { get; }
    }
}

namespace Android.Widget
{
    public class ImageView : Android.Views.View
    {
        public ImageView(Android.Content.Context context) : base(context) { }
        public Android.Graphics.ColorFilter ColorFilter { get; private set; }
        public void SetColorFilter(Android.Graphics.ColorFilter filter) => ColorFilter = filter;
        public void ClearColorFilter() => ColorFilter = null;
    }

    public class EditText : Android.Views.View
    {
        public EditText(Android.Content.Context context) : base(context) { }
    }

    public class SeekBar : Android.Views.View
    {
        public SeekBar(Android.Content.Context context) : base(context) { }
    }
}
