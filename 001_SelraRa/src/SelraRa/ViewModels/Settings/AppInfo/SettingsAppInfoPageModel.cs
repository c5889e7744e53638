/*
 * Gathers app, device, manifest, notification, consent, subscription, rating and tracking
 * diagnostics into bindable properties for an app info settings page. It also offers commands to
 * copy a report, reload the manifest and open detail pages. LoadData fills the properties in a
 * fixed sequence from Xamarin.Essentials, static service state and the services resolved in the
 * constructor, and it sets the loaded flag last. That flag gates the TestConfiguration setter, so
 * only changes made after loading write the preference and trigger a manifest reload. The copy
 * command turns whatever the properties hold at that moment into one plain text report, adding
 * live experimental flag status and recent errors.
 */
using SelraRa.Framework.Toasts;
using SelraRa.Models.Database.Notifications;
using SelraRa.Services.AppDiagnostics;
using SelraRa.Services.AppLinks;
using SelraRa.Services.AppSettings;
using SelraRa.Services.Consents;
using SelraRa.Services.ExperimentalFlags;
using SelraRa.Services.Manifests;
using SelraRa.Services.Notifications;
using SelraRa.Services.RateApp;
using SelraRa.Services.Subscriptions;
using SelraRa.Services.TrackingConsent;
using SelraRa.Views.Settings.AppInfo;
using Microsoft.AppCenter.Analytics;
using MvvmHelpers;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SelraRa.ViewModels.Settings.AppInfo
{
    public class SettingsAppInfoPageModel : BaseViewModel
    {
        private readonly IConsentService consentService;
        private readonly INotificationsService notificationsService;
        private readonly ISubscriptionVisitsCounterService subscriptionVisitsCounterService;
        private readonly IManifestService manifestService;
        private readonly IRateAppService rateAppService;
        private readonly ITrackingConsentService trackingConsentService;
        private readonly IExperimentalFlagsService experimentalFlagsService;
        private readonly IAppDiagnosticsService appDiagnosticsService;
        private readonly IAppSettingsService appSettingsService;

        /// <summary>
        /// Resolves each service once from DependencyService. Every interface must already be
        /// registered there, because LoadData and the commands call these fields directly.
        /// </summary>
        public SettingsAppInfoPageModel()
        {
            // Services
            consentService = DependencyService.Resolve<IConsentService>();
            notificationsService = DependencyService.Resolve<INotificationsService>();
            subscriptionVisitsCounterService = DependencyService.Resolve<ISubscriptionVisitsCounterService>();
            manifestService = DependencyService.Resolve<IManifestService>();
            rateAppService = DependencyService.Resolve<IRateAppService>();
            trackingConsentService = DependencyService.Resolve<ITrackingConsentService>();
            experimentalFlagsService = DependencyService.Resolve<IExperimentalFlagsService>();
            appDiagnosticsService = DependencyService.Resolve<IAppDiagnosticsService>();
            appSettingsService = DependencyService.Resolve<IAppSettingsService>();

            Title = "App info";
        }

        /// <summary>
        /// Stays false until LoadData has assigned every property. Because of that, the
        /// TestConfiguration assignment inside LoadData only stores the value and notifies.
        /// </summary>
        private bool loaded = false;

        #region Properties        

        private string appName;
        public string AppName
        {
            get => appName;
            set => SetProperty(ref appName, value);
        }

        private string appVersion;
        public string AppVersion
        {
            get => appVersion;
            set => SetProperty(ref appVersion, value);
        }

        private string appPlatform;
        public string AppPlatform
        {
            get => appPlatform;
            set => SetProperty(ref appPlatform, value);
        }

        private bool testConfiguration;
        public bool TestConfiguration
        {
            get => testConfiguration;
            set
            {
                // Before loading, the setter behaves like the other properties and just stores and
                // notifies.
                if (loaded)
                {
                    // The field still holds the old value here, because SetProperty runs
                    // afterwards. Setting the same value again therefore neither writes the
                    // preference nor reloads.
                    if (testConfiguration != value)
                    {
                        // Uses the same preference key that LoadData reads back, so the switch
                        // keeps its state on the next load.
                        Preferences.Set("App_TestConfiguration", value);
                        // The getter builds a new Command on every read, and its async body is not
                        // awaited here. The setter therefore reaches SetProperty while the
                        // download is still running, and the toast appears once it finishes.
                        ReloadManifestClicked.Execute(null);
                    }
                }

                SetProperty(ref testConfiguration, value);
            }
        }        

        /// <summary>
        /// Assigned only in LoadData. The reload command does not refresh it, so a reloaded
        /// manifest's version shows only after the next load.
        /// </summary>
        private int manifestVersion;
        public int ManifestVersion
        {
            get => manifestVersion;
            set => SetProperty(ref manifestVersion, value);
        }

        private string deviceModel;
        public string DeviceModel
        {
            get => deviceModel;
            set => SetProperty(ref deviceModel, value);
        }

        private string deviceManufacturer;
        public string DeviceManufacturer
        {
            get => deviceManufacturer;
            set => SetProperty(ref deviceManufacturer, value);
        }

        private string devicePlatform;
        public string DevicePlatform
        {
            get => devicePlatform;
            set => SetProperty(ref devicePlatform, value);
        }

        private string deviceSystemVersion;
        public string DeviceSystemVersion
        {
            get => deviceSystemVersion;
            set => SetProperty(ref deviceSystemVersion, value);
        }

        private string deviceIdiom;
        public string DeviceIdiom
        {
            get => deviceIdiom;
            set => SetProperty(ref deviceIdiom, value);
        }

        private string deviceType;
        public string DeviceType
        {
            get => deviceType;
            set => SetProperty(ref deviceType, value);
        }

        /// <summary>
        /// Like most properties below, this holds ready-made display text such as "Enabled",
        /// "Disabled", "Yes", "No" or "-", which LoadData builds and the copy report prints
        /// unchanged.
        /// </summary>
        private string notificationsEnabledInSettings;
        public string NotificationsEnabledInSettings
        {
            get => notificationsEnabledInSettings;
            set => SetProperty(ref notificationsEnabledInSettings, value);
        }

        private string notificationsDeviceId;
        public string NotificationsDeviceId
        {
            get => notificationsDeviceId;
            set => SetProperty(ref notificationsDeviceId, value);
        }

        private string notificationsSegments;
        public string NotificationsSegments
        {
            get => notificationsSegments;
            set => SetProperty(ref notificationsSegments, value);
        }

        private string oneTrustStatus;
        public string OneTrustStatus
        {
            get => oneTrustStatus;
            set => SetProperty(ref oneTrustStatus, value);
        }

        /// <summary>
        /// Integer read from app settings in LoadData. Like the other int properties, it shows 0
        /// until loading has run.
        /// </summary>
        private int oneTrustReconsentNumber;
        public int OneTrustReconsentNumber
        {
            get => oneTrustReconsentNumber;
            set => SetProperty(ref oneTrustReconsentNumber, value);
        }

        private string oneTrustVersion;
        public string OneTrustVersion
        {
            get => oneTrustVersion;
            set => SetProperty(ref oneTrustVersion, value);
        }

        private string oneTrustSubjectId;
        public string OneTrustSubjectId
        {
            get => oneTrustSubjectId;
            set => SetProperty(ref oneTrustSubjectId, value);
        }

        private string oneTrustConsentDetails;
        public string OneTrustConsentDetails
        {
            get => oneTrustConsentDetails;
            set => SetProperty(ref oneTrustConsentDetails, value);
        }

        private string oneTrustTcString;
        public string OneTrustTcString
        {
            get => oneTrustTcString;
            set => SetProperty(ref oneTrustTcString, value);
        }

        private string oneTrustWebviewJs;
        public string OneTrustWebviewJs
        {
            get => oneTrustWebviewJs;
            set => SetProperty(ref oneTrustWebviewJs, value);
        }

        private string appLinksEnabled;
        public string AppLinksEnabled
        {
            get => appLinksEnabled;
            set => SetProperty(ref appLinksEnabled, value);
        }

        private string subscriptionEnabled;
        public string SubscriptionEnabled
        {
            get => subscriptionEnabled;
            set => SetProperty(ref subscriptionEnabled, value);
        }

        private string subscriptionType;
        public string SubscriptionType
        {
            get => subscriptionType;
            set => SetProperty(ref subscriptionType, value);
        }

        private int subscriptionReloginNumber;
        public int SubscriptionReloginNumber
        {
            get => subscriptionReloginNumber;
            set => SetProperty(ref subscriptionReloginNumber, value);
        }

        private string subscriptionIsLoggedIn;
        public string SubscriptionIsLoggedIn
        {
            get => subscriptionIsLoggedIn;
            set => SetProperty(ref subscriptionIsLoggedIn, value);
        }

        private string subscriptionIsSubscribed;
        public string SubscriptionIsSubscribed
        {
            get => subscriptionIsSubscribed;
            set => SetProperty(ref subscriptionIsSubscribed, value);
        }

        private string subscriptionVisitsCounter;
        public string SubscriptionVisitsCounter
        {
            get => subscriptionVisitsCounter;
            set => SetProperty(ref subscriptionVisitsCounter, value);
        }

        private string subscriptionCustomerRegistrationId;
        public string SubscriptionCustomerRegistrationId
        {
            get => subscriptionCustomerRegistrationId;
            set => SetProperty(ref subscriptionCustomerRegistrationId, value);
        }

        private string rateAppIsEnabled;
        public string RateAppIsEnabled
        {
            get => rateAppIsEnabled;
            set => SetProperty(ref rateAppIsEnabled, value);
        }

        private string rateAppVisits;
        public string RateAppVisits
        {
            get => rateAppVisits;
            set => SetProperty(ref rateAppVisits, value);
        }

        private string rateAppCrashFree;
        public string RateAppCrashFree
        {
            get => rateAppCrashFree;
            set => SetProperty(ref rateAppCrashFree, value);
        }

        private string trackingConsentIsEnabled;
        public string TrackingConsentIsEnabled
        {
            get => trackingConsentIsEnabled;
            set => SetProperty(ref trackingConsentIsEnabled, value);
        }

        private string trackingConsentCurrentStatus;
        public string TrackingConsentCurrentStatus
        {
            get => trackingConsentCurrentStatus;
            set => SetProperty(ref trackingConsentCurrentStatus, value);
        }

        private string trackingConsentRequestedInfo;
        public string TrackingConsentRequestedInfo
        {
            get => trackingConsentRequestedInfo;
            set => SetProperty(ref trackingConsentRequestedInfo, value);
        }

        private string trackingConsentAskAgainInfo;
        public string TrackingConsentAskAgainInfo
        {
            get => trackingConsentAskAgainInfo;
            set => SetProperty(ref trackingConsentAskAgainInfo, value);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Copy the diagnostic to the clipboard
        /// </summary>
        public ICommand CopyToClipboardClicked
            => new Command(() =>
            {
                // BeginInvokeOnMainThread queues the work and returns at once, so Execute finishes
                // before the text is built. The report uses the property values at the moment the
                // queued work runs, which are defaults if LoadData has not completed. Experimental
                // flags are the exception: they are fetched live from their service instead of
                // from a property.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    // Create text to copy
                    string textToCopy = $"--APP--\n" +
                        $"App: {AppName}" +
                        $"\nPlatform: {AppPlatform}" +
                        $"\nVersion: {AppVersion}" +
                        $"\nTest configuration: {(TestConfiguration ? "Enabled" : "Disabled")}" +
                        $"\n\n--MANIFEST--\n" +
                        $"Manifest version: {ManifestVersion}\n" +
                        $"\n--DEVICE--" +
                        $"\nModel: {DeviceModel}" +
                        $"\nManufacturer: {DeviceManufacturer}" +
                        $"\nPlatform: {DevicePlatform}" +
                        $"\nSystem version: {DeviceSystemVersion}" +
                        $"\nIdiom: {DeviceIdiom}" +
                        $"\nType: {DeviceType}" +
                        $"\n\n--EXPERIMENTAL FLAGS--\n{experimentalFlagsService.GetAppInfoExperimentalFlagsStatus()}" +
                        $"\n\n--NOTIFICATIONS--" +
                        $"\nNotifications status in settings: {NotificationsEnabledInSettings}" +
                        $"\nDevice Id: {NotificationsDeviceId}" +
                        $"\nSegments: {NotificationsSegments}" +
                        $"\n\n--CONSENTS--" +
                        $"\nConsents status: {OneTrustStatus}" +
                        $"\nReconsent number: {OneTrustReconsentNumber}\n" +
                        $"Version: {OneTrustVersion}" +
                        $"\nSubject Id: {OneTrustSubjectId}" +
                        $"\nDetails: {OneTrustConsentDetails}" +
                        $"\nTcString: {OneTrustTcString}" +
                        $"\nWebview JS: {OneTrustWebviewJs}" +
                        $"\n\n--SUBSCRIPTION--" +
                        $"\nSubscription enabled: {SubscriptionEnabled}" +
                        $"\nType: {SubscriptionType}\n" +
                        $"Relogin number: {SubscriptionReloginNumber}\n" +
                        $"Is logged in: {SubscriptionIsLoggedIn}" +
                        $"\nIs subscribed: {SubscriptionIsSubscribed}" +
                        $"\nCustomer registration Id: {SubscriptionCustomerRegistrationId}" +
                        $"\nVisits counter: {SubscriptionVisitsCounter}" +
                        $"\n\n--RATE APP--" +
                        $"\nRate app status: {RateAppIsEnabled}" +
                        $"\nVisits: {RateAppVisits}" +
                        $"\nCrash free: {RateAppCrashFree}" +
                        $"\n\n--TRACKING CONSENT--" +
                        $"\nTracking consent status: {TrackingConsentIsEnabled}" +
                        $"\nCurrent status: {TrackingConsentCurrentStatus}" +
                        $"\nRequested info: {TrackingConsentRequestedInfo}" +
                        $"\nAsk again: {TrackingConsentAskAgainInfo}" +
                        $"\n\n--APP LINKS--" +
                        $"\nApp links status: {AppLinksEnabled}\n";

                    // Get errors
                    var errors = await appDiagnosticsService.GetErrors();
                    // The heading is appended even when GetErrors returns nothing, which leaves an
                    // empty section at the end of the report.
                    textToCopy += "\n--RECENT ERRORS--\n";
                    // Each error becomes a block of type, error time, start time, crash id,
                    // exception and details, closed by a dashed line. Blocks are joined with a
                    // newline, so two errors give block, newline, block, and the last block keeps
                    // its separator.
                    textToCopy += string.Join("\n", errors.Select(s =>
                        $"{s.Type}" +
                        $"\nError time: {s.AppErrorTime}" +
                        $"\nApp start time: {s.AppStartTime}" +
                        $"\nCrash ID: {s.CrashId}" +
                        $"\n{s.Exception}" +
                        $"\n{s.Details}" +
                        $"\n--------------------------------------").ToList());

                    // Copy to clipboard
                    await Clipboard.SetTextAsync(textToCopy);

                    // Alert the user that the content was copied
                    await Toast.ShowToast("Copied to clipboard.");
                });
            });

        /// <summary>
        /// Reload manifest
        /// </summary>
        public ICommand ReloadManifestClicked
            => new Command(async () =>
            {
                // Download and save manifest
                await manifestService.DownloadAndSaveManifest(true);
                // Runs only after DownloadAndSaveManifest completes.
                await Toast.ShowToast("Manifest reloaded.");
            });

        /// <summary>
        /// Open experimental flags page
        /// </summary>
        public ICommand OpenExperimentalFlagsClicked
            => new Command(async () =>
            {
                // Pushes a fresh page instance onto the main page's navigation stack on every
                // click, so two quick taps push two pages.
                await Application.Current.MainPage.Navigation.PushAsync(new SettingsAppInfoExperimentalFlagsPage());
            });

        /// <summary>
        /// Open errors page
        /// </summary>
        public ICommand OpenErrorsClicked
            => new Command(async () =>
            {
                // Same pattern as the flags command: each click pushes a new errors page.
                await Application.Current.MainPage.Navigation.PushAsync(new SettingsAppInfoErrorsPage());
            });

        #endregion

        # region Methods        

        /// <summary>
        /// Assigns every property in one sequence, and each one notifies as it is set, so the page
        /// fills in step by step as the awaits complete. Because the method is async void, callers
        /// cannot await it or tell when loading has ended.
        /// </summary>
        public async void LoadData()
        {
            // Track event
            Analytics.TrackEvent("Settings_AppInfo_Load");

            AppName = Xamarin.Essentials.AppInfo.Name;
            // Combines version and build, so version 2.1 with build 45 gives "2.1 (45)".
            AppVersion = $"{VersionTracking.CurrentVersion} ({VersionTracking.CurrentBuild})";
            // Comes from Xamarin.Forms Device, while DevicePlatform below comes separately from
            // Xamarin.Essentials DeviceInfo.
            AppPlatform = Device.RuntimePlatform;

            // Runs while loaded is still false, so this stored value neither rewrites the
            // preference nor reloads the manifest.
            TestConfiguration = Preferences.Get("App_TestConfiguration", false);
            ManifestVersion = await manifestService.GetCurrentManifestVersion();
            DeviceModel = DeviceInfo.Model;
            DeviceManufacturer = DeviceInfo.Manufacturer;
            DevicePlatform = DeviceInfo.Platform.ToString();
            DeviceSystemVersion = DeviceInfo.VersionString;
            DeviceIdiom = DeviceInfo.Idiom.ToString();
            DeviceType = DeviceInfo.DeviceType.ToString();
            // Turned into display text here so the copy command can print it as is.
            NotificationsEnabledInSettings = notificationsService.NotificationsEnabledInSystemSettings() ? "Enabled" : "Disabled";
            NotificationsDeviceId = notificationsService.GetXPDeviceId();

            var categories = await notificationsService.GetNotificationCategories();
            // Formats each category as Name=Status and joins them with a comma and space, so two
            // categories give "Name1=Status1, Name2=Status2". An empty list yields an empty
            // string.
            NotificationsSegments = string.Join(", ", categories.Select(s => $"{s.Name}={s.Status}").ToList());
            OneTrustStatus = await consentService.GetConsentStatus();
            OneTrustReconsentNumber = await appSettingsService.GetIntValue("AppSetting_OneTrust_ReconsentNumber");
            OneTrustVersion = await consentService.GetConsentVersion();
            OneTrustSubjectId = consentService.GetSubjectId();
            OneTrustConsentDetails = await consentService.GetConsentDetails();
            // Read straight from preferences with an empty default, so a missing key shows nothing
            // rather than null.
            OneTrustTcString = Preferences.Get("IABTCF_TCString", "");
            // Kept immediately before the read of WebViewConsentJs on the next line.
            consentService.LoadWebViewConsentJs();
            OneTrustWebviewJs = consentService.WebViewConsentJs;
            // AppLinksService and SubscriptionService are read through static members, not through
            // the services resolved in the constructor.
            AppLinksEnabled = AppLinksService.AppLinksAvailable ? "Enabled" : "Disabled";
            SubscriptionEnabled = SubscriptionService.SubscriptionEnabled ? "Enabled" : "Disabled";
            SubscriptionType = SubscriptionService.SubscriptionType.ToString();
            SubscriptionReloginNumber = await appSettingsService.GetIntValue("AppSetting_Subscriptions_ReloginNumber");
            // Gives one of three results: "-" when subscriptions are disabled, otherwise "Yes" or
            // "No". An enabled subscription with a logged-in user gives "Yes"; a disabled one
            // gives "-" whatever the login state. The next line follows the same rule for
            // IsSubscribed.
            SubscriptionIsLoggedIn = !SubscriptionService.SubscriptionEnabled ? "-" : SubscriptionService.IsLoggedIn ? "Yes" : "No";
            SubscriptionIsSubscribed = !SubscriptionService.SubscriptionEnabled ? "-" : SubscriptionService.IsSubscribed ? "Yes" : "No";
            // A null or empty user id shows "-".
            SubscriptionCustomerRegistrationId = string.IsNullOrEmpty(SubscriptionService.UserId) ? "-" : SubscriptionService.UserId;
            int currentVisitsCount = await subscriptionVisitsCounterService.GetCurrentVisitsCount();
            // Shows the current count against the configured visits with the span in parentheses.
            // A count of 3 with SubscriptionVisits 10 gives "3/10 (" followed by SubscriptionSpan
            // and ")".
            SubscriptionVisitsCounter = $"{currentVisitsCount}/{SubscriptionService.SubscriptionVisits} ({SubscriptionService.SubscriptionSpan})";
            bool isRateAppEnabled = await rateAppService.IsEnabled();
            RateAppIsEnabled = isRateAppEnabled ? "Enabled" : "Disabled";
            RateAppVisits = await rateAppService.GetVisitsSettingsInfo();
            RateAppCrashFree = await rateAppService.GetCrashFreeSettingsInfo();
            // Reuses the local isRateAppEnabled to hold the tracking consent result.
            // RateAppIsEnabled was already converted to text above, so overwriting the local
            // leaves it unchanged.
            isRateAppEnabled = await trackingConsentService.IsEnabled();
            TrackingConsentIsEnabled = isRateAppEnabled ? "Enabled" : "Disabled";
            TrackingConsentCurrentStatus = await trackingConsentService.GetCurrentStatus();
            TrackingConsentRequestedInfo = await trackingConsentService.GetRequestedInfoSettingInfo();
            TrackingConsentAskAgainInfo = await trackingConsentService.GetAskAgainSettingInfo();

            // Set only after every await above has completed. From here on, changes to
            // TestConfiguration write the preference and reload the manifest.
            loaded = true;
        }

        #endregion
    }
}
