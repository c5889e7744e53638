using SelraRa.Framework.Extensions;
using SelraRa.Infrastructure;
using SelraRa.Infrastructure.ConstantsBuilder;
using SelraRa.Infrastructure.Database;
using SelraRa.Services.Api;
using SelraRa.Services.AppDiagnostics;
using SelraRa.Services.AppLinks;
using SelraRa.Services.AppSettings;
using SelraRa.Services.AppVersion;
using SelraRa.Services.Consents;
using SelraRa.Services.ExperimentalFlags;
using SelraRa.Services.Manifests;
using SelraRa.Services.Notifications;
using SelraRa.Services.Navigation;
using SelraRa.Services.Podcasts;
using SelraRa.Services.RateApp;
using SelraRa.Services.Rest;
using SelraRa.Services.Subscriptions;
using SelraRa.Services.TrackingConsent;
using SelraRa.Styles;
using SelraRa.ViewModels;
using SelraRa.ViewModels.Podcasts;
using SelraRa.ViewModels.Stories;
using SelraRa.Views.Home;
using SelraRa.Views.Stories;
using Microsoft.AppCenter.Analytics;
using MvvmHelpers;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Web;
using System.Linq;
using SelraRa.Services.AppAnalytics;

namespace SelraRa
{
    public partial class App : Application
    {
        public static HttpMessageHandler HttpClientHandler;
        public static AppDatabase Database { get; private set; }
        public static event EventHandler ReloadCurrentViewEvent;
        public static string InitialSectionName { get; set; }
        public static DateTime StartDateTime { get; set; }

        #region Initializations
        /// <summary>
        /// Services are registered before MainPage is built, so pages created here can already
        /// resolve them. SharedTheme is always added. The app-specific theme is added after it.
        /// </summary>
        public App()
        {
            InitializeComponent();
            // OnStart and OnResume both raise Starting, so cold starts and resumes share one path
            // that differs only by the resume flag.
            this.Starting += (s, e) => { this.onStart(e); };
            Database = new AppDatabase();
            DependencyService.Register<IRestService, RestService>();
            DependencyService.Register<IAppSettingsService, AppSettingsService>();
            DependencyService.Register<IApiService, ApiService>();
            DependencyService.Register<INavigationService, NavigationService>();
            DependencyService.Register<IAppLinksService, AppLinksService>();
            DependencyService.Register<IAppDiagnosticsService, AppDiagnosticsService>();
            DependencyService.Register<IConsentService, ConsentService>();
            DependencyService.Register<INotificationsService, NotificationsService>();
            DependencyService.Register<ISubscriptionService, SubscriptionService>();
            DependencyService.Register<ISubscriptionVisitsCounterService, SubscriptionVisitsCounterService>();
            DependencyService.Register<ISubscriptionAccountService, SubscriptionAccountService>();
            DependencyService.Register<ISubscriptionNavigaApiService, SubscriptionNavigaApiService>();
            DependencyService.Register<IPodcastService, PodcastService>();
            DependencyService.Register<IRateAppService, RateAppService>();
            DependencyService.Register<ITrackingConsentService, TrackingConsentService>();
            DependencyService.Register<IAppVersionService, AppVersionService>();
            DependencyService.Register<IExperimentalFlagsService, ExperimentalFlagsService>();
            DependencyService.Register<IPermutiveAnalyticsService, PermutiveAnalyticsService>();
            DependencyService.Register<IManifestService, ManifestService>();
            Resources.Add(new SharedTheme());

            // Only FenraTec and ValleVo get an extra theme. Any other app runs with SharedTheme
            // alone.
            switch (Constants.ThisApp)
            {
                case IAppConstants.Apps.FenraTec:
                    Resources.Add(new FenraTecTheme());
                    break;
                case IAppConstants.Apps.ValleVo:
                    Resources.Add(new ValleVoTheme());
                    break;
            }

            MainPage = new MainNavigationPage(new MainPage());
        }
        #endregion

        #region Application Lifecycle

        protected override void OnStart()
        {
            Starting(this, false);
        }

        protected override void OnResume()
        {
            Starting(this, true);
        }

        /// <summary>
        /// Starts with an empty delegate, so raising it never needs a null check.
        /// </summary>
        private event EventHandler<bool> Starting = delegate { };

        /// <summary>
        /// The mandatory steps are awaited first. The background work is fired only after they
        /// finish.
        /// </summary>
        private async void onStart(bool resume)
        {
            Analytics.TrackEvent("App_OnStart", new System.Collections.Generic.Dictionary<string, string>
            {
                { "Resume", resume ? "Yes" : "No" },
            });

            // Pre-load Microsoft assemblies that can create exceptions on Android, these can be removed eventually
            try
            {
                // Parses an empty object once with each JSON library so both assemblies are loaded
                // up front. Any failure is ignored.
                string json = "{}";
                json.Deserialize<object>();
                JsonConvert.DeserializeObject(json);
            }
            catch { /* No need */ }

            // Set only on a cold start, so a resume keeps the original start time.
            if (!resume)
            {
                //Update date time starting app. we use to calculate the counter when accessing to the app while it's in background
                StartDateTime = DateTime.Now;
            }

            //initialize application mandatory process before anything else
            await runOnStartMethods(resume);

            //run the less important stuff in the background
            Utils.SafeFireAndForget(
                runBackgroundOnStartMethods(resume),
                exc => AppDiagnosticsService.TrackError(exc, "OnStart", "App_RunBackgroundOnStartMethods"));
        }

        /// <summary>
        /// Methods to initialize application
        /// </summary>
        /// <param name="resume"></param>
        /// <returns></returns>
        private async Task runOnStartMethods(bool resume)
        {
            //download manifest
            await DependencyService.Resolve<IManifestService>().DownloadAndSaveManifest();

            //Get subscription settings. Use nasvia for Naviga endpoint
            await DependencyService.Resolve<ISubscriptionService>().LoadSubscriptionSettings(false, "naviga");

            // The saved podcast item is loaded only on a cold start. SuggestUpdate below runs only
            // when ForceUpdate returns false, so both prompts never appear in one start.
            if (!resume)
            {
                //Loads the last instance of the podcast being playback
                PodcastStatus.Current.LoadSavedMediaItem();
            }

            //Check for updates
            IAppVersionService appVersionService = DependencyService.Resolve<IAppVersionService>();

            // force update
            if (!await appVersionService.ForceUpdate())
            {
                // suggest update
                await appVersionService.SuggestUpdate();
            }

            // Raised on the main thread because handlers reload views.
            if (resume)
            {
                //Reload current view if resuming, to refresh theme changes made from Debug settings
                MainThread.BeginInvokeOnMainThread(() => ReloadCurrentViewEvent?.Invoke(this, new EventArgs()));
            }

            //load notifications
            if (Constants.NotificationsInboxEnabled)
            {
                // Not awaited. It runs only when the notifications inbox is enabled.
                DependencyService.Get<IXPushDelegate>().GetPushList(0, 20);
            }
        }

        /// <summary>
        /// Less important methods, better to wait to next cycle
        /// </summary>
        /// <param name="resume"></param>
        /// <returns></returns>
        private async Task runBackgroundOnStartMethods(bool resume)
        {
            //Delay, don't know exactly why but if it executes all together and outcomeBus updates anything and reloads, it raises a NS Exception
            await Task.Delay(5 * 1000);

            // Crash bookkeeping runs on a cold start only, not on every resume.
            if (!resume)
            {
                //Crash test section block
                var appDiagnosticsService = DependencyService.Resolve<IAppDiagnosticsService>();

                //Check last session crash for debug purposes
                await appDiagnosticsService.UpdateCrashFreeCounter();

                //checks if there is a crash persisted from previous session, and save it on database if true
                await appDiagnosticsService.SaveLastSessionCrash();

                //Removes old crashes from db
                await appDiagnosticsService.ClearOldCrashesAndErrors();
            }

            //Remove old visits from subscription counter
            await DependencyService.Resolve<ISubscriptionVisitsCounterService>().RemoveOldVisits();

            //Remove old notifications news badge status
            await DependencyService.Resolve<INotificationsService>().RemoveOldNotificationNews();
        }


        #endregion

        #region App Links
        /// <summary>
        /// Handle App Links to open application links
        /// </summary>
        /// <param name="uri"></param>
        public async void HandleUrl(System.Uri uri)
        {
            // Swaps the custom scheme for https, so scheme links and web links both compare
            // against App_AppLinkUrl. The whole url is lowercased, so later matches on url ignore
            // case.
            string url = uri.ToString().ToLower().Replace(Constants.App_AppUrlScheme + ":", "https:");

            //check if url is valid
            if (!url.StartsWith(Constants.App_AppLinkUrl, StringComparison.OrdinalIgnoreCase))
            {
                //Return if url is not valid
                return;
            }

            // Parsed from the original uri, so keys and values keep their case, unlike url.
            var queryString = HttpUtility.ParseQueryString(uri.Query);

            // Any link carrying app_page ends here. Values other than home, sections or bookmarks
            // do nothing.
            if (queryString.AllKeys.Contains("app_page"))
            {
                string app_page = queryString.Get("app_page"); //Make important actions by app_page value

                // This relies on the main page being a NavigationPage rooted at MainPage, as set
                // in the constructor. The cast throws otherwise.
                MainPage MainPage = (MainPage)(((NavigationPage)Application.Current.MainPage).RootPage);

                if (app_page == "home")
                {
                    await MainPage.GoHome();
                    return;
                }

                if (app_page == "sections")
                {
                    await MainPage.GoToSections();
                    return;
                }

                if (app_page == "bookmarks")
                {
                    await MainPage.GoToBookmarks();
                    return;
                }

                return;
            }

            //check if it's a link to a story
            var storyIdMatch = System.Text.RegularExpressions.Regex.Match(uri.ToString().ToLowerInvariant(), @"arid-(\d+)\.html");

            // The story id comes from "arid-<digits>.html", e.g. ".../arid-12345.html" gives
            // "12345".
            if (storyIdMatch.Success)
            {
                if (queryString.AllKeys.Contains("type"))
                {
                    // The value is lowercased to match url, e.g. "?type=Web" appears in url as
                    // "type=web" and becomes "type=app".
                    url = url.Replace("type=" + queryString["type"].ToLower(), "type=app");
                }
                else if (url.Contains("?"))
                {
                    url = url + "&type=app";
                }
                else
                {
                    url = url + "?type=app";
                }

                // Every branch above leaves a "?" in url, so IndexOf never returns -1 here.
                // ShareUrl is the url without its query.
                string sanitisedUrl = url.Substring(0, url.IndexOf("?"));

                var story = new StoryCellViewModel()
                {
                    StoryId = storyIdMatch.Groups[1].Value,
                    AmpUrl = url,
                    ShareUrl = sanitisedUrl,
                    Headline = string.Empty
                };

                //Little fix to avoid Crashes report without stacktrace
                try
                {
                    // Failures are swallowed so the story push below still runs.
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PopToRootAsync();
                }
                catch { }

                //Navigate to story
                var storyPage = new MultipleStoriesPage(new System.Collections.Generic.List<StoryCellViewModel>() { story }, 0, false);
                // Opens a one-story list at index 0.
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(storyPage);

                return;
            }

            //Remove stuff after "?" symbol
            var symbolIndex = url.IndexOf("?");

            // Drops the query so only the path selects the section.
            if (symbolIndex > 0)
            {
                url = url.Substring(0, symbolIndex);
            }

            //If it's not an story, it sould be a section or category
            url = url.Replace(Constants.App_AppLinkUrl, string.Empty);

            // A trailing slash is added so "news" and "news/" both become "news/".
            if (!url.EndsWith("/"))
            {
                url = url + "/";
            }

            INavigationService navigationService = DependencyService.Resolve<INavigationService>();

            await navigationService.GoToSectionByUrl(url, setAsInitial: true);
        }

        /// <summary>
        /// Method to handle deeplink received
        /// </summary>
        /// <param name="uri"></param>
        protected override void OnAppLinkRequestReceived(System.Uri uri)
        {
            // The base handler runs before the link is handled.
            base.OnAppLinkRequestReceived(uri);

            HandleUrl(uri);
        }

        #endregion

    }
}
