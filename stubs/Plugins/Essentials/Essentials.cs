// Stand-in for Xamarin.Essentials: device facts and preferences from the host, requests (launch, share, e-mail) printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SelraRa.StandIns;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory { get { Directory.CreateDirectory(PluginHost.AppDataDirectory); return PluginHost.AppDataDirectory; } }
    }

    /// <summary>Preferences kept in a JSON file in the app's data folder, as Android keeps its shared preferences.</summary>
    public static class Preferences
    {
        static readonly object locker = new object();
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "preferences.json");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));

        static T Read<T>(string key, T defaultValue, Func<string, T> parse)
        {
            lock (locker) return Values.TryGetValue(key, out var s) && s != null ? parse(s) : defaultValue;
        }

        static void Write(string key, string value)
        {
            lock (locker)
            {
                if (value == null) Values.Remove(key);
                else Values[key] = value;
                Save();
            }
        }

        public static bool ContainsKey(string key) { lock (locker) return Values.ContainsKey(key); }
        public static void Remove(string key) { lock (locker) { Values.Remove(key); Save(); } }
        public static string Get(string key, string defaultValue) => Read(key, defaultValue, s => s);
        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue, bool.Parse);
        public static int Get(string key, int defaultValue) => Read(key, defaultValue, int.Parse);
        public static long Get(string key, long defaultValue) => Read(key, defaultValue, long.Parse);
        public static double Get(string key, double defaultValue) => Read(key, defaultValue, s => double.Parse(s, System.Globalization.CultureInfo.InvariantCulture));
        public static DateTime Get(string key, DateTime defaultValue) => Read(key, defaultValue, s => DateTime.FromBinary(long.Parse(s)));
        public static void Set(string key, string value) => Write(key, value);
        public static void Set(string key, bool value) => Write(key, value.ToString());
        public static void Set(string key, int value) => Write(key, value.ToString());
        public static void Set(string key, long value) => Write(key, value.ToString());
        public static void Set(string key, double value) => Write(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void Set(string key, DateTime value) => Write(key, value.ToBinary().ToString());
    }

    public static class MainThread
    {
        public static bool IsMainThread => !Xamarin.Forms.Device.IsInvokeRequired;
        public static void BeginInvokeOnMainThread(Action action) => Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
        public static Task InvokeOnMainThreadAsync(Action action) => Xamarin.Forms.Device.InvokeOnMainThreadAsync(action);
        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => Xamarin.Forms.Device.InvokeOnMainThreadAsync(funcTask);
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func) => Xamarin.Forms.Device.InvokeOnMainThreadAsync(func);
    }

    /// <summary>
    /// Only Android and iOS exist and there is no == operator, unlike Xamarin.Essentials, whose
    /// DevicePlatform has more platforms and compares with ==.
    /// </summary>
    public readonly struct DevicePlatform
    {
        readonly string name;
        DevicePlatform(string name) { this.name = name; }
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public override string ToString() => name ?? "";
    }

    public readonly struct DeviceIdiom
    {
        readonly string name;
        DeviceIdiom(string name) { this.name = name; }
        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");
        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");
        public override string ToString() => name ?? "";
        public static bool operator ==(DeviceIdiom a, DeviceIdiom b) => a.name == b.name;
        public static bool operator !=(DeviceIdiom a, DeviceIdiom b) => a.name != b.name;
        public override bool Equals(object obj) => obj is DeviceIdiom d && d.name == name;
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
    }

    public enum DeviceType { Unknown, Physical, Virtual }

    public static class DeviceInfo
    {
        /// <summary>
        /// Model, manufacturer, name, version, platform and device type are fixed values here,
        /// unlike Xamarin.Essentials, which reads them from the device; only Idiom follows the
        /// host.
        /// </summary>
        public static string Model => "SelraRa host";
        public static string Manufacturer => "Stand-in";
        public static string Name => "host";
        public static string VersionString => "13";
        public static Version Version => new Version(13, 0);
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static DeviceIdiom Idiom => PluginHost.Tablet ? DeviceIdiom.Tablet : DeviceIdiom.Phone;
        public static DeviceType DeviceType => DeviceType.Virtual;
    }

    public static class AppInfo
    {
        public static string PackageName => PluginHost.PackageName;
        public static string Name => PluginHost.AppName;
        public static string VersionString => PluginHost.VersionString;
        public static Version Version => Version.Parse(PluginHost.VersionString);
        public static string BuildString => PluginHost.BuildString;
        public static void ShowSettingsUI() => PluginHost.Write("[settings] app settings opened");
    }

    public static class VersionTracking
    {
        /// <summary>
        /// Track does nothing, so no version history is kept, unlike Xamarin.Essentials, which
        /// records versions and builds across launches.
        /// </summary>
        public static void Track() { }
        public static string CurrentVersion => AppInfo.VersionString;
        public static string CurrentBuild => AppInfo.BuildString;
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }
    public enum ConnectionProfile { Unknown, Bluetooth, Cellular, Ethernet, WiFi }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles) { NetworkAccess = access; ConnectionProfiles = connectionProfiles; }
        public NetworkAccess NetworkAccess { get; }
        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => PluginHost.Online ? NetworkAccess.Internet : NetworkAccess.None;
        public static IEnumerable<ConnectionProfile> ConnectionProfiles => PluginHost.Online ? new[] { ConnectionProfile.WiFi } : new ConnectionProfile[0];
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>The host's network switch.</summary>
        public static void SetOnline(bool online)
        {
            if (PluginHost.Online == online) return;
            PluginHost.Online = online;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles));
        }
    }

    public static class Launcher
    {
        /// <summary>
        /// Only writes the address to the host's output and opens nothing, unlike
        /// Xamarin.Essentials, which hands it to the platform.
        /// </summary>
        public static Task OpenAsync(string uri) { PluginHost.Write("[launcher] open " + uri); return Task.CompletedTask; }
        public static Task OpenAsync(Uri uri) => OpenAsync(uri.ToString());
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }
        public string Subject { get; set; }
        public string Text { get; set; }
        public string Uri { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            PluginHost.Write($"[share] {request.Title} {request.Text} {request.Uri}".Replace("  ", " ").Trim());
            return Task.CompletedTask;
        }
        public static Task RequestAsync(string text) => RequestAsync(new ShareTextRequest { Text = text });
    }

    public class EmailMessage
    {
        public EmailMessage() { }
        public EmailMessage(string subject, string body, params string[] to) { Subject = subject; Body = body; To = new List<string>(to); }
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
        public List<string> Cc { get; set; } = new List<string>();
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            // Writes only the recipients and subject to the host's output, leaving out Cc and
            // Body, and no mail composer opens as it does in Xamarin.Essentials.
            PluginHost.Write($"[email] to {string.Join(", ", message.To ?? new List<string>())} subject {message.Subject}");
            return Task.CompletedTask;
        }
        public static Task ComposeAsync(string subject, string body, params string[] to) => ComposeAsync(new EmailMessage(subject, body, to));
    }

    public static class Clipboard
    {
        static string text;
        /// <summary>
        /// The text is kept, but nothing reads it back: there is no GetTextAsync or HasText, which
        /// Xamarin.Essentials offers.
        /// </summary>
        public static Task SetTextAsync(string value) { text = value; PluginHost.Write("[clipboard] " + value); return Task.CompletedTask; }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException() { }
        public FeatureNotSupportedException(string message) : base(message) { }
    }
}
