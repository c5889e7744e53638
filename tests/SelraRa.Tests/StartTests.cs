/*
 * Builds the host session directly, so the consent screen is accepted here, then checks the News
 * tab's sections and stories, including the live item. Sleep and resume must not crash the app.
 * The second test points the app at an address with no server and expects the loading error with a
 * retry.
 */
using Xunit;

namespace SelraRa.Tests
{
    /// <summary>Starting the app from the host: the News tab, or the loading error without a server.</summary>
    public class StartTests
    {
        [Fact]
        public void StartShowsTheNewsTabWithTheManifestSectionsAndStories()
        {
            using var host = new HostSession();
            host.WaitForScreen("Accept all");
            host.Type("tap Accept all");
            var screen = host.WaitForScreen("City council approves new cycle lanes");

            Assert.Contains("Tabs: [News] Sections Bookmarks", screen);
            foreach (var tab in new[] { "Top Stories", "Sport", "Premium", "Podcasts" }) Assert.Contains("» " + tab, screen);
            Assert.Contains("LIVE Election count under way", screen);

            // Sleep then resume runs the app's lifecycle handlers, and the log must show no crash
            // afterwards.
            host.Type("sleep");
            host.Type("resume");
            Assert.DoesNotContain("[crash]", host.Log);
        }

        [Fact]
        public void StartWithoutServerShowsTheLoadingErrorInsteadOfCrashing()
        {
            using var host = new HostSession(serverUrl: "http://127.0.0.1:9");
            var screen = host.WaitForScreen("Error loading data");

            Assert.Contains("Try again", screen);
            Assert.DoesNotContain("[crash]", host.Log);
        }
    }
}
