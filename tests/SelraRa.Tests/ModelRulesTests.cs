using System.IO;
using System.Xml;
using System.Xml.Serialization;
using SelraRa.Framework.Extensions;
using SelraRa.Models.Manifest;
using SelraRa.Models.Podcasts;
using Xunit;

namespace SelraRa.Tests
{
    /// <summary>Part 1: the manifest and RSS shapes the services read, through the app's own model classes.</summary>
    public class ModelRulesTests
    {
        [Fact]
        public void ManifestJsonBindsEverySectionTheServicesRead()
        {
            var manifest = File.ReadAllText("Data/manifest.json").Deserialize<ManifestJson>();

            var news = Assert.Single(manifest.Sections);
            Assert.Equal(("news", "#F15821", "/news/"), (news.Name, news.Color, news.Url));
            Assert.Equal(5, Assert.Single(news.Content).Count);
            Assert.Equal("local", Assert.Single(news.Subsections).Name);
            Assert.Equal("hidden", Assert.Single(news.HiddenSubsections).Name);
            Assert.Equal("terms", Assert.Single(Assert.Single(manifest.Settings).Items).Name);
            Assert.True(Assert.Single(manifest.Notifications.Categories).Status);
            Assert.Equal(("6.7.0", 2), (manifest.OneTrust.ApiVersion.Android, manifest.OneTrust.ReconsentNumber));
            Assert.Equal(("naviga", 1, 3, "android-id"), (manifest.Subscription.Type, manifest.Subscription.ReloginNumber, manifest.Subscription.VisitsCounter.Visits, manifest.Subscription.Auth0.AndroidClientId));
            Assert.Equal((10, 5), (manifest.RateApp.Visits, manifest.RateApp.CrashFree));
            Assert.Equal(30, manifest.TrackingConsent.AskAgainDays);
            Assert.Equal("/1234/app/mpu", Assert.Single(manifest.Ads.Slots).UnitPath);
            Assert.True(manifest.Permutive.Enabled);
            Assert.False(manifest.Permutive.UserAgentEnabled);
        }

        [Fact]
        public void PodcastRssReadsItunesFieldsAndLeavesMissingImageEmpty()
        {
            var serializer = new XmlSerializer(typeof(PodcastRss));
            using var reader = XmlReader.Create("Data/podcast.xml", new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore });
            var rss = (PodcastRss)serializer.Deserialize(reader);

            Assert.Equal(2, rss.Channel.Item.Count);
            var first = rss.Channel.Item[0];
            Assert.Equal(("Episode 2", "ep-2", "http://127.0.0.1/audio/ep2.mp3"), (first.Title, first.Guid.Text, first.Enclosure.Url));
            Assert.Equal(("Newsroom", "00:30", "http://127.0.0.1/img/ep2-original.jpg"), (first.Author, first.Duration, first.Image.Href));
            Assert.Null(rss.Channel.Item[1].Image);
        }
    }
}
