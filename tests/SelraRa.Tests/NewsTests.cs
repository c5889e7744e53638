using System.IO;
using System.Linq;
using System.Threading;
using SQLite;
using Xunit;

namespace SelraRa.Tests
{
    /// <summary>Reading the news from the host: sections, stories, bookmarks, tabs and app links.</summary>
    public class NewsTests
    {
        [Fact]
        public void SectionTabsLoadTheirFeedsAndPullToRefreshReloads()
        {
            using var host = HostSession.Started();
            // The count is taken as a baseline because other sessions may already have requested
            // the same feed from the shared server.
            var sportFeed = host.Requests("/feeds/sport.json");
            host.Type("tap Sport");
            var screen = host.WaitForScreen("Marathon record broken");
            Assert.Contains("Cup final ends in dramatic penalty shoot-out", screen);
            // Opening the tab fetched the feed exactly once.
            Assert.Equal(sportFeed + 1, host.Requests("/feeds/sport.json"));

            host.Type("pull");
            // Each pull fetches the feed once more: baseline + 2, then baseline + 3.
            Assert.Equal(sportFeed + 2, host.Requests("/feeds/sport.json"));
            Assert.Contains("Swimmers set for championships", host.Screen());
            host.Type("pull");
            Assert.Equal(sportFeed + 3, host.Requests("/feeds/sport.json"));
        }

        [Fact]
        public void AdRowShowsItsBannerAndAStaticItemOpensItsUrl()
        {
            using var host = HostSession.Started();
            Assert.Contains("[ads] banner /1234/fenratec/app/mpu 300x250", host.Log);

            var output = host.Type("tap Send us a news tip");
            // The tip page lives on the shared server, so the expected address is built from its
            // BaseUrl.
            Assert.Contains("[launcher] open " + host.Server.BaseUrl + "/pages/tip.html", output);
        }

        [Fact]
        public void AColumnistCardOnAPhoneOpensItsStory()
        {
            using var host = HostSession.Started();
            host.Type("tap Why the cycle lanes matter");
            host.WaitForScreen("Story 1081.");
        }

        [Fact]
        public void OfflineTheSavedRowsShowAndAStoryNeedsTheNetwork()
        {
            using var host = HostSession.Started();
            // Goes offline after the first load: the saved rows still show, but opening a story
            // gives the message that the device must be online.
            host.Type("offline");
            host.Type("tap City council approves new cycle lanes");
            var screen = host.Screen();
            Assert.Contains("Your device must be online to read stories.", screen);
            Assert.Contains("Harbour bridge reopens after repairs", screen);
        }

        [Fact]
        public void TabletShowsTheSectionThroughTheTabletTemplates()
        {
            using var host = HostSession.Started("--tablet");
            var screen = host.Screen();
            Assert.Contains("Election count under way", screen);
            Assert.Contains("Party leaders react", screen);
            // Besides the tablet stories being shown, nothing may have crashed while the tablet
            // templates were drawn.
            Assert.DoesNotContain("[crash]", host.Log);
        }

        [Fact]
        public void AStoryLoadsSwipesSharesCountsAndRoutesItsLinks()
        {
            using var host = HostSession.Started();
            host.Type("tap Harbour bridge reopens after repairs");
            Assert.Contains("Traffic returns to the bridge after six weeks of works.", host.WaitForScreen("Story 1002."));

            host.Type("scroll");
            // Swiping left moves to the next story, 1003, where the free-articles message appears;
            // CancelIcon then closes it.
            host.Type("swipe left");
            Assert.Contains("Story 1003.", host.WaitForScreen("You have 2 free articles remaining."));
            host.Type("tap CancelIcon");
            host.Type("scroll");
            host.Type("swipe right");
            host.WaitForScreen("Story 1002.");
            Assert.Contains("[share] Harbour bridge reopens after repairs", host.Type("tap ShareIcon"));

            // A link to another site goes to the launcher, while a link to one of the site's
            // stories opens in the app with "?type=app" on its address.
            Assert.Contains("[launcher] open https://www.partner.example/offers", host.Type("tap our partner's site"));
            host.Type("tap Schools get funding for new science labs");
            Assert.Contains("arid-1003.html?type=app", host.WaitForScreen("Story 1003."));

            // From inside a story, a link to a section page of the site is handed to the launcher.
            Assert.Contains("[launcher] open https://www.fenratec.example/sport/", host.Type("tap Sport"));

            // The rate-app counter is read straight from the app's AppSetting table, so the
            // assertion checks the stored value rather than anything shown on screen.
            using var db = new SQLiteConnection(Path.Combine(host.DataFolder, "FenraTecAppDb.db3"));
            Assert.Equal(2, db.ExecuteScalar<int>("select ValueInt from AppSetting where Name = 'AppSetting_RateApp_VisitsCounter'"));
        }

        [Fact]
        public void AStoryOpenedByLinkTakesItsHeadlineFromThePage()
        {
            using var host = HostSession.Started();
            // A story opened by link shares the headline that its page supplies.
            host.Type("link https://www.fenratec.example/news/anything-arid-1004.html");
            host.WaitForScreen("Story 1004.");
            Assert.Contains("[share] Storm warning issued for the west coast", host.Type("tap ShareIcon"));
        }

        [Fact]
        public void BookmarkedStoryIsListedAndUnbookmarkingRemovesIt()
        {
            using var host = HostSession.Started();
            Assert.Contains("No saved articles", Tab(host, "Bookmarks"));
            host.Type("tap News");
            host.Type("tap Local bakery wins national award");
            host.WaitForScreen("Story 1005.");
            // Bookmarking and unbookmarking each show a toast, and the Bookmarks tab shows the
            // result after going back.
            Assert.Contains("[toast] Story added to bookmarks.", host.Type("tap BookmarkIcon"));
            host.Type("back");

            Assert.Contains("Local bakery wins national award", Tab(host, "Bookmarks"));
            host.Type("tap Local bakery wins national award");
            host.WaitForScreen("Story 1005.");
            Assert.Contains("[toast] Story removed from bookmarks.", host.Type("tap BookmarkIcon"));
            host.Type("back");
            Assert.Contains("No saved articles", host.Screen());
        }

        /// <summary>
        /// Taps a tab and returns the whole screen that follows.
        /// </summary>
        static string Tab(HostSession host, string tab)
        {
            host.Type("tap " + tab);
            return host.Screen();
        }

        [Fact]
        public void SectionsTabOpensSectionsSubsectionsAndLinkSections()
        {
            using var host = HostSession.Started();
            host.Type("tap Sections");
            host.Type("tap ArrowDown");
            host.Type("tap Local");
            // The subsection opens inside the News tab with a Back button; going back returns to
            // the news page.
            Assert.Contains("Tabs: [News] Sections Bookmarks\n    == MainNavigationPage: News ==\n      » [< Back]", host.WaitForScreen("Market square gets a makeover"));
            host.Type("back");
            Assert.Contains("== NewsPage ==", host.Screen());

            host.Type("tap Sections");
            // Shop is a link section, so tapping it hands the server page to the launcher instead
            // of opening a section.
            Assert.Contains("[launcher] open " + host.Server.BaseUrl + "/pages/shop.html", host.Type("tap Shop"));
            host.Type("tap Sport");
            // Tapping Sport in the Sections tab switches to the News tab and shows the sport
            // stories.
            Assert.Contains("Tabs: [News] Sections Bookmarks", host.WaitForScreen("Marathon record broken"));
        }

        [Fact]
        public void ReselectingTheNewsTabResetsTheNewsView()
        {
            using var host = HostSession.Started();
            host.Type("tap Sport");
            host.WaitForScreen("Marathon record broken");
            // Selecting News again brings back the first section's stories.
            host.Type("tap News");
            host.WaitForScreen("City council approves new cycle lanes");
        }

        [Fact]
        public void AppLinksSwitchTabsOpenSectionsAndStoriesAndIgnoreOtherSites()
        {
            using var host = HostSession.Started();
            // The app_page parameter picks the tab: bookmarks, sections or home.
            host.Type("link https://www.fenratec.example/?app_page=bookmarks");
            Assert.Contains("Tabs: News Sections [Bookmarks]", host.Screen());
            host.Type("link https://www.fenratec.example/?app_page=sections");
            Assert.Contains("Tabs: News [Sections] Bookmarks", host.Screen());
            host.Type("link https://www.fenratec.example/?app_page=home");
            Assert.Contains("Tabs: [News] Sections Bookmarks", host.Screen());

            host.Type("link https://www.fenratec.example/sport/");
            host.WaitForScreen("Marathon record broken");
            // A story link from another site opens no story page.
            host.Type("link https://www.other.example/news/story-arid-1001.html");
            Assert.DoesNotContain("MultipleStoriesPage", host.Screen());
            // A link with the custom scheme but the site's own host still opens the story.
            host.Type("link irish-beldavo://www.fenratec.example/news/story-arid-1002.html");
            host.WaitForScreen("Story 1002.");
        }
    }
}
