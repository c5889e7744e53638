using System.IO;
using System.Linq;
using SQLite;
using Xunit;

namespace SelraRa.Tests
{
    /// <summary>Part 3: the app starts from the host and shows the News tab; without a server it shows its loading error.</summary>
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

            using var db = new SQLiteConnection(Path.Combine(host.DataFolder, "FenraTecAppDb.db3"));
            Assert.Equal(new[] { "news", "sport", "premium", "podcasts", "shop" }, db.QueryScalars<string>("select Name from Section where ParentSectionName is null order by [Order]"));
            Assert.Equal(1, db.ExecuteScalar<int>("select count(*) from Section where Name = 'weather' and IsHidden and ParentSectionName = 'news'"));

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
