/*
 * Covers accounts and paywalls through host sessions that type UI commands and read the screen,
 * plus a fixture-bound class that drives the visits counter service directly on the UI thread.
 * SignIn fills the login form and returns the screen shown right after the tap, so callers can
 * assert either on the error dialog or on the page the login returns to. Tests that need saved
 * state across a restart keep the first session's data folder and open a new session on it. The
 * relogin test also keeps its own server over copied data so it can raise a manifest number
 * between the two sessions.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SelraRa.Models.Database.Subscription;
using SelraRa.Services.Subscriptions;
using SelraRa.ViewModels.Stories;
using Xamarin.Forms;
using Xunit;

namespace SelraRa.Tests
{
    /// <summary>Subscriptions from the host: logging in and out, resetting a password, the paywall and metered stories.</summary>
    public class SubscriptionTests
    {
        /// <summary>
        /// Types into the fields by their labels and taps Sign in; it returns whatever page or
        /// dialog follows, without waiting.
        /// </summary>
        static string SignIn(HostSession host, string email, string password)
        {
            host.Type("type Email address " + email);
            host.Type("type Password " + password);
            host.Type("tap Sign in");
            return host.Screen();
        }

        [Fact]
        public void LoginFromSettingsChecksTheAccountAndSurvivesARestart()
        {
            string data;
            using (var host = HostSession.Started())
            {
                host.Type("tap SettingsUserIcon");
                host.Type("tap Sign in");
                Assert.Contains("The email or password you entered is incorrect.", SignIn(host, "subscriber@fenratec.example", "wrong"));
                // Dismissing the error dialog leaves the same login form ready for the retry.
                host.Type("tap OK");
                var settings = SignIn(host, "subscriber@fenratec.example", "reader-2026");
                // A subscriber returns to settings with an active subscription, and the login page
                // has closed.
                Assert.Contains("Subscription: Active", settings);
                Assert.DoesNotContain("LoginPage", settings);
                data = host.DataFolder;
            }

            using (var host = new HostSession(dataFolder: data))
            {
                host.Type("tap SettingsUserIcon");
                // The new session on the same data folder still shows the account, so the login
                // was saved.
                Assert.Contains("subscriber@fenratec.example", host.Screen());
                host.Type("tap Sign out");
                Assert.Contains("» Sign in", host.Screen());
            }
        }

        [Fact]
        public void AUserWithoutAccessIsLoggedInButNotSubscribed()
        {
            using var host = HostSession.Started();
            host.Type("tap SettingsUserIcon");
            host.Type("tap Sign in");
            // An account without access logs in, but its subscription shows as inactive.
            Assert.Contains("Subscription: Inactive", SignIn(host, "registered@fenratec.example", "reader-2026"));
        }

        [Fact]
        public void ResetPasswordKnowsTheAccounts()
        {
            using var host = HostSession.Started();
            host.Type("tap SettingsUserIcon");
            host.Type("tap Sign in");
            host.Type("tap Reset it");
            host.Type("type Email address nobody@fenratec.example");
            host.Type("tap Reset password");
            Assert.Contains("No account was found for that email.", host.Screen());
            host.Type("tap OK");
            host.Type("type Email address subscriber@fenratec.example");
            host.Type("tap Reset password");
            Assert.Contains("We have sent you an email with a link to reset your password.", host.Screen());
            host.Type("tap OK");
            // Dismissing the success dialog also leaves the reset page.
            Assert.DoesNotContain("ResetPasswordPage", host.Screen());
        }

        [Fact]
        public void APremiumStoryAsksForASubscriptionThatASubscriberHas()
        {
            using var host = HostSession.Started();
            host.Type("tap Premium");
            host.Type("tap Inside the budget: who wins and who loses");
            var screen = host.WaitForScreen("This is exclusive subscriber content.");
            Assert.Contains("Already a subscriber? Sign in", screen);
            // Subscribe opens the server's subscribe page through the launcher rather than inside
            // the app.
            Assert.Contains("[launcher] open " + host.Server.BaseUrl + "/pages/subscribe.html", host.Type("tap Subscribe"));

            host.Type("tap Already a subscriber? Sign in");
            SignIn(host, "subscriber@fenratec.example", "reader-2026");
            // After signing in from the paywall, the story body loads and the paywall text is
            // gone.
            Assert.DoesNotContain("This is exclusive subscriber content.", host.WaitForScreen("Story 1071."));
        }

        [Fact]
        public void MeteredStoriesCountVisitsAndBlockPastTheLimit()
        {
            using var host = HostSession.Started();
            host.Type("tap City council approves new cycle lanes");
            host.WaitForScreen("Story 1001.");
            host.Type("scroll");
            host.Type("back");
            host.Type("tap Harbour bridge reopens after repairs");
            // After one counted visit, 3 minus 1 leaves 2 free articles, which the popup shows on
            // the second story.
            Assert.Contains("You have 2 free articles remaining.", host.WaitForScreen("StoryVisitsLeftPopupPage"));
            host.Type("tap CancelIcon");
            host.Type("scroll");
            host.Type("back");
            host.Type("tap Schools get funding for new science labs");
            host.WaitForScreen("Story 1003.");
            host.Type("scroll");
            host.Type("back");
            host.Type("tap Storm warning issued for the west coast");
            // The fourth paywalled story finds all three visits used and shows the subscribe
            // prompt.
            host.WaitForScreen("To continue reading, subscribe today.");

            host.Type("back");
            host.Type("tap Local bakery wins national award");
            // This story opens even with the limit reached, so it is not counted by the meter.
            Assert.DoesNotContain("To continue reading", host.WaitForScreen("Story 1005."));
        }

        [Fact]
        public void ANewReloginNumberLogsTheUserOut()
        {
            var data = HostSession.CopyOfServerData();
            using var server = new StandInServer.StandInServer(data);
            string appData;
            using (var host = HostSession.Started(serverUrl: server.BaseUrl))
            {
                host.Type("tap SettingsUserIcon");
                host.Type("tap Sign in");
                SignIn(host, "subscriber@fenratec.example", "reader-2026");
                appData = host.DataFolder;
            }

            // Raising reloginNumber in the copied manifest makes the next start see a new number
            // and log the saved user out.
            HostSession.RaiseManifestNumber(data, "reloginNumber");

            using (var host = new HostSession(dataFolder: appData, serverUrl: server.BaseUrl))
            {
                Assert.Contains("Sorry! You've been logged out.", host.WaitForScreen("Please log back in."));
                host.Type("tap Cancel");
                host.Type("tap SettingsUserIcon");
                Assert.Contains("» Sign in", host.Screen());
            }
        }
    }

    /// <summary>Metered stories: the visits counter's span and its clean-up.</summary>
    [Collection("app")]
    public class VisitsCounterRulesTests
    {
        readonly AppFixture fixture;

        public VisitsCounterRulesTests(AppFixture fixture) { this.fixture = fixture; }

        [Fact]
        public void VisitsCountOnlyInsideTheSpanAndOldOnesAreRemoved()
        {
            // Run is awaited on the UI thread and blocked on, so its assertions fail the test.
            fixture.Device.Ui.Invoke(Run).GetAwaiter().GetResult();
        }

        static async Task Run()
        {
            var counter = DependencyService.Resolve<ISubscriptionVisitsCounterService>();
            // All saved visits are deleted first, so the counts start from zero in the shared
            // database.
            await (await App.Database.Collection<SubscriptionStoryVisit>()).DeleteAsync(v => true);
            // the manifest's counter: 3 visits in 7 days
            Assert.Equal((3, TimeSpan.FromDays(-7)), (SubscriptionService.SubscriptionVisits, SubscriptionService.SubscriptionSpan));
            // IsLoggedIn is static and shared across the collection, so it is set here rather than
            // assumed.
            SubscriptionService.IsLoggedIn = false;

            // The visits 20 and 8 days old both fall outside the 7-day span, so neither counts
            // toward the total.
            await App.Database.SaveEntityAsync(new SubscriptionStoryVisit { StoryId = "old", VisitDate = DateTime.Now.AddDays(-20) });
            await App.Database.SaveEntityAsync(new SubscriptionStoryVisit { StoryId = "last-week", VisitDate = DateTime.Now.AddDays(-8) });
            // A story with the paywall off is not counted, and it is not saved either, as the
            // final list shows.
            await counter.AddVisit(new StoryCellViewModel { StoryId = "free", PaywallArticleOn = false });
            await counter.AddVisit(new StoryCellViewModel { StoryId = "a", PaywallArticleOn = true });
            // A repeated story counts once.
            await counter.AddVisit(new StoryCellViewModel { StoryId = "a", PaywallArticleOn = true });
            await counter.AddVisit(new StoryCellViewModel { StoryId = "b", PaywallArticleOn = true });

            // Only a and b count, which leaves 3 minus 2, or 1, visit.
            Assert.Equal(2, await counter.GetCurrentVisitsCount());
            Assert.Equal(1, await counter.GetCurrentLeftVisitsCount());
            // c would be the third visit, still within the 3 allowed, so no subscription is
            // needed.
            Assert.False(await counter.CheckIfSubscriptionRequired("c"));

            await counter.AddVisit(new StoryCellViewModel { StoryId = "c", PaywallArticleOn = true });
            // With a, b and c counted the limit is reached, so a new story d needs a subscription,
            // while a, already visited, stays free.
            Assert.True(await counter.CheckIfSubscriptionRequired("d"));
            Assert.False(await counter.CheckIfSubscriptionRequired("a"));

            await counter.RemoveOldVisits();
            var left = (await (await App.Database.Collection<SubscriptionStoryVisit>()).ToListAsync()).Select(v => v.StoryId).OrderBy(s => s);
            // The clean-up drops only the 20-day-old visit and keeps the 8-day-old one, so its
            // cut-off lies further back than the 7-day span.
            Assert.Equal(new[] { "a", "b", "c", "last-week" }, left);
        }
    }
}
