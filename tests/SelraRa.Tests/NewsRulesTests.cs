/*
 * Tests that run inside the single shared app from AppFixture and call its views and database
 * directly. Every call into the app goes through fixture.Device.Ui.Invoke, so it runs on the app's
 * UI thread, and Settle is called between steps to let queued work finish. Rows switches the
 * device idiom, loads the news section twice and reads back its row types, then restores the phone
 * idiom. The tab-bar test builds its controls by hand. The manifest test reads the Section and
 * SectionContent tables that the app saved at start-up.
 */
using System.Collections.ObjectModel;
using System.Linq;
using SelraRa.Framework.Controls.TabView;
using SelraRa.Models.Database.Sections;
using SelraRa.Views.News;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace SelraRa.Tests
{
    /// <summary>News rules: the feed-to-rows building for each item type, the manifest's sections as ManifestService saves them, and the section tab bar.</summary>
    [Collection("app")]
    public class NewsRulesTests
    {
        readonly AppFixture fixture;

        public NewsRulesTests(AppFixture fixture) { this.fixture = fixture; }

        string[] Rows(TargetIdiom idiom)
        {
            // The idiom is set before the view is created, which is why the expected row types end
            // in _phone or _tablet.
            fixture.Device.Ui.Invoke(() => PlatformHooks.SetDevice(Device.Android, idiom));
            try
            {
                // the first load downloads the feeds; the second builds the rows from what was saved
                fixture.Device.Settle();
                var view = fixture.Device.Ui.Invoke(() => new NewsSectionView { SectionName = "news" });
                // ReloadedSections is static and shared by the whole app, so it is cleared before
                // this view loads.
                fixture.Device.Ui.Invoke(() => NewsSectionView.ReloadedSections.Clear());
                Wait(fixture.Device.Ui.Invoke(() => view.LoadData(null, true)));
                fixture.Device.Settle();
                Wait(fixture.Device.Ui.Invoke(() => view.LoadData(null, true)));
                return fixture.Device.Ui.Invoke(() => view.Rows.Select(r => r.Type).ToArray());
            }
            finally
            {
                // Restored in finally, so later tests in the shared app see a phone even when an
                // assertion here fails.
                fixture.Device.Ui.Invoke(() => PlatformHooks.SetDevice(Device.Android, TargetIdiom.Phone));
            }
        }

        static void Wait(System.Threading.Tasks.Task task)
        {
            // Wait with a timeout returns false instead of throwing when time runs out, and Assert
            // turns that into a failure message; a faulted task still throws from Wait.
            Assert.True(task.Wait(20000), "the section did not load");
        }

        [Fact]
        public void FeedItemsBecomeTheRowsOfTheirTypeOnPhoneAndTablet()
        {
            // On a phone, the same feed gives 26 rows, against 17 on a tablet. For example, five
            // superdash rows become one superdash_5_tablet, six news rows become news_big plus two
            // triples, and two podcast rows become one.
            Assert.Equal(new[]
            {
                "superdash_big_phone", "superdash_normal_phone", "superdash_normal_phone", "superdash_normal_phone", "superdash_normal_phone",
                "title_phone", "news_big_phone", "news_normal_phone", "news_normal_phone", "news_normal_phone", "news_normal_phone", "news_normal_phone",
                "ads_googleadmanager_banner", "notifications_subscribe_category",
                "title_phone", "columnists_horizontal_phone", "title_phone", "podcasts_phone", "podcasts_phone",
                "title_phone", "puzzles_phone", "puzzles_phone", "title_phone", "sponsored_news_phone",
                "static_banners_openurl", "static_buttons_openurl"
            }, Rows(TargetIdiom.Phone));

            Assert.Equal(new[]
            {
                "superdash_5_tablet", "title_tablet", "news_big_tablet", "news_triple_tablet", "news_triple_tablet",
                "ads_googleadmanager_banner", "notifications_subscribe_category",
                "title_tablet", "columnists_horizontal_tablet", "title_tablet", "podcasts_tablet",
                "title_tablet", "puzzles_tablet", "title_tablet", "sponsored_news_tablet",
                "static_banners_openurl", "static_buttons_openurl"
            }, Rows(TargetIdiom.Tablet));
        }

        [Fact]
        public void TheTabBarShowsItsOwnTabsAndFollowsEachNewCollection()
        {
            fixture.Device.Ui.Invoke(() =>
            {
                // Reads the titles of the item views placed in the tab bar's scrolling StackLayout
                // and joins them with commas.
                string Shown(TabNavigationView view) => string.Join(",", ((StackLayout)((ScrollView)view.Content).Content).Children.Cast<TabNavigationItemView>().Select(t => t.Title));
                var first = new TabNavigationView();
                var second = new TabNavigationView();
                first.Tabs.Add(new TabNavigationItem { Title = "News" });
                // The second bar stays empty, so the two views do not share a default tab
                // collection.
                Assert.Equal(("News", ""), (Shown(first), Shown(second)));

                var bound = new ObservableCollection<TabNavigationItem>();
                // Once a new collection is assigned, the bar follows its changes: "Sport" is added
                // and then replaced at index 0 by "Local", which gives "Local,Money".
                first.Tabs = bound;
                bound.Add(new TabNavigationItem { Title = "Sport" });
                bound.Add(new TabNavigationItem { Title = "Money" });
                bound[0] = new TabNavigationItem { Title = "Local" };
                Assert.Equal("Local,Money", Shown(first));
                bound.Clear();
                Assert.Equal("", Shown(first));
            });
        }

        [Fact]
        public void ManifestSectionsAreSavedWithTheirSubsectionsAndContent()
        {
            // .Result blocks inside the UI-thread call until the query finishes.
            var sections = fixture.Device.Ui.Invoke(() => App.Database.Collection<Section>().Result.ToListAsync().Result);
            var contents = fixture.Device.Ui.Invoke(() => App.Database.Collection<SectionContent>().Result.ToListAsync().Result);

            var local = sections.Single(s => s.Name == "local");
            // A subsection keeps its parent's name and title next to its own colour and hidden
            // flag.
            Assert.Equal(("news", "Top Stories", "#F15821", false), (local.ParentSectionName, local.ParentSectionTitle, local.Color, local.IsHidden));
            Assert.Equal("#5B3A29", sections.Single(s => s.Name == "rugby").Color);
            Assert.True(sections.Single(s => s.Name == "weather").IsHidden);
            Assert.True(sections.Single(s => s.Name == "premium").IsPremium);

            var ad = contents.Single(c => c.Type == "ads_googleadmanager_banner");
            Assert.Equal(("/1234/fenratec/app/mpu", "mediumrectangle", "section=string(news)"), (ad.AdUnitPath, ad.AdSize, ad.AdTargetingSection));
            // First is used because a section can have more than one content row.
            Assert.Equal("#0A7E3A", contents.First(c => c.SectionName == "football").Color);
        }
    }
}
