/*
 * Declares one async call turning an RSS feed URL into a list of podcast track view models.
 */
using SelraRa.ViewModels.Podcasts;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SelraRa.Services.Podcasts
{
    public interface IPodcastService
    {
        Task<List<PodcastTrackViewModel>> GetTracksFromRssFeed(string feedUrl);
    }
}
