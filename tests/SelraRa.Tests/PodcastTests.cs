using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MediaManager;
using MediaManager.Library;
using SelraRa.Services.Podcasts;
using SelraRa.ViewModels.Podcasts;
using Xamarin.Forms;
using Xunit;

namespace SelraRa.Tests
{
    /// <summary>Podcasts from the host: the podcast page, playing, the mini and full players, the saved item.</summary>
    public class PodcastTests
    {
        [Fact]
        public void PodcastPageListsTheTracksAndAPremiumPodcastNeedsASubscription()
        {
            // The server data is copied so the feed file can be moved away and back without
            // affecting any other test that reads the same data.
            var data = HostSession.CopyOfServerData();
            using var server = new StandInServer.StandInServer(data);
            using var host = HostSession.Started(serverUrl: server.BaseUrl);
            host.Type("tap Podcasts");
            host.Type("tap The Daily Brief");
            var screen = host.WaitForScreen("Storm season");
            Assert.Contains("The Newsroom · 20:00", screen);
            Assert.Contains("The cycle lanes debate", screen);

            // a pull that finds no feed ends its refresh, so the next pull loads the feed again
            var feed = Path.Combine(data, "podcasts", "daily-brief.xml");
            // Renaming the file, rather than deleting it, lets it be restored under the same path
            // for the second pull.
            File.Move(feed, feed + ".gone");
            host.Type("pull");
            // The check that follows is for text that is absent, so it cannot wait for text to
            // appear; this wait gives the failed refresh time to settle first.
            host.Type("wait 1");
            Assert.DoesNotContain("Storm season", host.Screen());
            File.Move(feed + ".gone", feed);
            host.Type("pull");
            host.WaitForScreen("Storm season");

            host.Type("back");
            host.Type("tap Money Matters");
            // A premium podcast shows the subscriber paywall text on its page; waiting on the page
            // title ensures that page is on screen before the text is checked.
            Assert.Contains("This is exclusive subscriber content.", host.WaitForScreen("PodcastPage: Money Matters"));
        }

        [Fact]
        public void PlayingATrackShowsItPlayingAndTheMiniPlayerPausesIt()
        {
            using var host = HostSession.Started();
            host.Type("tap Podcasts");
            host.Type("tap The Daily Brief");
            host.Type("tap Election special");
            // #Pulse1 is the sign the track is playing, and the mini player then offers its pause
            // button.
            var screen = host.WaitForScreen("#Pulse1");
            Assert.Contains("» (MediaPause)", screen);

            // Pausing from the mini player removes both the pulse marker and the pause button.
            host.Type("tap MediaPause");
            screen = host.Screen();
            Assert.DoesNotContain("#Pulse1", screen);
            Assert.DoesNotContain("(MediaPause)", screen);
        }

        [Fact]
        public void TheFullPlayerSeeksStepsChangesSpeedAndSharesTheFeed()
        {
            using var host = HostSession.Started();
            host.Type("tap Podcasts");
            host.Type("tap The Daily Brief");
            host.Type("tap The cycle lanes debate");
            host.WaitForScreen("#Pulse1");
            // The track is paused before the full player opens, so the position stays where the
            // slider puts it and the times checked below do not drift.
            host.Type("tap MediaPause");
            host.Type("tap ArrowUp2");
            Assert.Contains("PodcastFullPlayerView", host.Screen());

            // Sliding to 50 of 100 puts the position at half the track, so elapsed and remaining
            // both read 10:35, which makes the episode 21:10 long.
            host.Type("slide PositionSlider 50");
            var screen = host.Screen();
            Assert.Contains("10:35", screen);
            Assert.Contains("-10:35", screen);
            // A step forward moves 15 seconds, from 10:35 to 10:50. That is 650 of 1270 seconds,
            // which the slider shows as 51.2 of 100.
            host.Type("tap MediaStepForward");
            Assert.Contains("[Slider #PositionSlider 51.2/100]\n  10:50", host.Screen());

            // Tapping the current speed opens the choices, and picking 1.5x makes it the selected
            // one.
            host.Type("tap 1x");
            host.Type("tap 1.5x");
            Assert.Contains("» 1.5x", host.Screen());

            host.Type("tap Subscribe to this podcast");
            Assert.Contains("[clipboard] " + host.Server.BaseUrl + "/podcasts/daily-brief.xml", host.Type("tap Copy"));
            host.Type("tap CancelIcon");
            host.Type("tap ArrowDown");
            Assert.DoesNotContain("PodcastFullPlayerView", host.Screen());
        }

        [Fact]
        public void ThePlayingItemAndItsPositionAreRestoredAtTheNextStart()
        {
            // The data folder is kept outside the first session so the second session can start
            // from the same saved state.
            string data;
            using (var host = HostSession.Started())
            {
                host.Type("tap Podcasts");
                host.Type("tap The Daily Brief");
                host.Type("tap Storm season");
                host.WaitForScreen("#Pulse1");
                host.Type("tap ArrowUp2");
                host.Type("slide PositionSlider 20");
                host.Type("tap MediaPause");
                data = host.DataFolder;
            }
            // The second session reuses the first session's data folder, so the saved item and its
            // position come from the first run.
            using (var host = new HostSession(dataFolder: data))
            {
                var screen = host.WaitForScreen("Storm season");
                // The restored item comes back paused, so the mini player offers play rather than
                // pause.
                Assert.Contains("» (MediaPlay)", screen);
                // 20% of 18:30 is 222 seconds, or 03:42, so any time from 03:40 to 03:49 matches
                // the prefix waited for below.
                host.Type("tap ArrowUp2");
                host.WaitForScreen("03:4"); // 20% of 18:30, and the second or so it played before the pause
            }
        }
    }

    /// <summary>Podcast rules: RSS parsing as PodcastService does it.</summary>
    [Collection("app")]
    public class PodcastRulesTests
    {
        /// <summary>
        /// The shared app fixture for the "app" collection; its device's UI dispatcher runs the
        /// service calls.
        /// </summary>
        readonly AppFixture fixture;

        public PodcastRulesTests(AppFixture fixture) { this.fixture = fixture; }

        [Fact]
        public void RssTracksComeFromTheFeedAndAnUnreachableFeedGivesNone()
        {
            // This server serves the test's own Data folder from the build output, which holds
            // podcast.xml.
            using var server = new StandInServer.StandInServer(Path.Combine(AppContext.BaseDirectory, "Data"));
            var service = DependencyService.Resolve<IPodcastService>();

            // The service call runs on the UI thread through the fixture, and Result blocks until
            // the tracks arrive.
            var tracks = fixture.Device.Ui.Invoke(() => service.GetTracksFromRssFeed(server.BaseUrl + "/podcast.xml")).Result;
            // The tracks keep the feed's order, ep-2 before ep-1.
            Assert.Equal(new[] { "ep-2", "ep-1" }, tracks.Select(t => t.Id));
            // For ep-2, ImageUrlThumb is the -large image address and ImageUrl is the t500x500
            // one.
            Assert.Equal(("http://127.0.0.1/audio/ep2.mp3", "http://127.0.0.1/img/ep2-large.jpg", "http://127.0.0.1/img/ep2-t500x500.jpg"),
                (tracks[0].AudioUrl, tracks[0].ImageUrlThumb, tracks[0].ImageUrl));
            // ep-1 has no full image URL, so a track's image is optional.
            Assert.Null(tracks[1].ImageUrl);

            // An unreachable feed yields null, not an empty list, and no exception reaches the
            // caller.
            Assert.Null(fixture.Device.Ui.Invoke(() => service.GetTracksFromRssFeed("http://127.0.0.1:9/feed.xml")).Result);
        }
    }
}
