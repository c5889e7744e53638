/*
 * Declares the per-app values a build reads through getters only. These are which entry of the
 * nested Apps enum is running, manifest addresses for normal, version, test and dev use, and the
 * database file name. It also covers the lead color as a string, four tab-visibility flags, app
 * link and URL-scheme strings, and an inbox flag.
 */
namespace SelraRa.Infrastructure.ConstantsBuilder
{
    public interface IAppConstants
    {
        public enum Apps { FenraTec, ValleVo }

        Apps ThisApp { get; }
        string ManifestUrl { get; }
        string ManifestVersionUrl { get; }
        string ManifestTestUrl { get; }
        string ManifestDevUrl { get; }
        string DatabaseFilename { get; }
        string ColorsLeadColor { get; }
        bool TabsNewsPageVisible { get; }
        bool TabsSectionsPageVisible { get; }
        bool TabsNotificationsPageVisible { get; }
        bool TabsBookmarksPageVisible { get; }
        string AppId { get; }
        string AppTitle { get; }
        string AppLinkUrl { get; }
        string AppLinkTitle { get; }
        string AppLinkClickedUrl { get; }
        string AppUrlScheme { get; }
        string NavigaKey { get; }
        bool NotificationsInboxEnabled { get; }
    }
}
