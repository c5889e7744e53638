/*
 * Two test classes cover consent and app-version prompts. ConsentAndUpdateTests starts the host
 * program as a separate process through HostSession and checks which consent choices survive a
 * restart that reuses the same data folder. It also checks that raising the manifest's reconsent
 * number, or passing version arguments, brings up the matching page. ConsentRulesTests runs in the
 * single app of the "app" collection and calls that app's services directly on its UI thread.
 * Because that app is shared with other test classes, the tracking test switches its settings back
 * off when it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SelraRa.Models.Database.News;
using SelraRa.Services.AppSettings;
using SelraRa.Services.Notifications;
using SelraRa.Services.TrackingConsent;
using SelraRa.Views.Consents;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace SelraRa.Tests
{
    /// <summary>Consents and app-version prompts from the host, and the consent data the web pages receive.</summary>
    public class ConsentAndUpdateTests
    {
        [Fact]
        public void ConsentChoicesReachTheWebViewsAndTurnPushOff()
        {
            // Holds the first session's data folder so that the second session starts with the
            // same stored consent choices.
            string appData;
            using (var host = new HostSession())
            {
                appData = host.DataFolder;
                host.WaitForScreen("Accept all");
                // Nothing is printed by analytics until a consent choice has been made.
                Assert.DoesNotContain("[analytics]", host.Log);
                // Going back while the banner is up leaves the consent page on screen.
                host.Type("back");
                Assert.Contains("== ConsentPage ==", host.Screen());
                Assert.Contains("[launcher] open https://www.onetrust.example/privacy", host.Type("tap privacy policy"));
                host.Type("tap Manage my settings");
                // The consent-groups string asserted further down records which groups are on
                // after this switch.
                host.Type("tap Switch on 2");
                host.Type("tap Confirm my choices");

                host.Type("tap City council approves new cycle lanes");
                var story = host.WaitForScreen("Read with:");
                // The story's web page receives the stored consent groups, the Permutive state and
                // the user agent, and prints them for the test to read.
                Assert.Contains("Consent groups: C0001:1,C0002:1,C0003:0,C0004:0,", story);
                Assert.Contains("Permutive: {\"Naviga\":{\"UserState\":\"Logged Out\"", story);
                Assert.Contains("Read with: SelraRa/1.0.0 (ie.fenratec.app)", story);
                host.Type("back");

                host.Type("tap Settings");
                // Once consent is limited, the settings screen no longer lists push notifications.
                Assert.DoesNotContain("Push Notifications", host.WaitForScreen("Privacy policy"));
                host.Type("tap Privacy policy");
                Assert.Contains("Consent groups: C0001:1,C0002:1,C0003:0,C0004:0,", host.WaitForScreen("Consent groups"));
                host.Type("back");
                host.Type("tap Manage my consents");
                host.Type("tap Manage my settings");
                // Reopening the consent settings shows the functional choice as it was saved.
                Assert.Contains("» Functional\n    » (ArrowRight)\n    » [Switch off]", host.Screen());
            }

            // A restart over the same data folder applies the stored choices from the start, so
            // neither push nor analytics is set up.
            using (var host = new HostSession(dataFolder: appData))
            {
                Assert.DoesNotContain("[push] connector created", host.Log);
                Assert.DoesNotContain("[analytics]", host.Log);
            }
        }

        [Fact]
        public void ANewReconsentNumberAsksAgain()
        {
            // Uses a private server over a copy of the data, so raising the manifest number cannot
            // affect the server that other sessions share.
            var data = HostSession.CopyOfServerData();
            using var server = new StandInServer.StandInServer(data);
            string appData;
            // This first run only accepts consent; the session is closed at once.
            using (var host = HostSession.Started(serverUrl: server.BaseUrl)) appData = host.DataFolder;

            // reconsentNumber goes from 1 to 2, and the manifest version goes from 3 to 5, so the
            // next start picks up a newer manifest.
            HostSession.RaiseManifestNumber(data, "reconsentNumber");

            // Same data folder and the newer manifest, so the banner is expected again.
            using (var host = new HostSession(dataFolder: appData, serverUrl: server.BaseUrl))
                Assert.Contains("== ConsentPage ==", host.WaitForScreen("Accept all"));
        }

        [Fact]
        public void AnInstalledVersionBelowTheMinimumMustUpdate()
        {
            using var host = new HostSession("--version 0.9.0");
            host.WaitForScreen("== ForceUpdatePopupPage ==");
            // While the forced-update popup is up, the consent banner behind it cannot be tapped.
            Assert.Contains("nothing on screen matches", host.Type("tap Accept all"));
            Assert.Contains("[store] open ie.fenratec.app", host.Type("tap Update"));
        }

        [Fact]
        public void ANewerStoreVersionIsSuggestedOnce()
        {
            string appData;
            // The first session dismisses the suggestion for store version 1.1.0.
            using (var host = new HostSession("--store-version 1.1.0"))
            {
                appData = host.DataFolder;
                host.WaitForScreen("There is a newer version of this app available.");
                host.Type("tap Not now");
            }
            using (var host = new HostSession("--store-version 1.1.0", appData))
            {
                // Gives the app two seconds in which a suggestion could appear before the screen
                // is checked.
                host.Type("wait 2");
                Assert.DoesNotContain("SuggestUpdatePopupPage", host.Screen());
            }
            // A higher store version than the one dismissed is suggested again.
            using (var host = new HostSession("--store-version 1.2.0", appData))
                host.WaitForScreen("There is a newer version of this app available.");
        }
    }

    /// <summary>Tracking consent and the clean-up of notification news.</summary>
    [Collection("app")]
    public class ConsentRulesTests
    {
        /// <summary>
        /// This is the one app shared by every class in the "app" collection, so any state a test
        /// changes stays for the tests that follow.
        /// </summary>
        readonly AppFixture fixture;

        public ConsentRulesTests(AppFixture fixture) { this.fixture = fixture; }

        /// <summary>
        /// Runs the work on the app's UI thread; the tests block on the returned task with
        /// GetAwaiter().GetResult().
        /// </summary>
        Task OnUi(Func<Task> work) => fixture.Device.Ui.Invoke(work);

        /// <summary>
        /// This is the most recently pushed modal page, or null when no modal is open.
        /// </summary>
        Page TopModal => Application.Current.MainPage.Navigation.ModalStack.LastOrDefault();

        [Fact]
        public void TrackingConsentAsksBeforeOpeningAndAgainAfterItsDays()
        {
            var tracking = DependencyService.Resolve<ITrackingConsentService>();
            var settings = DependencyService.Resolve<IAppSettingsService>();
            bool opened = false;
            OnUi(async () =>
            {
                // Switches tracking consent on, with a repeat question after 30 days.
                await settings.SetBoolValue("AppSetting_TrackConsent_Enabled", true);
                await settings.SetBoolValue("AppSetting_TrackingConsent_AskAgain", true);
                await settings.SetIntValue("AppSetting_TrackingConsent_AskAgainDays", 30);
                // While the consent page is shown, the callback has not run yet; it runs only
                // after Continue is pressed.
                await tracking.ShowTrackingConsent(() => { opened = true; return Task.CompletedTask; });
                Assert.False(opened);
                Assert.IsType<TrackingConsentPage>(TopModal);
                ((SelraRa.ViewModels.Consents.TrackingConsentPageModel)TopModal.BindingContext).ContinueClicked.Execute(null);
            }).GetAwaiter().GetResult();
            // Polls for at most 50 × 100 ms = 5 s, settling the device each time, because the
            // callback runs after the modal has closed.
            for (int i = 0; i < 50 && !opened; i++) { Thread.Sleep(100); fixture.Device.Settle(); }

            OnUi(async () =>
            {
                Assert.True(opened);
                Assert.IsNotType<TrackingConsentPage>(TopModal);
                Assert.Equal("Yes (", (await tracking.GetRequestedInfoSettingInfo()).Substring(0, 5));

                // Asking again inside the 30 days shows nothing.
                await tracking.AskAgain();
                Assert.IsNotType<TrackingConsentPage>(TopModal);
                // Backdating the request by 31 days puts it past the 30-day limit, so the page
                // comes back.
                await settings.SetDateTimeValue("AppSetting_TrackingConsent_RequestedDate", DateTime.Now.AddDays(-31));
                await tracking.AskAgain();
                Assert.IsType<TrackingConsentPage>(TopModal);
                // Cancels the prompt and switches tracking consent off, so the shared app is left
                // as other tests expect.
                await tracking.AskAgainCancel();
                await settings.SetBoolValue("AppSetting_TrackConsent_Enabled", false);
            }).GetAwaiter().GetResult();
        }

        [Fact]
        public void NotificationNewsOlderThanTwoWeeksIsRemoved()
        {
            OnUi(async () =>
            {
                // Items from 15 days ago and 13 days ago fall on either side of a two-week limit.
                await App.Database.SaveEntityAsync(new NewsItem { SectionName = "notifications", StoryId = "xp-old", DateAdded = DateTime.Now.AddDays(-15) });
                await App.Database.SaveEntityAsync(new NewsItem { SectionName = "notifications", StoryId = "xp-new", DateAdded = DateTime.Now.AddDays(-13) });
                await DependencyService.Resolve<INotificationsService>().RemoveOldNotificationNews();
                var left = await (await App.Database.Collection<NewsItem>()).Where(n => n.SectionName == "notifications").ToListAsync();
                // Every notification item in the database is compared here, so any other
                // notification news would make this test fail.
                Assert.Equal(new[] { "xp-new" }, left.Select(n => n.StoryId).ToArray());
            }).GetAwaiter().GetResult();
        }
    }
}
