/*
 * Supplies the ValleVo app's fixed values for every IAppConstants property, each getter returning
 * a literal. ConstantsBuilder picks this set only when the package name starts with ie.vallevo.,
 * so any other package gets the FenraTec values instead.
 */
namespace SelraRa.Infrastructure.ConstantsBuilder
{
    public class AppValleVoConstants : IAppConstants
    {
        public IAppConstants.Apps ThisApp { get { return IAppConstants.Apps.ValleVo; } }
        /// <summary>
        /// These follow the same layout as the FenraTec set but use the el folder and el_ file
        /// names.
        /// </summary>
        public string ManifestUrl { get { return "https://appconfig.newsdesk.example/el/el_manifest.json"; } }
        public string ManifestVersionUrl { get { return "https://appconfig.newsdesk.example/el/el_manifest_version.json"; } }
        public string ManifestTestUrl { get { return "https://appconfig.newsdesk.example/el/el_manifest_test.json"; } }
        public string ManifestDevUrl { get { return "https://appconfig.newsdesk.example/el/el_manifest_dev.json"; } }
        public string DatabaseFilename { get { return "ValleVoAppDb.db3"; } }
        /// <summary>
        /// This hex colour is lowercase while the FenraTec colour is uppercase, so comparing colour
        /// strings as text would see the difference.
        /// </summary>
        public string ColorsLeadColor { get { return "#d8232a"; } }
        public bool TabsNewsPageVisible { get { return true; } }
        public bool TabsSectionsPageVisible { get { return true; } }
        public bool TabsNotificationsPageVisible { get { return true; } }
        public bool TabsBookmarksPageVisible { get { return true; } }
        public string AppId { get { return "YOUR_APP_STORE_ID"; } }
        public string AppTitle { get { return "ValleVo"; } }
        public string AppLinkUrl { get { return "https://www.vallevo.example"; } }
        public string AppLinkTitle { get { return "ValleVo.example"; } }
        public string AppLinkClickedUrl { get { return "vallevo.example"; } }
        public string AppUrlScheme { get { return "vallevo"; } }
        /// <summary>
        /// The FenraTec set returns a Bearer value here.
        /// </summary>
        public string NavigaKey { get { return ""; } }
        public bool NotificationsInboxEnabled { get { return false; } }
    }
}
