/*
 * Manages the platform's app-link index through Xamarin.Forms Application.AppLinks, and does so
 * only while the static AppLinksAvailable flag is set; every public method returns early
 * otherwise. RegisterAppLink publishes an active entry and hands it back, and the caller can later
 * pass it to MakeAppLinkInactive or UnregisterAppLink. RegisterAppLinkAndSaveInDb publishes an
 * inactive entry under the app's link prefix and also stores its URL in the database.
 * UnregisterAllAppLinks walks that stored list to deregister each link, then empties the table.
 */
using System;
using System.Threading.Tasks;
using SelraRa.Infrastructure;
using SelraRa.Services.AppDiagnostics;
using Xamarin.Forms;

namespace SelraRa.Services.AppLinks
{
    public class AppLinksService : IAppLinksService
    {
        /// <summary>
        /// The static constructor sets this once, but the field is public and writable, so other
        /// code can switch every method of this service on or off at runtime.
        /// </summary>
        public static bool AppLinksAvailable;
        
        static AppLinksService()
        {
            // True only when running on iOS; on every other platform the service does nothing.
            AppLinksAvailable = (Device.RuntimePlatform == Device.iOS);
        }

        public AppLinkEntry RegisterAppLink(string url, string title, string description)
        {
            if (!AppLinksAvailable)
            {
                return null;
            }
            
            // Both url and title must be non-empty; otherwise nothing is registered and null is
            // returned, just as when links are unavailable.
            if (!string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(title))
            {
                AppLinkEntry result = new AppLinkEntry
                {
                    AppLinkUri = new Uri(url),
                    Title = title,
                    Description = description,
                    IsLinkActive = true
                };
                Application.Current.AppLinks.RegisterLink(result);
                return result;
            }

            return null;
        }
        
        public async Task RegisterAppLinkAndSaveInDb(string url, string title, string parentTitle)
        {
            if (!AppLinksAvailable)
            {
                return;
            }
            
            if (!string.IsNullOrEmpty(url))
            {
                // Callers pass a relative path. The full prefixed URL is both registered and
                // stored, so UnregisterAllAppLinks can rebuild the same Uri from the database row.
                url = Constants.App_AppLinkUrl + url;
                
                // With parentTitle "News" and title "Sport" the entry title becomes "News /
                // Sport"; with an empty parentTitle it is just "Sport".
                var newLink = new AppLinkEntry
                {
                    AppLinkUri = new Uri(url),
                    Title = (string.IsNullOrEmpty(parentTitle) ? "" : parentTitle + " / ") + title,
                    Description = "Show latest " + Constants.App_AppLinkTitle + " " + title + " articles"
                };
                // Registered inactive, unlike the active entries that RegisterAppLink creates.
                newLink.IsLinkActive = false;
                Application.Current.AppLinks.RegisterLink(newLink);
                
                var newAppLink = new Models.Database.AppLinks.AppLink
                {
                    Url = url
                };
                // RegisterAppLink stores nothing in the database, so only links added here are
                // reached by UnregisterAllAppLinks.
                await App.Database.SaveEntityAsync(newAppLink);
            }
        }

        public void MakeAppLinkInactive(AppLinkEntry appLink)
        {
            if (!AppLinksAvailable)
            {
                return;
            }
            
            if (appLink != null)
            {
                // Registering the same entry again with the flag cleared is how the change reaches
                // the platform index.
                appLink.IsLinkActive = false;
                Application.Current.AppLinks.RegisterLink(appLink);
            }
        }

        public void UnregisterAppLink(AppLinkEntry appLink)
        {
            if (!AppLinksAvailable)
            {
                return;
            }
            
            if (appLink != null)
            {
                try
                {
                    // A failure is logged rather than thrown, so callers do not need their own
                    // guard.
                    Application.Current.AppLinks?.DeregisterLink(appLink);
                }
                catch (Exception exc)
                {
                    AppDiagnosticsService.TrackError(exc, "AppLinks", "AppLinks_UnregisterAppLink");
                }
            }
        }

        public async Task UnregisterAllAppLinks()
        {
            if (!AppLinksAvailable)
            {
                return;
            }
            
            var appLinks = await (await App.Database.Collection<Models.Database.AppLinks.AppLink>()).ToListAsync();
            foreach (var appLink in appLinks)
            {
                try
                {
                    // Deregisters by URI rather than by entry, because only the URL string was
                    // stored. Only ArgumentException is caught and logged, so one such failure
                    // does not stop the loop; any other exception leaves the method before the
                    // rows are deleted.
                    Application.Current.AppLinks.DeregisterLink(new Uri(appLink.Url));
                }
                catch (ArgumentException exc)
                {
                    AppDiagnosticsService.TrackError(exc, "AppLinks", "AppLinks_UnregisterAllAppLinks");
                }
            }
            
            // Rows are removed only after the loop finishes, and this includes rows whose
            // deregistration raised an ArgumentException.
            await App.Database.DeleteAllEntitiesAsync<Models.Database.AppLinks.AppLink>();
        }
    }
}
