/*
 * Hosts the Xamarin.Forms app as the single-task launcher activity and receives its deep-link and
 * login-callback intents. OnCreate clears intent data whose scheme is not one of the app's own,
 * initializes Essentials, Forms, image loading, popups, media and styling, and only then calls
 * LoadApplication, after which the consent library and mobile ads start. Login redirects reach
 * OnNewIntent, which passes the URI to Auth0's ActivityMediator, and OnResume cancels any login
 * still waiting. The inbox, message and push-list callbacks only write debug logs.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using Android.Views;
using AndroidX.Core.Content;
using AndroidX.Preference;
using Auth0.OidcClient;
using SelraRa.Droid.Infrastructure.HttpClient;
using SelraRa.Services.Consents;
using SelraRa.Services.Navigation;
using FFImageLoading;
using FFImageLoading.Config;
using FFImageLoading.Forms.Platform;
using Firebase;
using Google.Android.Material.BottomNavigation;
using IE.Imobile.Extremepush;
using IE.Imobile.Extremepush.Api.Model;
using Java.Lang.Ref;
using MediaManager;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Rg.Plugins.Popup;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using SelraRa.Infrastructure.Configuration;
using SelraRa.Models.Notifications;
using SelraRa.Services.AppDiagnostics;
using SelraRa.Services.Notifications;
using Xamarin.Android.Net;
using Xamarin.Forms;
using ConfigChanges = Android.Content.PM.ConfigChanges;
using System.Linq;

namespace SelraRa.Droid.FenraTec
{
    /// <summary>
    /// SingleTask sends a second launch, such as a browser redirect, to the running instance
    /// through OnNewIntent rather than creating a new activity, and the listed configuration
    /// changes are handled without recreating it, so rotation keeps the Forms state.
    /// </summary>
    [Activity(Label = "@string/app_name", Icon = "@mipmap/ic_launcher", Theme = "@style/MainTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTask, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    [IntentFilter(
         new[] { Intent.ActionView },
         Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
         DataSchemes = new[] { "newsreader" },
         DataHost = "www.newsreader.example",
         AutoVerify = true)]
    [IntentFilter(
         new[] { Intent.ActionView },
         Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
         DataScheme = "com.example.newsreader",
         DataHosts = new[] { "dev-tenant.auth.example", "prod-tenant.auth.example", "login.newsreader.example" },
         DataPathPrefix = "/android/com.example.newsreader/callback")]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The base Forms activity must be set up before the intent is inspected or any library
            // is initialized.
            base.OnCreate(savedInstanceState);

            // Little bit of a hack, Something inside the base activity calls launch with the intent from  
            if (!String.IsNullOrEmpty(Intent.Scheme) && (Intent.Scheme != "newsreader" && Intent.Scheme != "com.example.newsreader"))
            {
                Intent.SetData(null);
            }

            // See if the user has opted into the analytics drop down. Currently the only way to determine if a first time user has consented is if the key exists. Key itself is either 1 or 0.
            bool userConsentAnalyticsFlag = PreferenceManager.GetDefaultSharedPreferences(this).GetBoolean("ONETRUST_C0003", true);

            // Essentials and Forms must be initialized before Device.Idiom or any other Forms API
            // below is used; the consent flag read just above defaults to true, so a missing key
            // still leads to Firebase being initialized.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            // Phones are locked to portrait.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                // Do stuff for phone here
                RequestedOrientation = ScreenOrientation.Portrait;
            }
            else
            {
                // Tablets follow the user's rotation setting.
                RequestedOrientation = ScreenOrientation.User;
            }

            // only init FCM if user has selected the appropriate analytics option
            if (userConsentAnalyticsFlag)
            {
                // Note - this is required for the Extreme push
                FirebaseApp.InitializeApp(this);
            }

            // CachedImage fast renderers must be registered before LoadApplication creates pages
            // that use them.
            CachedImageRenderer.Init(enableFastRenderer: true);
            // The image loader gets its own HttpClient with a five-minute connect timeout and
            // gzip/deflate decompression, keeps disk cache entries for seven days whatever the
            // HTTP headers say, and runs its callbacks on the UI thread.
            ImageService.Instance.Initialize(new FFImageLoading.Config.Configuration
            {
                HttpHeadersTimeout = 300,
                HttpReadTimeout = 300,
                DiskCacheDuration = TimeSpan.FromDays(7),
                TryToReadDiskCacheDurationFromHttpHeaders = false,
                ExecuteCallbacksOnUIThread = true,
                HttpClient = new System.Net.Http.HttpClient(
                    new AndroidClientHandler()
                    {
                        ConnectTimeout = TimeSpan.FromMinutes(5),
                        AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
                    })
            });
            // Registers the popup plugin against this activity before any page can show a popup.
            Popup.Init(this);

            // Passes the device's display density to the shared StyleKitHelper before the App is
            // created.
            SelraRa.Styles.StyleKitHelper.ScreenDensity = Resources.DisplayMetrics.Density;
            
            // Set our http client for awesome logging and messaging
            App.HttpClientHandler = new CustomHttpClientHandler();

            // Plugin setup
            CrossMediaManager.Current.Init();
            // Runs after every initialization above, so the App and its first page start with all
            // plugins ready.
            LoadApplication(new App());
            // Loads the consent library only once the App exists, with the live or test key chosen
            // by AppConfiguration.
            DependencyService.Resolve<IConsentService>().LoadConsentLibrary(AppConfiguration.GetLiveOrTestKey("YOUR_ONETRUST_APP_KEY", "YOUR_ONETRUST_APP_KEY-test"));
            Android.Gms.Ads.MobileAds.Initialize(this);

            // Paints the window behind the Forms content with the primary colour resource.
            Window.DecorView.Background = ContextCompat.GetDrawable(this, Resource.Color.colorPrimary);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Nowt here in this template
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Essentials must receive permission results so that its awaited permission requests
            // complete; the base call then passes them on to Forms.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        // Auth0 - web login callback syackage scheme
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // The full redirect URI is handed to ActivityMediator, which completes the login that
            // is waiting for it.
            ActivityMediator.Instance.Send(intent.DataString);
        }

        // Auth0 - cancel activity when user left via browser without triggering custom scheme
        protected override void OnResume()
        {
            base.OnResume();
            // Android calls OnNewIntent before OnResume, so a real redirect is sent before this
            // cancel runs; returning from the browser without a redirect cancels the waiting
            // login.
            ActivityMediator.Instance.Cancel();
        }
        // Callbacks

        public void InboxBadgeUpdated(int i, Java.Lang.Ref.WeakReference activityHolder)
        {
            Android.Util.Log.Debug("Inbox Badge is : ", i.ToString() ?? "");
        }
        // Logs the message as JSON, then every key and value of the data dictionary.
        public void MessageResponseReceived(IE.Imobile.Extremepush.Api.Model.Message p0, IDictionary<string, string> p1, Java.Lang.Ref.WeakReference p2)
        {
            if (p0 != null)
            {
                Android.Util.Log.Debug("MessageResponseReceived", p0.ToJson());
            }
            if (p0 != null)
            {
                foreach (var item in p1)
                {
                    Android.Util.Log.Debug("MessageResponseReceived", item.Key + " - " + item.Value);
                }
            }
        }

        // Logs the create_time metadata of each message; any exception, such as a missing key or a
        // null list, is caught and logged with the same fixed text.
        public void PushListReceived(IList<IE.Imobile.Extremepush.Api.Model.Message> p0, Java.Lang.Ref.WeakReference p1)
        {
            try
            {
                foreach (var message in p0)
                {
                    Android.Util.Log.Debug("XPushExample", "create_time: " + message.Metadata["create_time"]?.ToString());
                }
            }
            catch
            {
                Android.Util.Log.Debug("XPushExample", "Empty message list received");
            }
        }
    }
}
