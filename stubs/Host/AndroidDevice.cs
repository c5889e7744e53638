// Part of the Android host stand-in: the device. It starts the stand-in server, sets the device facts, then does what
// Android does: constructs the app's MainApplication and calls OnCreate, constructs MainActivity and calls OnCreate,
// OnStart, OnResume; afterwards it delivers the commands a person types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Application = Android.App.Application;
using Android.Content;
using SelraRa.StandIns;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SelraRa.Host
{
    public sealed class DeviceOptions
    {
        public bool Tablet;
        public string PackageName = "ie.fenratec.app";
        public string StoreVersion;
        public string InstalledVersion = "1.0.0";
        public string DataFolder;
        public bool Online = true;
        /// <summary>Base URL of a stand-in server already running; null starts one.</summary>
        public string ServerUrl;
    }

    public sealed class AndroidDevice : IDisposable
    {
        public readonly UiThread Ui = new UiThread();
        public readonly List<string> Crashes = new List<string>();
        public readonly DeviceOptions Options;
        public StandInServer.StandInServer Server { get; private set; }
        public string ServerUrl { get; private set; }
        public Application Application { get; private set; }
        public Activity Activity { get; private set; }
        public Xamarin.Forms.Application App => Xamarin.Forms.Application.Current;

        public AndroidDevice(DeviceOptions options)
        {
            Options = options;
            Ui.Crashed += e =>
            {
                Crashes.Add(e.ToString());
                PluginHost.Write("[crash] " + e.GetType().Name + ": " + e.Message);
                Microsoft.AppCenter.Crashes.Crashes.RecordCrash(e, started);
            };
        }

        readonly DateTimeOffset started = DateTimeOffset.Now;

        public void Start()
        {
            PluginHost.AppDataDirectory = Options.DataFolder ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".selrara", Options.PackageName);
            Directory.CreateDirectory(PluginHost.AppDataDirectory);
            if (Options.ServerUrl == null)
            {
                // the server keeps its port from run to run, so the URLs the app saved still reach it
                var portFile = Path.Combine(PluginHost.AppDataDirectory, "stand-in-server-port");
                int.TryParse(File.Exists(portFile) ? File.ReadAllText(portFile) : "", out var port);
                Server = new StandInServer.StandInServer(preferredPort: port);
                ServerUrl = Server.BaseUrl;
                File.WriteAllText(portFile, new Uri(ServerUrl).Port.ToString());
            }
            else ServerUrl = Options.ServerUrl;

            // Android's LocalApplicationData is the app's own files folder
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", PluginHost.AppDataDirectory);
            PluginHost.PackageName = Options.PackageName;
            PluginHost.VersionString = Options.InstalledVersion;
            PluginHost.Tablet = Options.Tablet;
            PluginHost.Online = Options.Online;
            Plugin.LatestVersion.CrossLatestVersion.StoreVersion = Options.StoreVersion;
            PlatformHooks.SetMainThread(Ui, Ui.ThreadId);
            PlatformHooks.SetDevice(Device.Android, Options.Tablet ? TargetIdiom.Tablet : TargetIdiom.Phone);

            // the only URLs fixed in code: the manifest's four, and the brand's web site (for app links and stories)
            Infrastructure.Constants.ManifestUrl = PointAtServer(Infrastructure.Constants.ManifestUrl);
            Infrastructure.Constants.ManifestVersionUrl = PointAtServer(Infrastructure.Constants.ManifestVersionUrl);
            Infrastructure.Constants.ManifestTestUrl = PointAtServer(Infrastructure.Constants.ManifestTestUrl);
            Infrastructure.Constants.ManifestDevUrl = PointAtServer(Infrastructure.Constants.ManifestDevUrl);
            PluginHost.HostAliases[new Uri(Infrastructure.Constants.App_AppLinkUrl).Host] = ServerUrl;

            var head = typeof(SelraRa.Droid.Resource).Assembly;
            var applicationType = head.GetTypes().Single(t => typeof(Application).IsAssignableFrom(t));
            var activityType = head.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Ui.Invoke(() =>
            {
                Application = (Application)Activator.CreateInstance(applicationType, IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
                Application.DispatchCreate();
                Activity = (Activity)Activator.CreateInstance(activityType);
                Activity.DispatchCreate(null);
                Activity.DispatchStart();
                Activity.DispatchResume();
                SyncRenderers();
            });
        }

        string PointAtServer(string url)
        {
            var uri = new Uri(url);
            return ServerUrl + uri.PathAndQuery;
        }

        /// <summary>Gives the elements on screen their renderers (what Android does when it draws them).</summary>
        public void SyncRenderers()
        {
            Ui.Invoke(() =>
            {
                Screen.Read(App); // lists show their rows only once they are drawn
                foreach (var root in Screen.VisibleRoots(App)) Xamarin.Forms.Platform.Android.Platform.Sync(Activity, root);
            });
        }

        /// <summary>Lets the app run until it is quiet, then gives new elements their renderers.</summary>
        public void Settle(double maxSeconds = 10)
        {
            for (int i = 0; i < 2; i++)
            {
                Ui.Settle(TimeSpan.FromMilliseconds(200), TimeSpan.FromSeconds(maxSeconds));
                SyncRenderers();
            }
        }

        public void Sleep() => Ui.Invoke(() => { Activity.DispatchPause(); Activity.DispatchStop(); });
        public void Resume() => Ui.Invoke(() => { Activity.DispatchStart(); Activity.DispatchResume(); });

        public void OpenLink(string url) => Ui.Invoke(() => Activity.DispatchNewIntent(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url))));

        public void Dispose()
        {
            Ui.Dispose();
            Server?.Dispose();
        }
    }
}
