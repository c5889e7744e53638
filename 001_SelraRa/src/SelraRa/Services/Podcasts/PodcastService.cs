/*
 * Downloads a podcast RSS feed through the shared rest service, deserialises it into PodcastRss
 * and maps at most the first 50 items to PodcastTrackViewModel objects, each starting in the
 * stopped state. Any failure, whether an empty response, a network error or a malformed feed,
 * yields null instead of an exception.
 */
using SelraRa.Models.Notifications;
using SelraRa.Models.Podcasts;
using SelraRa.Services.AppDiagnostics;
using SelraRa.Services.Rest;
using SelraRa.ViewModels.Podcasts;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SelraRa.Services.Podcasts
{
    public class PodcastService : IPodcastService
    {
        private readonly IRestService restService;

        public PodcastService()
        {
            restService = DependencyService.Resolve<IRestService>();
        }

        public async Task<List<PodcastTrackViewModel>> GetTracksFromRssFeed(string feedUrl)
        {
            try
            {
                Microsoft.AppCenter.Analytics.Analytics.TrackEvent("PodcastService_GetTracksFromRssFeed");

                // isJson is false because the body is XML, so the rest service returns null only
                // for an empty body.
                var result = await restService.GetStringAsync(feedUrl, isJson: false);

                if (result == null)
                {
                    return null;
                }

                XmlSerializer serializer = new XmlSerializer(typeof(PodcastRss));

                // DTDs are ignored and no resolver is set, so the reader does not fetch DTDs or
                // external entities that the feed references.
                var readerSettings = new XmlReaderSettings
                {
                    DtdProcessing = DtdProcessing.Ignore,
                    XmlResolver = null
                };

                using (StringReader reader = new StringReader(result))
                using (XmlReader xmlReader = XmlReader.Create(reader, readerSettings))
                {
                    var rss = (PodcastRss)serializer.Deserialize(xmlReader);

                    // Image URLs are rewritten by suffix. An href ending in -original.jpg or
                    // -t3000x3000.jpg yields -large.jpg for the thumbnail and -t500x500.jpg for
                    // the full image. Other hrefs pass through unchanged, and items without an
                    // image get null for both.
                    return rss.Channel.Item.Take(50).Select(s => new PodcastTrackViewModel
                    {
                        IsPlaying = false,
                        IsStopped = true,
                        Id = s.Guid.Text,
                        TrackTitle = s.Title,
                        AudioUrl = s.Enclosure.Url,
                        Author = s.Author,
                        Duration = s.Duration,
                        ImageUrlThumb = s.Image?.Href.Replace("-original.jpg", "-large.jpg").Replace("-t3000x3000.jpg", "-large.jpg"),
                        ImageUrl = s.Image?.Href.Replace("-original.jpg", "-t500x500.jpg").Replace("-t3000x3000.jpg", "-t500x500.jpg")
                    }).ToList();
                }
            }
            catch (TaskCanceledException)
            {
            }
            catch (OperationCanceledException)
            {
            }
            catch (TimeoutException)
            {
                // Do nothing
            }
            catch (HttpRequestException)
            {
                // Do nothing
            }
            catch (SocketException)
            {
                // Do nothing
            }
            catch (WebException)
            {
                // Do nothing
            }
            catch (Exception exc)
            {
                // A feed that is not RSS, or an item without a guid or enclosure
                AppDiagnosticsService.TrackError(exc, "Podcasts", "PodcastService_GetTracksFromRssFeed");
            }

            // Cancellation, timeouts and network errors end here without logging; only other
            // exceptions are reported to diagnostics first.
            return null;
        }
    }
}
