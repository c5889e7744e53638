/*
 * Supplies the FenraTec app's fixed values for every IAppConstants property. Each getter returns a
 * literal, so instances hold no state and any two are interchangeable. ConstantsBuilder creates
 * this set whenever the package name does not start with the ValleVo prefix, so it is the fallback
 * for every other package.
 */
namespace SelraRa.Infrastructure.ConstantsBuilder
{
    public class AppFenraTecConstants : IAppConstants
    {
        public IAppConstants.Apps ThisApp { get { return IAppConstants.Apps.FenraTec; } }
        /// <summary>
        /// The live, version, test and dev manifest URLs share one ie folder and differ only in the
        /// suffix of the file name.
        /// </summary>
        public string ManifestUrl { get { return "https://appconfig.newsdesk.example/ie/ie_manifest.json"; } }
        public string ManifestVersionUrl { get { return "https://appconfig.newsdesk.example/ie/ie_manifest_version.json"; } }
        public string ManifestTestUrl { get { return "https://appconfig.newsdesk.example/ie/ie_manifest_test.json"; } }
        public string ManifestDevUrl { get { return "https://appconfig.newsdesk.example/ie/ie_manifest_dev.json"; } }
        public string DatabaseFilename { get { return "FenraTecAppDb.db3"; } }
        public string ColorsLeadColor { get { return "#F15821"; } }
        public bool TabsNewsPageVisible { get { return true; } }
        public bool TabsSectionsPageVisible { get { return true; } }
        public bool TabsNotificationsPageVisible { get { return true; } }
        public bool TabsBookmarksPageVisible { get { return true; } }
        public string AppId { get { return "YOUR_APP_STORE_ID"; } }
        public string AppTitle { get { return "Irish Beldavo"; } }
        public string AppLinkUrl { get { return "https://www.fenratec.example"; } }
        public string AppLinkTitle { get { return "FenraTec.example"; } }
        public string AppLinkClickedUrl { get { return "fenratec.example"; } }
        public string AppUrlScheme { get { return "irish-beldavo"; } }
        /// <summary>
        /// The returned text has the form of an HTTP Authorization header value, with the Bearer
        /// scheme word in front of the token.
        /// </summary>
        public string NavigaKey { get { return "Bearer YOUR_NAVIGA_API_TOKEN"; } }
        public bool NotificationsInboxEnabled { get { return false; } }
    }
}
