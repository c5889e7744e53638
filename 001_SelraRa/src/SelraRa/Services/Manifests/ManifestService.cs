/*
 * Keeps a locally stored copy of a remote app manifest (sections, content, settings and feature
 * flags) and serves it to the rest of the app from the local database. DownloadAndSaveManifest is
 * the entry point: it wraps loadManifest, which checks connectivity, takes a process-wide lock,
 * fetches a small version document and downloads the full manifest only when the server version,
 * the installed app version or the force flag calls for it. A reload wipes the previously stored
 * rows, then writes sections, settings and the per-feature settings in sequence, and records the
 * new manifest version and app version last. The Get methods only read what the last reload saved,
 * ordered by the stored Order values. Subscribers learn about a completed reload through the
 * static ReloadEvent and about network-type failures through ManifestLoadingError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using SelraRa.Infrastructure;
using SelraRa.Infrastructure.Configuration;
using SelraRa.Framework.Extensions;
using SelraRa.Services.Rest;
using SelraRa.Services.AppLinks;
using SelraRa.Services.AppSettings;
using SelraRa.Services.Consents;
using SelraRa.Services.Notifications;
using SelraRa.Services.Subscriptions;
using SelraRa.Models.Database.Sections;
using SelraRa.Models.Database.News;
using SelraRa.Models.Database.Settings;
using SelraRa.Models.Manifest;
using SelraRa.Models.Manifest.AppVersion;
using Microsoft.AppCenter.Analytics;
using SelraRa.Services.AppDiagnostics;

namespace SelraRa.Services.Manifests
{
    /// <summary>
    /// Each instance reads and writes the shared App.Database and the app settings store, so any
    /// number of instances see the same stored manifest.
    /// </summary>
    public class ManifestService : IManifestService
    {
        private readonly IRestService restService;
        private readonly IAppLinksService appLinksService;
        private readonly IAppSettingsService appSettingsService;
        private readonly IConsentService consentService;
        private readonly INotificationsService notificationsService;
        private readonly ISubscriptionService subscriptionService;

        /// <summary>
        /// Static, so one load at a time runs across every instance in the process; created with
        /// one slot in the static constructor.
        /// </summary>
        private static SemaphoreSlim downloadManifestSemaphore;
        /// <summary>
        /// Set only after a full reload completes; it lets later non-forced loads in the same
        /// process skip the network entirely. It stays false when the server version matched and
        /// nothing was reloaded, so those later calls still fetch the version document.
        /// </summary>
        private static bool manifestLoaded;

        /// <summary>
        /// Static event raised after a reload has been saved; the sender is the instance that ran
        /// the load, and because earlier awaits use ConfigureAwait(false) it may be raised off the
        /// UI thread.
        /// </summary>
        public static event EventHandler ReloadEvent;
        /// <summary>
        /// Raised when both the first attempt and the retry fail with cancellation, or the first
        /// attempt fails with a timeout or a network exception; other exception types are not
        /// caught here and reach the caller.
        /// </summary>
        public static event EventHandler ManifestLoadingError;

        static ManifestService()
        {
            downloadManifestSemaphore = new SemaphoreSlim(1, 1);
            manifestLoaded = false;
        }

        /// <summary>
        /// Services are resolved from the Xamarin.Forms DependencyService at construction, so they
        /// must be registered before the first instance is created.
        /// </summary>
        public ManifestService()
        {
            restService = DependencyService.Resolve<IRestService>();
            appLinksService = DependencyService.Resolve<IAppLinksService>();
            appSettingsService = DependencyService.Resolve<IAppSettingsService>();
            consentService = DependencyService.Resolve<IConsentService>();
            notificationsService = DependencyService.Resolve<INotificationsService>();
            subscriptionService = DependencyService.Resolve<ISubscriptionService>();
        }

        /// <summary>
        /// Returns top-level sections and visible subsections together, as one list ordered by
        /// Order; hidden subsections are filtered out.
        /// </summary>
        public async Task<List<Section>> GetManifestSections()
        {
            // A stored version of 0 means no manifest has been saved yet, so any leftover rows are
            // ignored and an empty list is returned.
            var currentManifestVersion = await GetCurrentManifestVersion();
            if (currentManifestVersion == 0) return new List<Section>();
            return await (await App.Database.Collection<Section>()).Where(w => !w.IsHidden).OrderBy(o => o.Order).ToListAsync();
        }

        /// <summary>
        /// Unlike GetManifestSections this does not check the stored version; it returns whatever
        /// content rows exist for the exact section name, including ad rows.
        /// </summary>
        public async Task<List<SectionContent>> GetManifestContentsForSection(string section)
        {
            return await (await App.Database.Collection<SectionContent>()).Where(w => w.SectionName == section).OrderBy(o => o.Order).ToListAsync();
        }

        /// <summary>
        /// Items carry one running Order across all groups (see saveSettingsGroups), so this
        /// ordering matches the manifest's group-then-item order.
        /// </summary>
        public async Task<List<SettingsItem>> GetManifestSettingsItems()
        {
            return await (await App.Database.Collection<SettingsItem>()).OrderBy(o => o.Order).ToListAsync();
        }

        public async Task<List<SettingsGroup>> GetManifestSettingsGroups()
        {
            return await (await App.Database.Collection<SettingsGroup>()).OrderBy(o => o.Order).ToListAsync();
        }

        /// <summary>
        /// A TaskCanceledException on the first attempt gets exactly one retry; any other listed
        /// network error is reported at once without a retry.
        /// </summary>
        public async Task DownloadAndSaveManifest(bool force = false)
        {
            try
            {
                // The semaphore is released in loadManifest's finally block, so the retry below
                // can acquire it again after a cancelled first attempt.
                await loadManifest(force).ConfigureAwait(false);
            }
            catch (TaskCanceledException)
            {
                // try again if task is cancelled
                try
                {
                    // Uses the same force flag as the first attempt; if the first attempt already
                    // saved data and set manifestLoaded, a non-forced retry returns early.
                    await loadManifest(force).ConfigureAwait(false);
                }
                catch (Exception ex) when (ex is TaskCanceledException
                                        || ex is OperationCanceledException
                                        || ex is TimeoutException
                                        || ex is HttpRequestException
                                        || ex is SocketException
                                        || ex is WebException)
                {
                    // The retry's failure is tracked and reported the same way as a first-attempt
                    // failure below, so subscribers cannot tell which attempt failed.
                    AppDiagnosticsService.TrackError(ex, "Manifest", "Manifest_DownloadAndSaveManifest");
                    ManifestLoadingError?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (Exception ex) when (ex is OperationCanceledException
                                    || ex is TimeoutException
                                    || ex is HttpRequestException
                                    || ex is SocketException
                                    || ex is WebException)
            {
                // TaskCanceledException derives from OperationCanceledException but is taken by
                // the earlier catch, so this branch only sees other cancellations, timeouts and
                // network exceptions.
                AppDiagnosticsService.TrackError(ex, "Manifest", "Manifest_DownloadAndSaveManifest");
                ManifestLoadingError?.Invoke(this, EventArgs.Empty);
            }
        }

        public async Task<int> GetCurrentManifestVersion()
        {
            // Returns 0 when no manifest has been saved, which is also the value that forces a
            // reload on first run.
            return await appSettingsService.GetIntValue("AppSetting_Manifest_Version", 0);
        }

        #region Private

        /// <summary>
        /// Without internet access this returns silently, without raising ManifestLoadingError and
        /// without touching stored data.
        /// </summary>
        private async Task loadManifest(bool force = false)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                return;

            // Awaited before the manifestLoaded check so that a concurrent caller waits for a
            // running load and then sees its result instead of downloading again.
            await downloadManifestSemaphore.WaitAsync();
            try
            {
                // With force set, the download goes ahead even after a successful load in this
                // process.
                if (manifestLoaded && !force)
                    return;

                Analytics.TrackEvent("Manifest_DownloadAndSaveManifest");

                // get manifest version from server
                var manifestVersionUrl = AppConfiguration.IsLive() ? Constants.ManifestVersionUrl
                                       : (AppConfiguration.IsTest() ? Constants.ManifestTestUrl : Constants.ManifestDevUrl);
                // An empty or null response ends the load quietly; stored data and version stay as
                // they were.
                var versionResponse = await restService.GetStringAsync(manifestVersionUrl, false).ConfigureAwait(continueOnCapturedContext: false);
                if (string.IsNullOrEmpty(versionResponse))
                    return;

                // A response that cannot be deserialized is not caught here or in
                // DownloadAndSaveManifest, so the exception reaches the caller after the semaphore
                // is released.
                var manifestVersion = versionResponse.Deserialize<ManifestVersionJson>();

                // get version of saved manifest (in DB)
                var downloadedManifestVersion = await GetCurrentManifestVersion();

                // get app version
                var downloadedManifestAppVersion = await appSettingsService.GetStringValue("AppSetting_Manifest_AppVersion", "");

                // if manifest version on server differs or app was updated, download manifest and update local DB data
                if (downloadedManifestVersion != manifestVersion.Version ||
                    downloadedManifestAppVersion != (VersionTracking.CurrentVersion + "|" + VersionTracking.CurrentBuild) || force)
                {
                    // Reload happens when any one holds: server version differs from stored (for
                    // example 12 stored, 13 on the server), the stored "version|build" string
                    // differs from the installed one (for example "2.1|40" after updating to
                    // "2.2|41"), or force is set.
                    Analytics.TrackEvent("Manifest_DownloadAndSaveManifest_Reload");

                    // get manifest
                    var manifestUrl = AppConfiguration.IsLive() ? Constants.ManifestUrl
                                    : (AppConfiguration.IsTest() ? Constants.ManifestTestUrl : Constants.ManifestDevUrl);
                    // An empty or null manifest response returns before cleanOldData, so the
                    // previously stored manifest stays intact.
                    var manifestResponse = await restService.GetStringAsync(manifestUrl, false).ConfigureAwait(continueOnCapturedContext: false);
                    if (string.IsNullOrEmpty(manifestResponse))
                        return;

                    // Everything after this point replaces stored data; cleanOldData must run
                    // before the saves because the saves only insert rows and never update
                    // existing ones.
                    var manifest = manifestResponse.Deserialize<ManifestJson>();

                    // clean old data
                    await cleanOldData();

                    // save new data from manifest
                    await saveSections(manifest);
                    // The save steps run one after another; if one throws, the steps before it
                    // have already written their data while the version keys below are not
                    // updated, so the next call sees an old version and reloads again.
                    await saveSettingsGroups(manifest);
                    await saveNotificationsCategories(manifest);
                    await saveOneTrustSettings(manifest);
                    await saveSubscriptionsSettings(manifest);
                    await saveRateAppSettings(manifest);
                    await saveSuperdashboardSettings(manifest);
                    await saveAppVersionSettings(manifest);
                    await saveTrackConsentSettings(manifest);
                    // The only synchronous save step, as it writes to Preferences only.
                    savePermutiveSettings(manifest);

                    // update version of saved manifest (in DB)
                    await appSettingsService.SetIntValue("AppSetting_Manifest_Version", manifest.Version);
                    // Written only after every save has finished, so a stored version always
                    // refers to a fully written manifest; the "version|build" format must match
                    // the comparison above.
                    await appSettingsService.SetStringValue("AppSetting_Manifest_AppVersion", VersionTracking.CurrentVersion + "|" + VersionTracking.CurrentBuild);

                    // saving manifest is successful
                    manifestLoaded = true;

                    // Raised only on a completed reload, not when the server version already
                    // matched.
                    ReloadEvent?.Invoke(this, EventArgs.Empty);
                }
            }
            finally
            {
                // Released in finally so early returns and exceptions never leave the lock held,
                // which would block every later load in the process.
                downloadManifestSemaphore.Release();
            }
        }

        /// <summary>
        /// Clears all rows the save steps recreate, plus cached news, so no entries from the
        /// previous manifest survive a reload.
        /// </summary>
        private async Task cleanOldData()
        {
            // App links are unregistered here because saveSections registers them again for every
            // section that qualifies.
            await appLinksService.UnregisterAllAppLinks();

            await App.Database.DeleteAllEntitiesAsync<Models.Database.Settings.Manifest>();

            // delete existing saved section for reload
            await App.Database.DeleteAllEntitiesAsync<Section>();
            await App.Database.DeleteAllEntitiesAsync<SectionContent>();

            // delete existing saved settings for reload
            await App.Database.DeleteAllEntitiesAsync<SettingsGroup>();
            await App.Database.DeleteAllEntitiesAsync<SettingsItem>();

            // News items in the "bookmarks" and "notifications" sections are kept across reloads;
            // all other news items and every news group are deleted.
            await (await App.Database.Collection<NewsItem>()).Where(w => w.SectionName != "bookmarks" && w.SectionName != "notifications").DeleteAsync();
            await App.Database.DeleteAllEntitiesAsync<NewsGroup>();
        }

        private async Task saveSections(ManifestJson manifest)
        {
            var adsEnabled = false;
            // Ad content is kept only when ads are enabled and at least one slot is defined;
            // otherwise every content entry whose type starts with "ads_" is skipped.
            if (manifest.Ads != null && manifest.Ads.Enabled && manifest.Ads.Slots != null && manifest.Ads.Slots.Count > 0)
                adsEnabled = true;

            // add sections to DB
            var sectionOrder = 0;
            // Top-level sections get Order 0, 1, 2 in manifest order; subsections restart their
            // own count from 0, and hidden subsections get no Order value.
            foreach (var section in manifest.Sections)
            {
                var settingsSection = new Section()
                {
                    Order = sectionOrder++,
                    Name = section.Name,
                    Title = section.Title,
                    Color = section.Color,
                    Url = section.Url,
                    Type = section.Type,
                    IsPremium = section.IsPremium,
                    IsPremiumBadge = section.IsPremiumBadge,
                    ParentSectionName = null,
                    ParentSectionTitle = null
                };
                // Saved before link registration, so a failed registration never prevents the
                // section row from being stored.
                await App.Database.SaveEntityAsync(settingsSection);

                // register for delegate links
                // does not need for cutsom section (eg. pins)
                if (string.IsNullOrEmpty(settingsSection.Type))
                {
                    // Only sections with an empty Type get an app link; registration errors are
                    // swallowed so one bad URL does not stop the rest of the manifest from saving.
                    try
                    {
                        await appLinksService.RegisterAppLinkAndSaveInDb(settingsSection.Url, settingsSection.Title, settingsSection.ParentSectionTitle);
                    }
                    catch
                    {
                    }
                }

                // add section content to DB
                var sectionContentOrder = 0;
                // Content Order restarts at 0 for each section and is stored against the section
                // Name, which GetManifestContentsForSection uses as its key.
                foreach (var content in section.Content)
                {
                    // A content entry with a null Type would throw on StartsWith here, ending the
                    // reload.
                    if (!content.Type.StartsWith("ads_") || adsEnabled)
                    {
                        var settingsSectionContent = new SectionContent()
                        {
                            Order = sectionContentOrder++,
                            SectionName = section.Name,
                            Title = content.Title,
                            Link = content.Link,
                            Color = content.Color ?? section.Color,
                            Type = content.Type,
                            ApiUrl = content.ApiUrl,
                            Count = content.Count,
                            PhoneImage = content.PhoneImage,
                            TabletImage = content.TabletImage
                        };

                        // if type is ad, set ad unit path and targeting
                        if (content.Type.StartsWith("ads_"))
                        {
                            // The content's Link holds the slot name; lookup uses the first slot
                            // with that name.
                            var adSlot = manifest.Ads.Slots.Where(w => w.Name == content.Link).FirstOrDefault();
                            // unknown ad slot
                            if (adSlot == null) continue;

                            // The Order counter was already incremented in the initializer, so a
                            // skipped unknown slot leaves a gap in Order; for example contents A,
                            // unknown ad, B get Orders 0 and 2.
                            settingsSectionContent.AdUnitPath = adSlot.UnitPath;
                            settingsSectionContent.AdSize = adSlot.Size;
                            settingsSectionContent.AdTargeting = content.AdTargeting;
                            settingsSectionContent.AdTargetingGlobal = adSlot.Targeting;
                            // Targeting is kept at three levels: the content entry, the global
                            // slot and the owning section, each stored separately for the consumer
                            // to combine.
                            settingsSectionContent.AdTargetingSection = section.Ads?.Targeting;
                        }

                        await App.Database.SaveEntityAsync(settingsSectionContent);
                    }
                }

                // add subsection to DB
                if (section.Subsections != null)
                {
                    // Subsections are stored as Section rows with ParentSectionName set, so they
                    // appear in the same table as top-level sections.
                    var subsectionOrder = 0;
                    foreach (var subsection in section.Subsections)
                    {
                        // Color falls back one level: a subsection without its own color takes the
                        // parent section's color.
                        var settingsSubsection = new Section()
                        {
                            Order = subsectionOrder++,
                            Name = subsection.Name,
                            Title = subsection.Title,
                            // use parent section color if subsection section color is not set
                            Color = subsection.Color ?? section.Color,
                            Url = subsection.Url,
                            Type = subsection.Type,
                            IsPremium = subsection.IsPremium,
                            IsPremiumBadge = subsection.IsPremiumBadge,
                            ParentSectionName = section.Name,
                            ParentSectionTitle = section.Title
                        };
                        // The same link-registration rule as for top-level sections applies, with
                        // the parent section's title passed along.
                        await App.Database.SaveEntityAsync(settingsSubsection);

                        // register for delegate links
                        // does not need for cutsom section (eg. pins)
                        if (string.IsNullOrEmpty(settingsSubsection.Type))
                        {
                            try
                            {
                                await appLinksService.RegisterAppLinkAndSaveInDb(settingsSubsection.Url, settingsSubsection.Title, settingsSubsection.ParentSectionTitle);
                            }
                            catch
                            {
                            }
                        }

                        // add subsection content to DB
                        var subsectionContentOrder = 0;
                        // Content color falls back through two levels; for example content null,
                        // subsection null and section "#C00" gives "#C00".
                        foreach (var content in subsection.Content)
                        {
                            if (!content.Type.StartsWith("ads_") || adsEnabled)
                            {
                                var settingsSectionContent = new SectionContent()
                                {
                                    Order = subsectionContentOrder++,
                                    SectionName = subsection.Name,
                                    Title = content.Title,
                                    Link = content.Link,
                                    // use parent subsection or parent subsection section color if subsection content color is not set
                                    Color = content.Color ?? subsection.Color ?? section.Color,
                                    Type = content.Type,
                                    ApiUrl = content.ApiUrl,
                                    Count = content.Count,
                                    PhoneImage = content.PhoneImage,
                                    TabletImage = content.TabletImage
                                };

                                // if type is ad, set ad unit path and targeting
                                if (content.Type.StartsWith("ads_"))
                                {
                                    // Subsection ad content uses the same slot lookup and skip
                                    // rule as top-level content.
                                    var adSlot = manifest.Ads.Slots.Where(w => w.Name == content.Link).FirstOrDefault();
                                    // unknown ad slot
                                    if (adSlot == null) continue;

                                    settingsSectionContent.AdUnitPath = adSlot.UnitPath;
                                    settingsSectionContent.AdSize = adSlot.Size;
                                    settingsSectionContent.AdTargeting = content.AdTargeting;
                                    settingsSectionContent.AdTargetingGlobal = adSlot.Targeting;
                                    settingsSectionContent.AdTargetingSection = section.Ads?.Targeting;
                                    // Subsection ad content additionally stores the subsection's
                                    // own targeting alongside the section-level targeting.
                                    settingsSectionContent.AdTargetingSubsection = subsection.Ads?.Targeting;
                                }

                                await App.Database.SaveEntityAsync(settingsSectionContent);
                            }
                        }
                    }
                }

                // add hiddenSubsection to DB
                if (section.HiddenSubsections != null)
                {
                    // Hidden subsections are stored and registered for app links like visible ones
                    // but carry IsHidden, which GetManifestSections filters out.
                    foreach (var subsection in section.HiddenSubsections)
                    {
                        // No Order is assigned here, so every hidden subsection has the default
                        // Order value.
                        var settingsSubsection = new Section()
                        {
                            Name = subsection.Name,
                            Title = subsection.Title,
                            // use parent section color if subsection section color is not set
                            Color = subsection.Color ?? section.Color,
                            Url = subsection.Url,
                            Type = subsection.Type,
                            IsPremium = subsection.IsPremium,
                            IsPremiumBadge = subsection.IsPremiumBadge,
                            IsHidden = true,
                            ParentSectionName = section.Name,
                            ParentSectionTitle = section.Title
                        };
                        await App.Database.SaveEntityAsync(settingsSubsection);

                        // register for delegate links
                        // does not need for cutsom section (eg. pins)
                        if (string.IsNullOrEmpty(settingsSubsection.Type))
                        {
                            try
                            {
                                await appLinksService.RegisterAppLinkAndSaveInDb(settingsSubsection.Url, settingsSubsection.Title, settingsSubsection.ParentSectionTitle);
                            }
                            catch
                            {
                            }
                        }

                        // add subsection content to DB
                        var subsectionContentOrder = 0;
                        // Content of hidden subsections is saved just like visible content, so it
                        // can still be read by section name.
                        foreach (var content in subsection.Content)
                        {
                            if (!content.Type.StartsWith("ads_") || adsEnabled)
                            {
                                var settingsSectionContent = new SectionContent()
                                {
                                    Order = subsectionContentOrder++,
                                    SectionName = subsection.Name,
                                    Title = content.Title,
                                    Link = content.Link,
                                    // use parent subsection or parent subsection section color if subsection content color is not set
                                    Color = content.Color ?? subsection.Color ?? section.Color,
                                    Type = content.Type,
                                    ApiUrl = content.ApiUrl,
                                    Count = content.Count,
                                    PhoneImage = content.PhoneImage,
                                    TabletImage = content.TabletImage
                                };

                                // if type is ad, set ad unit path and targeting
                                if (content.Type.StartsWith("ads_"))
                                {
                                    // Identical slot lookup, skip and targeting rules as for
                                    // visible subsections.
                                    var adSlot = manifest.Ads.Slots.Where(w => w.Name == content.Link).FirstOrDefault();
                                    // unknown ad slot
                                    if (adSlot == null) continue;

                                    settingsSectionContent.AdUnitPath = adSlot.UnitPath;
                                    settingsSectionContent.AdSize = adSlot.Size;
                                    settingsSectionContent.AdTargeting = content.AdTargeting;
                                    settingsSectionContent.AdTargetingGlobal = adSlot.Targeting;
                                    settingsSectionContent.AdTargetingSection = section.Ads?.Targeting;
                                    settingsSectionContent.AdTargetingSubsection = subsection.Ads?.Targeting;
                                }

                                await App.Database.SaveEntityAsync(settingsSectionContent);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Group Order restarts per call, while item Order is one running count across all groups.
        /// </summary>
        private async Task saveSettingsGroups(ManifestJson manifest)
        {
            var settingsGroupOrder = 0;
            // Not reset per group: with groups of 2 and 3 items, the items get Orders 0 to 4,
            // which keeps the global sort in GetManifestSettingsItems in manifest order.
            var settingsItemOrder = 0;

            // add settings to DB
            foreach (var group in manifest.Settings)
            {
                var settingsGroup = new SettingsGroup()
                {
                    Order = settingsGroupOrder++,
                    GroupName = group.Name,
                    GroupTitle = group.Title
                };
                await App.Database.SaveEntityAsync<SettingsGroup>(settingsGroup);

                // Each item also stores its group's name and title, so items can be grouped
                // without joining on SettingsGroup.
                foreach (var item in group.Items)
                {
                    var settingsItem = new SettingsItem()
                    {
                        Order = settingsItemOrder++,
                        GroupName = group.Name,
                        GroupTitle = group.Title,
                        Type = item.Type,
                        Name = item.Name,
                        Title = item.Title,
                        Html = item.Html,
                        Url = item.Url
                    };
                    await App.Database.SaveEntityAsync(settingsItem);
                }
            }
        }

        private async Task saveNotificationsCategories(ManifestJson manifest)
        {
            // Passes null when the manifest has no notifications block; handling of null is left
            // to the notifications service.
            await notificationsService.LoadNotificationCategories(manifest.Notifications?.Categories);
        }

        private async Task saveOneTrustSettings(ManifestJson manifest)
        {
            // Missing OneTrust settings disable it rather than leave the previous value in place.
            await appSettingsService.SetBoolValue("AppSetting_OneTrust_Enabled", manifest.OneTrust?.Enabled ?? false);
            // The previous API version is read before it is overwritten, defaulting to "6.7.0"
            // when none was stored.
            var oldOneTrustVerison = await appSettingsService.GetStringValue("AppSetting_OneTrust_ApiVersion", "6.7.0");
            var newOneTrustVerision = "";
            // On platforms other than iOS and Android, and when the manifest has no version for
            // the platform, an empty string is stored.
            if (Device.RuntimePlatform == "iOS") newOneTrustVerision = manifest.OneTrust?.ApiVersion?.iOS ?? "";
            else if (Device.RuntimePlatform == "Android") newOneTrustVerision = manifest.OneTrust?.ApiVersion?.Android ?? "";
            await appSettingsService.SetStringValue("AppSetting_OneTrust_ApiVersion", newOneTrustVerision);
            // The previous reconsent number is read first so an increase can be detected after the
            // new value is saved.
            var oldReconsentNumber = await appSettingsService.GetIntValue("AppSetting_OneTrust_ReconsentNumber", 0);
            await appSettingsService.SetIntValue("AppSetting_OneTrust_ReconsentNumber", manifest.OneTrust?.ReconsentNumber ?? 0);

            // The library reload flag is true when the API version string changed or the reconsent
            // number grew, for example 2 stored and 3 in the manifest; a lower number does not
            // trigger it.
            await consentService.ReloadConsentLibrary(oldOneTrustVerison != newOneTrustVerision || oldReconsentNumber < (manifest.OneTrust?.ReconsentNumber ?? 0));
        }

        private async Task saveSubscriptionsSettings(ManifestJson manifest)
        {
            // "naviga" is the fallback both when no type is stored and when an empty string is
            // stored, matching the default used when the manifest has no type.
            var oldLoginType = await appSettingsService.GetStringValue("AppSetting_Subscriptions_Type", "naviga");
            oldLoginType = string.IsNullOrEmpty(oldLoginType) ? "naviga" : oldLoginType;
            // Read before the new value is written, so the comparison at the end uses the previous
            // relogin number.
            var oldReloginNumber = await appSettingsService.GetIntValue("AppSetting_Subscriptions_ReloginNumber", 0);
            await appSettingsService.SetIntValue("AppSetting_Subscriptions_ReloginNumber", manifest.Subscription?.ReloginNumber ?? 0);
            Preferences.Set("AppSetting_Subscriptions_Enabled", manifest.Subscription?.Enabled ?? false); // required for static use in app start
            await appSettingsService.SetBoolValue("AppSetting_Subscriptions_Enabled", manifest.Subscription?.Enabled ?? false);
            await appSettingsService.SetStringValue("AppSetting_Subscriptions_Type", manifest.Subscription?.Type ?? "naviga");
            // Visit-counter defaults are 5 visits per 1 "day" when the manifest leaves them out.
            await appSettingsService.SetIntValue("AppSetting_Subscriptions_VisitsCounter_Visits", manifest.Subscription?.VisitsCounter?.Visits ?? 5);
            await appSettingsService.SetStringValue("AppSetting_Subscriptions_VisitsCounter_SpanUnit", manifest.Subscription?.VisitsCounter?.SpanUnit ?? "day");
            await appSettingsService.SetIntValue("AppSetting_Subscriptions_VisitsCounter_SpanValue", manifest.Subscription?.VisitsCounter?.SpanValue ?? 1);
            await appSettingsService.SetStringValue("AppSetting_Subscriptions_VisitsCounter_SubscribeUrlAndroid", manifest.Subscription?.VisitsCounter?.SubscribeUrlAndroid ?? "");
            await appSettingsService.SetStringValue("AppSetting_Subscriptions_VisitsCounter_SubscribeUrlIos", manifest.Subscription?.VisitsCounter?.SubscribeUrlIos ?? "");

            // naviga settings
            await appSettingsService.SetStringValue("AppSetting_Subscriptions_NavigaApi_Url", manifest.Subscription?.Naviga?.Url ?? "");
            await appSettingsService.SetStringValue("AppSetting_Subscriptions_NavigaApi_MediaGroupCode", manifest.Subscription?.Naviga?.MediaGroupCode ?? "");
            await appSettingsService.SetStringValue("AppSetting_Subscriptions_NavigaApi_ClientCode", manifest.Subscription?.Naviga?.ClientCode ?? "");
            await appSettingsService.SetStringValue("AppSetting_Subscriptions_NavigaApi_PaperCode", manifest.Subscription?.Naviga?.PaperCode ?? "");
            await appSettingsService.SetStringValue("AppSetting_Subscriptions_NavigaApi_SourceSystem", manifest.Subscription?.Naviga?.SourceSystem ?? "");
            await appSettingsService.SetStringValue("AppSetting_Subscriptions_NavigaApi_EntitlementCode", manifest.Subscription?.Naviga?.EntitlementCode ?? "");

            //auth0 settings
            await appSettingsService.SetStringValue("AppSetting_Subscriptions_Auth0_Domain", manifest.Subscription?.Auth0?.Domain ?? "");
            // iOS gets the iOS client id; every other platform, not only Android, gets the Android
            // client id.
            await appSettingsService.SetStringValue("AppSetting_Subscriptions_Auth0_ClientId", Device.RuntimePlatform == "iOS" ? manifest.Subscription?.Auth0?.IosClientId ?? "" : manifest.Subscription?.Auth0?.AndroidClientId ?? "");

            // The reload flag is true when the login type changes (for example "naviga" to
            // "auth0") or the relogin number increases; the previous type is passed so the service
            // can act on the switch.
            await subscriptionService.LoadSubscriptionSettings(oldLoginType != (manifest.Subscription?.Type ?? "naviga") || oldReloginNumber < (manifest.Subscription?.ReloginNumber ?? 0), oldLoginType);
        }

        private async Task saveRateAppSettings(ManifestJson manifest)
        {
            await appSettingsService.SetBoolValue("AppSetting_RateApp_Enabled", manifest.RateApp?.Enabled ?? false);
            // Defaults when the manifest has no rate-app block: disabled, 10 visits and a
            // crash-free value of 5.
            await appSettingsService.SetIntValue("AppSetting_RateApp_Visits", manifest.RateApp?.Visits ?? 10);
            await appSettingsService.SetIntValue("AppSetting_RateApp_CrashFree", manifest.RateApp?.CrashFree ?? 5);
        }

        private async Task saveSuperdashboardSettings(ManifestJson manifest)
        {
            // The main color falls back to "#2F4858" when the manifest gives none.
            await appSettingsService.SetStringValue("AppSetting_Superdashboard_MainColor", manifest.Superdashboard?.MainColor ?? "#2F4858");
        }

        private async Task saveAppVersionSettings(ManifestJson manifest)
        {
            // Missing values turn off the update suggestion and clear both minimum versions.
            await appSettingsService.SetBoolValue("AppSetting_AppVersion_SuggestUpdate", manifest.AppVersion?.SuggestUpdate ?? false);
            await appSettingsService.SetStringValue("AppSetting_AppVersion_MinAndroidVersion", manifest.AppVersion?.MinAndroidVersion ?? "");
            await appSettingsService.SetStringValue("AppSetting_AppVersion_MinIosVersion", manifest.AppVersion?.MinIosVersion ?? "");
        }

        private async Task saveTrackConsentSettings(ManifestJson manifest)
        {
            // Only iOS takes tracking-consent values from the manifest.
            if (Device.RuntimePlatform == "iOS")
            {
                await appSettingsService.SetBoolValue("AppSetting_TrackConsent_Enabled", manifest.TrackingConsent?.Enabled ?? false);
                await appSettingsService.SetBoolValue("AppSetting_TrackingConsent_AskAgain", manifest.TrackingConsent?.AskAgain ?? false);
                await appSettingsService.SetIntValue("AppSetting_TrackingConsent_AskAgainDays", manifest.TrackingConsent?.AskAgainDays ?? 30);
            }
            else
            {
                // Elsewhere tracking consent is always stored as disabled, and the ask-again keys
                // are left as they were.
                await appSettingsService.SetBoolValue("AppSetting_TrackConsent_Enabled", false);
            }
        }

        /// <summary>
        /// Both flags default to false when the manifest has no Permutive block.
        /// </summary>
        private void savePermutiveSettings(ManifestJson manifest)
        {
            Preferences.Set("AppSetting_Permutive_Enabled", manifest.Permutive?.Enabled ?? false); // required for static use in app start
            Preferences.Set("AppSetting_Permutive_UserAgentEnabled", manifest.Permutive?.UserAgentEnabled ?? false); // required for static use in app start
        }

        #endregion
    }
}
