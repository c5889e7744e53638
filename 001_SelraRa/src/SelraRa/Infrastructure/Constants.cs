/*
 * Holds the key names and per-app values shared across the app. The const strings are fixed names
 * for storing and looking up settings, so changing a string's text loses any value already saved
 * under the old text. The static fields are filled once, when Constants is first used, from the
 * IAppConstants set that ConstantsBuilder picks by package name. Every reader therefore gets the
 * same app's URLs, titles, colour and flags without checking which app it runs in.
 */
using SelraRa.Infrastructure.ConstantsBuilder;
using static SelraRa.Infrastructure.ConstantsBuilder.IAppConstants;

namespace SelraRa.Infrastructure
{
    /// <summary>
    /// Const members are compiled into each caller as literals, while the static fields are read
    /// from this class at run time, which matters when a value is moved from one kind to the other.
    /// </summary>
    public static class Constants
    {
        // Pref keys
        public const string App_TestConfiguration = "App_TestConfiguration";

        // AppSetting keys
        public const string AppSetting_OneTrust_Enabled = "AppSetting_OneTrust_Enabled";
        /// <summary>
        /// In this block each stored string matches its constant's name, except for the first four
        /// TrackingConsent keys further down.
        /// </summary>
        public const string AppSetting_OneTrust_ApiVersion = "AppSetting_OneTrust_ApiVersion";
        public const string AppSetting_OneTrust_ReconsentNumber = "AppSetting_OneTrust_ReconsentNumber";
        public const string AppSetting_Manifest_Version = "AppSetting_Manifest_Version";
        public const string AppSetting_Manifest_AppVersion = "AppSetting_Manifest_AppVersion";

        public const string AppSetting_Consents_Accepted = "AppSetting_Consents_Accepted";
        public const string AppSetting_Consents_Details = "AppSetting_Consents_Details";
        public const string AppSetting_Subscriptions_Enabled = "AppSetting_Subscriptions_Enabled";
        public const string AppSetting_Subscriptions_Type = "AppSetting_Subscriptions_Type";
        public const string AppSetting_Subscriptions_ReloginNumber = "AppSetting_Subscriptions_ReloginNumber";
		public const string AppSetting_Subscriptions_VisitsCounter_Visits = "AppSetting_Subscriptions_VisitsCounter_Visits";
		public const string AppSetting_Subscriptions_VisitsCounter_SpanUnit = "AppSetting_Subscriptions_VisitsCounter_SpanUnit";
		public const string AppSetting_Subscriptions_VisitsCounter_SpanValue = "AppSetting_Subscriptions_VisitsCounter_SpanValue";
		public const string AppSetting_Subscriptions_VisitsCounter_SubscribeUrlAndroid = "AppSetting_Subscriptions_VisitsCounter_SubscribeUrlAndroid";
		public const string AppSetting_Subscriptions_VisitsCounter_SubscribeUrlIos = "AppSetting_Subscriptions_VisitsCounter_SubscribeUrlIos";
		public const string AppSetting_Subscriptions_NavigaApi_Url = "AppSetting_Subscriptions_NavigaApi_Url";
		public const string AppSetting_Subscriptions_NavigaApi_MediaGroupCode = "AppSetting_Subscriptions_NavigaApi_MediaGroupCode";
		public const string AppSetting_Subscriptions_NavigaApi_ClientCode = "AppSetting_Subscriptions_NavigaApi_ClientCode";
		public const string AppSetting_Subscriptions_NavigaApi_PaperCode = "AppSetting_Subscriptions_NavigaApi_PaperCode";
		public const string AppSetting_Subscriptions_NavigaApi_SourceSystem = "AppSetting_Subscriptions_NavigaApi_SourceSystem";
		public const string AppSetting_Subscriptions_NavigaApi_EntitlementCode = "AppSetting_Subscriptions_NavigaApi_EntitlementCode";
        public const string AppSetting_Subscriptions_Auth0_Domain = "AppSetting_Subscriptions_Auth0_Domain";
        public const string AppSetting_Subscriptions_Auth0_ClientId = "AppSetting_Subscriptions_Auth0_ClientId";
		public const string AppSetting_Subscriptions_Login = "AppSetting_Subscriptions_Login";
		public const string AppSetting_Subscriptions_Login_UserId = "AppSetting_Subscriptions_Login_UserId";
		public const string AppSetting_Subscriptions_Login_UserName = "AppSetting_Subscriptions_Login_UserName";
		public const string AppSetting_Subscriptions_Login_Subscribed = "AppSetting_Subscriptions_Login_Subscribed";

		/// <summary>
		/// RateApp and TrackingConsent each have Visits, VisitsCounter, CrashFree and
		/// LastCrashFreeCounter keys, next to the single AppDiagnostics crash-free counter key
		/// further down.
		/// </summary>
		public const string AppSetting_RateApp_Enabled = "AppSetting_RateApp_Enabled";
        public const string AppSetting_RateApp_Visits = "AppSetting_RateApp_Visits";
        public const string AppSetting_RateApp_VisitsCounter = "AppSetting_RateApp_VisitsCounter";
        public const string AppSetting_RateApp_CrashFree = "AppSetting_RateApp_CrashFree";
        public const string AppSetting_RateApp_LastCrashFreeCounter = "AppSetting_RateApp_LastCrashFreeCounter";

        /// <summary>
        /// The stored strings for these first four keys read TrackConsent rather than
        /// TrackingConsent, so the text differs from the constant name, and saved data depends on
        /// these exact strings.
        /// </summary>
        public const string AppSetting_TrackingConsent_Enabled = "AppSetting_TrackConsent_Enabled";
        public const string AppSetting_TrackingConsent_Visits = "AppSetting_TrackConsent_Visits";
        public const string AppSetting_TrackingConsent_VisitsCounter = "AppSetting_TrackConsent_VisitsCounter";
        public const string AppSetting_TrackingConsent_CrashFree = "AppSetting_TrackConsent_CrashFree";
        /// <summary>
        /// From this key on, the stored strings use the TrackingConsent spelling, so a text search
        /// for one spelling will not find the whole group.
        /// </summary>
        public const string AppSetting_TrackingConsent_LastCrashFreeCounter = "AppSetting_TrackingConsent_LastCrashFreeCounter";
        public const string AppSetting_TrackingConsent_Requested = "AppSetting_TrackingConsent_Requested";
        public const string AppSetting_TrackingConsent_RequestedDate = "AppSetting_TrackingConsent_RequestedDate";
        public const string AppSetting_TrackingConsent_Result = "AppSetting_TrackingConsent_Result";
        public const string AppSetting_TrackingConsent_ResultAvailable = "AppSetting_TrackingConsent_ResultAvailable";
        public const string AppSetting_TrackingConsent_AskAgain = "AppSetting_TrackingConsent_AskAgain";
        public const string AppSetting_TrackingConsent_AskAgainDays = "AppSetting_TrackingConsent_AskAgainDays";

		public const string AppSetting_AppDiagnostics_CrashFreeCounter = "AppSetting_AppDiagnostics_CrashFreeCounter";

		public const string AppSetting_Superdashboard_MainColor = "AppSetting_Superdashboard_MainColor";

        public const string AppSetting_Notifications_Enabled = "AppSetting_Notifications_Enabled";
        public const string AppSetting_Notifications_SubscriptionStatusSent = "AppSetting_Notifications_SubscriptionStatusSent";

        public const string AppSetting_AppVersion_SuggestUpdate = "AppSetting_AppVersion_SuggestUpdate";
        public const string AppSetting_AppVersion_MinAndroidVersion = "AppSetting_AppVersion_MinAndroidVersion";
        public const string AppSetting_AppVersion_MinIosVersion = "AppSetting_AppVersion_MinIosVersion";
        public const string AppSetting_AppVersion_LastSuggestedVersion = "AppSetting_AppVersion_LastSuggestedVersion";

        public const string AppSetting_Permutive_Enabled = "AppSetting_Permutive_Enabled";
        public const string AppSetting_Permutive_UserAgentEnabled = "AppSetting_Permutive_UserAgentEnabled";

        // App Constants
        public static Apps ThisApp = ConstantsBuilder.ConstantsBuilder.AppConstants.ThisApp;
        /// <summary>
        /// Each value is copied from ConstantsBuilder.AppConstants during type initialization,
        /// which reads AppInfo.PackageName, so the first use of Constants needs the package name to
        /// be available.
        /// </summary>
        public static string ManifestUrl = ConstantsBuilder.ConstantsBuilder.AppConstants.ManifestUrl;
        public static string ManifestVersionUrl = ConstantsBuilder.ConstantsBuilder.AppConstants.ManifestVersionUrl;
        public static string ManifestTestUrl = ConstantsBuilder.ConstantsBuilder.AppConstants.ManifestTestUrl;
        public static string ManifestDevUrl = ConstantsBuilder.ConstantsBuilder.AppConstants.ManifestDevUrl;
        /// <summary>
        /// Both concrete constant sets return true for all four tab flags.
        /// </summary>
        public static bool TabsNewsPageVisible = ConstantsBuilder.ConstantsBuilder.AppConstants.TabsNewsPageVisible;
        public static bool TabsSectionsPageVisible = ConstantsBuilder.ConstantsBuilder.AppConstants.TabsSectionsPageVisible;
        public static bool TabsNotificationsPageVisible = ConstantsBuilder.ConstantsBuilder.AppConstants.TabsNotificationsPageVisible;
        public static bool TabsBookmarksPageVisible = ConstantsBuilder.ConstantsBuilder.AppConstants.TabsBookmarksPageVisible;
        /// <summary>
        /// AppLinkClickedUrl is a bare host without a scheme, unlike AppLinkUrl, so the two are not
        /// interchangeable in comparisons.
        /// </summary>
        public static string App_AppId = ConstantsBuilder.ConstantsBuilder.AppConstants.AppId;
        public static string App_AppTitle = ConstantsBuilder.ConstantsBuilder.AppConstants.AppTitle;
        public static string App_AppLinkUrl = ConstantsBuilder.ConstantsBuilder.AppConstants.AppLinkUrl;
        public static string App_AppLinkTitle = ConstantsBuilder.ConstantsBuilder.AppConstants.AppLinkTitle;
        public static string App_AppLinkClickedUrl = ConstantsBuilder.ConstantsBuilder.AppConstants.AppLinkClickedUrl;
        public static string App_AppUrlScheme = ConstantsBuilder.ConstantsBuilder.AppConstants.AppUrlScheme;
        /// <summary>
        /// DatabaseFilename feeds AppDatabaseConstants.DatabasePath, so each app keeps its own
        /// SQLite file in the same folder.
        /// </summary>
        public static string DatabaseFilename = ConstantsBuilder.ConstantsBuilder.AppConstants.DatabaseFilename;
        /// <summary>
        /// In the FenraTec set this value already carries the Bearer scheme word in front of the
        /// token.
        /// </summary>
        public static string NavigaKey = ConstantsBuilder.ConstantsBuilder.AppConstants.NavigaKey;
        public static string Colors_LeadColor = ConstantsBuilder.ConstantsBuilder.AppConstants.ColorsLeadColor;
        /// <summary>
        /// Both concrete constant sets return false here.
        /// </summary>
        public static bool NotificationsInboxEnabled = ConstantsBuilder.ConstantsBuilder.AppConstants.NotificationsInboxEnabled;

        // Local Setting keys
        public static string PodcastsCurrentMediaItem = "PodcastsCurrentMediaItem";
        /// <summary>
        /// These podcast player keys are plain static fields, not consts like the setting keys
        /// above, so they are read at run time and can be reassigned.
        /// </summary>
        public static string PodcastsCurrentMediaItemDuration = "PodcastsCurrentMediaItemDuration";
        public static string PodcastsCurrentMediaItemPosition = "PodcastsCurrentMediaItemPosition";
    }
}
