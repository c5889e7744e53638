/*
 * Exercises the settings area in two ways. One class uses a host session that types UI commands
 * and reads the screen along with the host's side-effect lines such as [push], [clipboard],
 * [email], [store] and [toast]. A fixture-bound class calls the diagnostics, settings and rate-app
 * services directly on the UI thread. The host tests cover the manifest-driven rows and their web
 * pages, notification categories and their push tags, the app info page reached by tapping the
 * version row twice, and the errors page fed by a broken podcast feed. The rules tests write each
 * counter into app settings before calling a service, because the services read them from there
 * and the fixture's app state is shared across the collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SelraRa.Models.Database.AppDiagnostics;
using SelraRa.Services.AppDiagnostics;
using SelraRa.Services.AppSettings;
using SelraRa.Services.ExperimentalFlags;
using SelraRa.Services.RateApp;
using Xamarin.Forms;
using Xunit;

namespace SelraRa.Tests
{
    /// <summary>Settings from the host: the settings page, web pages, notifications, rate app, app info and its errors page.</summary>
    public class SettingsTests
    {
        [Fact]
        public void SettingsListsTheManifestGroupsAndOpensTheirWebPages()
        {
            using var host = HostSession.Started();
            host.Type("tap SettingsUserIcon");
            var screen = host.Screen();
            // Group headings appear in capitals, each item carries the » marker, and the version
            // row shows the name, version and build.
            foreach (var row in new[] { "» Sign in", "PRIVACY", "» Manage my consents", "FEEDBACK", "» Rate this app", "ABOUT", "» Terms and conditions", "» Contact us", "SelraRa 1.0.0 (1)" })
                Assert.Contains(row, screen);

            host.Type("tap Terms and conditions");
            // The wait is on the page body, so the web content has loaded before the page title is
            // checked.
            Assert.Contains("SettingsWebViewPage: Terms and conditions", host.WaitForScreen("Use of this app is subject to these terms."));
            host.Type("back");
            host.Type("tap Contact us");
            host.WaitForScreen("Write to the newsroom");
            // Tapping the contact address inside the web page is reported by the host as an email
            // to that address.
            Assert.Contains("[email] to newsroom@fenratec.example", host.Type("tap newsroom@fenratec.example"));
            host.Type("back");
            // Rate this app opens the store's review page for the app id, which the host logs as a
            // store line.
            Assert.Contains("[store] review page ie.fenratec.app", host.Type("tap Rate this app"));
        }

        [Fact]
        public void NotificationCategoriesToggleTheirPushTagFromSettingsAndTheFeed()
        {
            using var host = HostSession.Started();
            // With notifications off at the device level, the page shows the prompt to turn them
            // on instead of the category switches.
            host.Type("notifications off");
            host.Type("tap SettingsUserIcon");
            host.Type("tap Push Notifications");
            var screen = host.Screen();
            Assert.Contains("Turn on notifications", screen);
            // The host reports that nothing matches, so the switches are not on screen while
            // notifications are off.
            Assert.Contains("nothing on screen matches", host.Type("tap Switch 3"));
            host.Type("notifications on");
            // The page is left and reopened so it is rebuilt with notifications on.
            host.Type("back");
            host.Type("tap Push Notifications");
            screen = host.Screen();
            Assert.DoesNotContain("Turn on notifications", screen);
            Assert.Contains("Breaking news", screen);
            // Turning a category on sends its push tag set to YES; the switch tapped here is the
            // business one.
            Assert.Contains("[push] tag user.category.business=YES", host.Type("tap Switch 3"));
            host.Type("back");
            host.Type("back");

            // After a pull refreshes the feed, the switch shown there sets the sport tag, the same
            // setting the settings page reads.
            host.Type("pull");
            Assert.Contains("[push] tag user.category.sport=YES", host.Type("tap Switch"));
            host.Type("tap SettingsUserIcon");
            host.Type("tap Push Notifications");
            // Taking the text after "Sport" checks that the switch following the Sport row is on,
            // so the toggle made in the feed is reflected in settings.
            Assert.Contains("[Switch on]", host.Screen().Split("Sport")[1]);
        }

        [Fact]
        public void AppInfoShowsItsRowsCopiesReloadsAndSwitchesToTheTestManifest()
        {
            using var host = HostSession.Started();
            host.Type("tap SettingsUserIcon");
            host.Type("tap SelraRa 1.0.0 (1)");
            // The second tap on the version row opens the app info page.
            host.Type("tap SelraRa 1.0.0 (1)");
            var screen = host.Screen();
            Assert.Contains("SettingsAppInfoPage", screen);
            Assert.Contains("Notifications segments", screen);
            // The segments row lists each category's state; only breaking is on at this point.
            Assert.Contains("breaking=True, sport=False, business=False", screen);

            var copied = host.Type("tap Copy to clipboard");
            Assert.Contains("[clipboard] ", copied);
            Assert.Contains("[toast] Copied to clipboard.", copied);
            Assert.Contains("[toast] Manifest reloaded.", host.Type("tap Reload manifest"));

            // The test manifest's request count is taken before the switch, so the later
            // comparison proves the switch fetched it.
            var testManifest = host.Requests("/ie/ie_manifest_test.json");
            host.Type("tap TestConfiguration");
            Assert.True(host.Requests("/ie/ie_manifest_test.json") > testManifest);
            host.Type("tap Experimental flags");
            Assert.Contains("No experimental flags available", host.Screen());
            host.Type("back");
            host.Type("tap Errors");
            Assert.Contains("No errors to display", host.Screen());
            host.Type("back");
            host.Type("back");
            host.Type("back");
            // After three backs to the feed, the top section's title carries "(test)", which shows
            // the test manifest is in use.
            Assert.Contains("Top Stories (test)", host.Screen());
        }

        [Fact]
        public void TheErrorsPageShowsTrackedErrors()
        {
            var data = HostSession.CopyOfServerData();
            var rss = Path.Combine(data, "podcasts", "daily-brief.xml");
            // Removing db-003's guid leaves one feed item without a guid; the string must match
            // the feed's text exactly for the item to lose it.
            File.WriteAllText(rss, File.ReadAllText(rss).Replace("<guid isPermaLink=\"false\">db-003</guid>", ""));
            using var server = new StandInServer.StandInServer(data);

            using var host = HostSession.Started(serverUrl: server.BaseUrl);
            host.Type("tap Podcasts");
            host.Type("tap The Daily Brief");
            // The wait gives the feed time to load and the error time to be tracked before the log
            // is read.
            host.Type("wait 1");
            // a feed item without a guid is a tracked error, not a crash
            Assert.DoesNotContain("[crash]", host.Log);
            host.Type("back");
            host.Type("tap SettingsUserIcon");
            host.Type("tap SelraRa 1.0.0 (1)");
            host.Type("tap SelraRa 1.0.0 (1)");
            // Test configuration is switched on before Errors is opened, as in the app info test.
            host.Type("tap TestConfiguration");
            host.Type("tap Errors");
            var screen = host.Screen();
            Assert.Contains("Type: ERROR", screen);
            // The error is recorded with the ERROR type under the service method's name.
            Assert.Contains("PodcastService_GetTracksFromRssFeed", screen);
        }
    }

    /// <summary>Diagnostics and rating rules: the crash-free counter, the last session's crash, old errors and the rate-app thresholds.</summary>
    [Collection("app")]
    public class SettingsRulesTests
    {
        /// <summary>
        /// The shared app fixture whose device runs the service calls and collects the host output.
        /// </summary>
        readonly AppFixture fixture;

        public SettingsRulesTests(AppFixture fixture) { this.fixture = fixture; }

        /// <summary>
        /// Runs async work on the fixture's UI dispatcher; callers block on the returned task so
        /// that failed assertions inside fail the test.
        /// </summary>
        Task OnUi(Func<Task> work) => fixture.Device.Ui.Invoke(work);

        [Fact]
        public void CrashFreeCounterCountsCleanStartsTheLastCrashIsSavedAndOldErrorsGo()
        {
            OnUi(async () =>
            {
                var diagnostics = DependencyService.Resolve<IAppDiagnosticsService>();
                var settings = DependencyService.Resolve<IAppSettingsService>();
                // Starting from 4, the first update raises the counter to 5 and the second leaves
                // it there, because the static flag marks it as already updated.
                await settings.SetIntValue("AppSetting_AppDiagnostics_CrashFreeCounter", 4);
                // The static flag is reset so this update runs again, since the fixture's app may
                // already have set it.
                AppDiagnosticsService.CrashFreeCounterUpdated = false;
                await diagnostics.UpdateCrashFreeCounter();
                await diagnostics.UpdateCrashFreeCounter();
                Assert.Equal(5, await settings.GetIntValue("AppSetting_AppDiagnostics_CrashFreeCounter"));

                // A crash is recorded and AppCenter is started so the crash shows as the last
                // session's.
                Microsoft.AppCenter.Crashes.Crashes.RecordCrash(new InvalidOperationException("boom"), DateTimeOffset.Now);
                Microsoft.AppCenter.AppCenter.Start("key", typeof(Microsoft.AppCenter.Crashes.Crashes));
                AppDiagnosticsService.CrashFreeCounterUpdated = false;
                await diagnostics.UpdateCrashFreeCounter();
                // A crash in the last session resets the counter to 0 instead of adding one.
                Assert.Equal(0, await settings.GetIntValue("AppSetting_AppDiagnostics_CrashFreeCounter"));
                await diagnostics.SaveLastSessionCrash();
                // SaveLastSessionCrash stores that crash among the errors with type CRASH and the
                // exception text.
                Assert.Contains(await diagnostics.GetErrors(), e => e.Type == "CRASH" && e.Exception.Contains("boom"));
                Microsoft.AppCenter.AppCenter.Start("key", typeof(Microsoft.AppCenter.Crashes.Crashes));

                // An error 15 days old is saved directly in the database, old enough for the
                // clean-up to remove it.
                await App.Database.SaveEntityAsync(new AppDiagnosticsError { Type = "ERROR", Exception = "old", AppErrorTime = DateTime.Now.AddDays(-15) });
                await diagnostics.ClearOldCrashesAndErrors();
                var errors = await diagnostics.GetErrors();
                Assert.DoesNotContain(errors, e => e.Exception == "old");
            }).GetAwaiter().GetResult();
        }

        [Fact]
        public void ReviewIsRequestedOnlyPastBothThresholds()
        {
            OnUi(async () =>
            {
                var rate = DependencyService.Resolve<IRateAppService>();
                var settings = DependencyService.Resolve<IAppSettingsService>();
                // The crash-free counter is at 5 over a last value of 0, while visits are at 8,
                // short of the 10 that the info string shows as needed.
                await settings.SetIntValue("AppSetting_RateApp_LastCrashFreeCounter", 0);
                await settings.SetIntValue("AppSetting_AppDiagnostics_CrashFreeCounter", 5);
                await settings.SetIntValue("AppSetting_RateApp_VisitsCounter", 8);
                // Two rounds of request, check and add a visit. Each request sees 8, then 9
                // visits, and the count ends at 10.
                for (int i = 0; i < 2; i++)
                {
                    await rate.RequestReview();
                    Assert.DoesNotContain("[store] review requested", fixture.Output);
                    await rate.AddVisitForRateAppCounter();
                }
                Assert.Equal("10/10", await rate.GetVisitsSettingsInfo());
                // With visits met but crash-free starts at 4 of 5, no review is requested, so both
                // thresholds are needed.
                await settings.SetIntValue("AppSetting_AppDiagnostics_CrashFreeCounter", 4);
                await rate.RequestReview();
                Assert.DoesNotContain("[store] review requested", fixture.Output);

                await settings.SetIntValue("AppSetting_AppDiagnostics_CrashFreeCounter", 5);
                // With 10 visits and 5 crash-free starts, the review is requested.
                await rate.RequestReview();
                Assert.Contains("[store] review requested", fixture.Output);
                // The crash-free display reads 0/5 while the counter is still 5. It counts from
                // the saved last value, which the request set to the current counter, and visits
                // are reset to 0.
                Assert.Equal(("0/10", "0/5"), (await rate.GetVisitsSettingsInfo(), await rate.GetCrashFreeSettingsInfo()));
            }).GetAwaiter().GetResult();
        }
    }
}
