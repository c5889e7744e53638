// Stand-ins for the Android SDKs the head calls: Google Mobile Ads (a blank banner), Firebase, ExtremePush (keeps tags,
// events and an inbox the host or a test fills), Auth0 (signs one stand-in user in and out), the Android HTTP handler,
// AndroidX WebKit, and the plug-ins' Android parts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Threading.Tasks;
using Android.Content;
using SelraRa.StandIns;

namespace Android.Gms.Ads
{
    public static class MobileAds
    {
        /// <summary>
        /// Only writes a log line; the real call starts the Mobile Ads SDK.
        /// </summary>
        public static void Initialize(Context context) => PluginHost.Write("[ads] initialised");
    }

    public class AdSize : Java.Lang.Object
    {
        public AdSize(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
        public static AdSize Banner { get; } = new AdSize(320, 50);
        public static AdSize LargeBanner { get; } = new AdSize(320, 100);
        public static AdSize MediumRectangle { get; } = new AdSize(300, 250);
        public static AdSize FullBanner { get; } = new AdSize(468, 60);
        public static AdSize Leaderboard { get; } = new AdSize(728, 90);
    }

    public class LoadAdError : Java.Lang.Object
    {
        public LoadAdError(string message) { Message = message; }
        public string Message { get; }
    }

    public class AdListener : Java.Lang.Object
    {
        public virtual void OnAdLoaded() { }
        public virtual void OnAdFailedToLoad(LoadAdError p0) { }
    }
}

namespace Android.Gms.Ads.AdManager
{
    /// <summary>A banner that loads blank: it records its request and tells its listener it loaded.</summary>
    public class AdManagerAdView : Android.Views.View
    {
        public AdManagerAdView(Context context) : base(context) { }
        public AdSize AdSize { get; set; }
        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }
        public AdManagerAdRequest Request { get; private set; }

        public void LoadAd(AdManagerAdRequest request)
        {
            Request = request;
            PluginHost.Write($"[ads] banner {AdUnitId} {AdSize?.Width}x{AdSize?.Height} {string.Join(" ", request.CustomTargeting.Select(t => t.Key + "=" + string.Join(",", t.Value)))}".TrimEnd());
            // The listener hears OnAdLoaded at once, on the calling thread, and OnAdFailedToLoad
            // is never called. The real view loads the ad over the network and reports either
            // outcome later.
            AdListener?.OnAdLoaded();
        }
    }

    public class AdManagerAdRequest : Java.Lang.Object
    {
        public Dictionary<string, List<string>> CustomTargeting { get; } = new Dictionary<string, List<string>>();

        public class Builder : Java.Lang.Object
        {
            readonly AdManagerAdRequest request = new AdManagerAdRequest();
            public Builder AddCustomTargeting(string key, string value) { request.CustomTargeting[key] = new List<string> { value }; return this; }
            public Builder AddCustomTargeting(string key, IList<string> values) { request.CustomTargeting[key] = values.ToList(); return this; }
            public AdManagerAdRequest Build() => request;
        }
    }
}

namespace Firebase
{
    public class FirebaseApp : Java.Lang.Object
    {
        public static FirebaseApp InitializeApp(Context context) => new FirebaseApp();
    }
}

namespace IE.Imobile.Extremepush.Api.Model
{
    public class Message : Java.Lang.Object
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string type { get; set; } = "inbox";
        public IDictionary Data { get; set; } = new Hashtable();
        public IDictionary<string, object> Metadata { get; set; } = new Dictionary<string, object>();
        public string ToJson() => Newtonsoft.Json.JsonConvert.SerializeObject(new { id = Id, title = Title, text = Text, data = Data });
    }
}

namespace IE.Imobile.Extremepush
{
    using IE.Imobile.Extremepush.Api.Model;
    using Java.Lang.Ref;

    public interface IMessageResponseListener
    {
        void MessageResponseReceived(Message p0, IDictionary<string, string> p1, WeakReference p2);
    }

    public interface IInboxBadgeUpdateListener
    {
        void InboxBadgeUpdated(int p0, WeakReference p1);
    }

    public interface IPushListListener
    {
        void PushListReceived(IList<Message> p0, WeakReference p1);
    }

    /// <summary>The push SDK: created by its Builder; keeps the tags, events and subscription the app sends, and an inbox.</summary>
    public class PushConnector : Java.Lang.Object
    {
        public static PushConnector MPushConnector { get; private set; }

        readonly Builder settings;

        PushConnector(Builder settings) { this.settings = settings; }

        public Dictionary<string, string> Tags { get; } = new Dictionary<string, string>();
        public List<(string name, string value)> Events { get; } = new List<(string, string)>();
        public bool Subscribed { get; private set; } = true;
        public string ExternalId { get; private set; }
        public string User { get; private set; }
        public List<Message> Inbox { get; } = new List<Message>();
        public HashSet<string> Read { get; } = new HashSet<string>();
        public string DeviceId { get; } = Guid.NewGuid().ToString("N");

        public void HitEvent(string name, string value) { Events.Add((name, value)); PluginHost.Write($"[push] event {name} {value}".TrimEnd()); }
        public void HitTag(string name, string value) { Tags[name] = value; PluginHost.Write($"[push] tag {name}={value}"); }
        /// <summary>
        /// Writes a line and shows nothing, where the real SDK opens its inbox screen.
        /// </summary>
        public void OpenInbox(Android.App.Activity activity) => PluginHost.Write("[push] inbox opened");
        public void SetSubscription(bool subscribed) => Subscribed = subscribed;
        public void SetExternalId(Context context, string id) => ExternalId = id;
        public void SetUser(string user) => User = user;
        public IDictionary<string, string> GetDeviceInfo(Context context) => new Dictionary<string, string> { { "XPushDeviceID", DeviceId } };
        public string GetSubscription(Context context) => Subscribed ? "1" : "0";
        public void MarkPushAsRead(string id) => Read.Add(id);

        /// <summary>
        /// The page of messages comes from the Inbox list the host fills, and the listener is
        /// called at once. The real connector fetches the list from the push service. With offset
        /// 10 and limit 5 on a 12-message inbox, the listener gets messages 11 and 12.
        /// </summary>
        public void GetPushlist(Context context, int offset, int limit) =>
            settings.PushListListener?.PushListReceived(Inbox.Skip(offset).Take(limit).ToList(), new WeakReference(context));

        public class Builder : Java.Lang.Object
        {
            public Builder(string appKey, string senderId) { AppKey = appKey; SenderId = senderId; }
            internal string AppKey { get; }
            internal string SenderId { get; }
            internal IPushListListener PushListListener { get; private set; }
            internal IMessageResponseListener MessageResponseListener { get; private set; }
            internal IInboxBadgeUpdateListener InboxBadgeUpdateListener { get; private set; }

            /// <summary>
            /// The badge flag is ignored.
            /// </summary>
            public Builder SetNotificationBadge(bool badge) => this;
            public Builder SetMessageResponseListener(IMessageResponseListener listener) { MessageResponseListener = listener; return this; }
            public Builder SetInboxBadgeUpdateListener(IInboxBadgeUpdateListener listener) { InboxBadgeUpdateListener = listener; return this; }
            public Builder SetPushListListener(IPushListListener listener) { PushListListener = listener; return this; }

            public void Create(Android.App.Application application)
            {
                // The application argument is unused. The connector is reachable only through
                // MPushConnector, which a later Create replaces.
                MPushConnector = new PushConnector(this);
                PluginHost.Write("[push] connector created");
            }
        }
    }
}

namespace Auth0.OidcClient
{
    using IdentityModel.OidcClient;

    public class Auth0ClientOptions
    {
        public string Domain { get; set; }
        public string ClientId { get; set; }
        public string Scope { get; set; }
    }

    /// <summary>Auth0 sign-in is a hosted service that is not rebuilt: this client signs one stand-in user in and out.</summary>
    public class Auth0Client
    {
        readonly Auth0ClientOptions options;

        public Auth0Client(Auth0ClientOptions options) { this.options = options; }

        public Task<LoginResult> LoginAsync(object extraParameters = null)
        {
            if (string.IsNullOrEmpty(options.Domain) || string.IsNullOrEmpty(options.ClientId))
                return Task.FromResult(new LoginResult("invalid_request", "Auth0 domain or client id missing"));
            var user = new ClaimsPrincipal(new ClaimsIdentity(new[]
            {
                new Claim("sub", "auth0|standin-user"),
                new Claim("name", "Stand-in User"),
                new Claim("email", "standin.user@" + options.Domain)
            }, "auth0"));
            PluginHost.Write("[auth0] signed in " + options.Domain);
            var result = new LoginResult();
            foreach (var (name, value) in new (string, object)[] { ("User", user), ("AccessToken", Guid.NewGuid().ToString("N")), ("AccessTokenExpiration", DateTimeOffset.Now.AddHours(1)) })
                typeof(LoginResult).GetProperty(name).GetSetMethod(true).Invoke(result, new[] { value });
            return Task.FromResult(result);
        }

        public Task LogoutAsync()
        {
            PluginHost.Write("[auth0] signed out");
            return Task.CompletedTask;
        }
    }

    public class ActivityMediator
    {
        public static ActivityMediator Instance { get; } = new ActivityMediator();
        public event Action<string> ActivityMessageReceived;
        public void Send(string response) => ActivityMessageReceived?.Invoke(response);
        public void Cancel() => ActivityMessageReceived?.Invoke("UserCancel");
    }
}

namespace Xamarin.Android.Net
{
    /// <summary>Android's native HTTP stack; here the managed one.</summary>
    public class AndroidClientHandler : HttpClientHandler
    {
        /// <summary>
        /// Never read by SendAsync, so it sets no connect timeout, unlike Xamarin's
        /// AndroidClientHandler.
        /// </summary>
        public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(120);

        protected override System.Threading.Tasks.Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
        {
            // Every request URL is first passed through PluginHost.MapUrl, which the real handler
            // does not do.
            request.RequestUri = new Uri(PluginHost.MapUrl(request.RequestUri.ToString()));
            return base.SendAsync(request, cancellationToken);
        }
    }
}

namespace AndroidX.WebKit
{
    public static class WebViewFeature
    {
        public const string ForceDark = "FORCE_DARK";
        public const string ForceDarkStrategy = "FORCE_DARK_STRATEGY";
        /// <summary>
        /// Reports every feature as supported, where AndroidX checks the installed WebView.
        /// </summary>
        public static bool IsFeatureSupported(string feature) => true;
    }

    public static class WebSettingsCompat
    {
        public const int ForceDarkOff = 0;
        public const int ForceDarkAuto = 1;
        public const int ForceDarkOn = 2;
        public const int DarkStrategyWebThemeDarkeningOnly = 1;
        public static void SetForceDark(global::Android.Webkit.WebSettings settings, int forceDarkMode) => settings.ForceDark = forceDarkMode;
        /// <summary>
        /// The strategy is dropped; only SetForceDark stores a value on the settings.
        /// </summary>
        public static void SetForceDarkStrategy(global::Android.Webkit.WebSettings settings, int strategy) { }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static global::Android.App.Activity CurrentActivity { get; private set; }
        public static void Init (global::Android.App.Activity activity, global::Android.OS.Bundle bundle) => CurrentActivity = activity;
        /// <summary>
        /// Does nothing, unlike Xamarin.Essentials, which completes the permission requests it is
        /// waiting on here.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults) { }
    }
}

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(Context context) { }
    }
}

namespace FFImageLoading
{
    public interface IImageService
    {
        void Initialize(FFImageLoading.Config.Configuration configuration);
    }

    public class ImageService : IImageService
    {
        public static IImageService Instance { get; } = new ImageService();
        public FFImageLoading.Config.Configuration Config { get; private set; }
        public void Initialize(FFImageLoading.Config.Configuration configuration) => Config = configuration;
    }
}

namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer) { }
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Android.App.Activity Activity { get; set; }
        Context AppContext { get; }
        void Init(Android.App.Application application);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

        sealed class CurrentActivityImplementation : ICurrentActivity
        {
            Android.App.Application application;
            public Android.App.Activity Activity { get; set; }
            public Context AppContext => application;
            public void Init(Android.App.Application app) => application = app;
        }
    }
}
