/*
 * Refreshes the stored news layout for one app section. It reads the section's configured content
 * blocks from the local database, downloads JSON story lists for the news-type blocks in parallel,
 * turns each kept block into a NewsGroup with its NewsItems, and replaces the section's saved
 * groups and items. DownloadStories drives the flow, while downloadNews, addItems and the static,
 * ad and notification helpers build the pieces. A SemaphoreSlim per section, held in a static
 * dictionary, serialises refreshes of the same section across all instances; the response cache
 * and the used-id list live only for one refresh.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SelraRa.Models.Api.Stories;
using SelraRa.Models.Database.News;
using SelraRa.Models.Database.Sections;
using SelraRa.Services.Rest;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using WebUtility = System.Net.WebUtility;

namespace SelraRa.Services.Api
{
    public class ApiService : IApiService
    {
        private readonly IRestService restService;

        /// <summary>
        /// The lock table is static, so every ApiService instance shares the same per-section
        /// semaphores.
        /// </summary>
        static ApiService()
        {
            sectionLoadLockObjects = new Dictionary<string, SemaphoreSlim>();
        }

        public ApiService()
        {
            restService = DependencyService.Resolve<IRestService>();
        }

#region STORIES

        /// <summary>
        /// Fetches one API URL as text, memoised in the per-refresh cache so blocks sharing a URL
        /// can reuse the reply. Since all downloads are started before any is awaited, two blocks
        /// with the same URL usually both miss the cache and both download; the second ContainsKey
        /// check keeps the later finisher from throwing on a duplicate Add. Null or empty replies
        /// are never cached.
        /// </summary>
        private async Task<string> downloadNews(string apiUrl, Dictionary<string, string> cache)
        {
            if (cache.ContainsKey(apiUrl))
            {
                return cache[apiUrl];
            }

            string newsStr = await restService.GetStringAsync(apiUrl, true);
            if (!string.IsNullOrEmpty(newsStr) && !cache.ContainsKey(apiUrl))
            {
                cache.Add(apiUrl, newsStr);
            }

            return newsStr;
        }

        /// <summary>
        /// Builds one group from the block's metadata and turns downloaded stories into items in
        /// source order. A story whose Id is already in usedIds is skipped, and each taken Id is
        /// recorded, so a story appears only in the first block of the section that lists it. Count
        /// caps how many items are taken, and zero or less means no cap. Example: Count 3 with
        /// stories A, B, C, D where B was used earlier yields A, C, D with Order 0, 1, 2.
        /// </summary>
        private (NewsGroup, List<NewsItem>) addItems(string sectionName,
                                                     SectionContent sectionContent,
                                                     List<StoryApi> stories,
                                                     List<string> usedIds)
        {
            NewsGroup ng = new NewsGroup
                           {
                               SectionName = sectionName,
                               Type = sectionContent.Type,
                               Title = sectionContent.Title,
                               Color = sectionContent.Color,
                               Link = sectionContent.Link
                           };

            List<NewsItem> newsItems = new List<NewsItem>();

            var count = 0;
            foreach (StoryApi item in stories)
            {
                if (sectionContent.Count > 0 && count >= sectionContent.Count)
                {
                    break;
                }

                if (!usedIds.Contains(item.Id))
                {
                    // Text fields are HTML-decoded, then a null result becomes empty before
                    // trimming; the deck also loses square-bracket codes and the section title is
                    // upper-cased. Only the first image URL is kept, label flags test Labels for
                    // exact tags, and a present superdashboard title gets a trailing space,
                    // otherwise it is empty.
                    newsItems.Add(new NewsItem
                                  {
                                      Order = count,
                                      SectionName = sectionName,
                                      SectionTitle = (WebUtility.HtmlDecode(item.Section) ?? "").ToUpper().Trim(),
                                      StoryId = item.Id,
                                      Headline = (WebUtility.HtmlDecode(item.Headline) ?? "").Trim(),
                                      Deck = removeBBCodesFromText(WebUtility.HtmlDecode(item.Deck) ?? "").Trim(),
                                      ImageUrl = item.ImageUrl == null || item.ImageUrl.Count == 0 ? null : item.ImageUrl[0],
                                      AmpUrl = item.AmpUrl,
                                      ShareUrl = item.ShareUrl,
                                      ColumnistImage = item.ColumnistImage,
                                      PodcastRssUrl = item.PodcastRssUrl,
                                      PodcastSecuredRssUrl = item.PodcastSecuredRssUrl,
                                      PaywallArticleOn = item.PaywallArticleOn,
                                      PaywallArticleCountOn = item.PaywallArticleCountOn,
                                      LabelsLive = item.Labels != null && item.Labels.Contains("liveblog"),
                                      LabelsLiveSport = item.Labels != null && item.Labels.Contains("livesport"),
                                      LabelsLongread = item.Labels != null && item.Labels.Contains("longread"),
                                      SuperdashboardTitle = item.Superdashboard == null || string.IsNullOrWhiteSpace(item.Superdashboard.Title) ? "" : WebUtility.HtmlDecode(item.Superdashboard.Title + " "),
                                      Color = item.Color
                                  });

                    usedIds.Add(item.Id);
                    count++;
                }
            }

            return (ng, newsItems);
        }

        /// <summary>
        /// Static block: a single item reuses the block's Title as headline and its ApiUrl as the
        /// link to open, together with the phone and tablet images; nothing is downloaded for it.
        /// </summary>
        private (NewsGroup, List<NewsItem>) addStaticItem(string sectionName, SectionContent sectionContent)
        {
            NewsGroup ng = new NewsGroup();
            ng.SectionName = sectionName;
            ng.Type = sectionContent.Type;

            List<NewsItem> newsItems = new List<NewsItem>();

            newsItems.Add(new NewsItem
                          {
                              Headline = sectionContent.Title,
                              AmpUrl = sectionContent.ApiUrl,
                              PhoneImage = sectionContent.PhoneImage,
                              TabletImage = sectionContent.TabletImage
                          });

            return (ng, newsItems);
        }

        /// <summary>
        /// Ad block: a single item holding the ad unit path, size and all targeting values copied
        /// from the block.
        /// </summary>
        private (NewsGroup, List<NewsItem>) addAdItem(string sectionName, SectionContent sectionContent)
        {
            NewsGroup ng = new NewsGroup();
            ng.SectionName = sectionName;
            ng.Type = sectionContent.Type;

            List<NewsItem> newsItems = new List<NewsItem>();

            newsItems.Add(new NewsItem
                          {
                              AdUnitPath = sectionContent.AdUnitPath,
                              AdSize = sectionContent.AdSize,
                              AdTargeting = sectionContent.AdTargeting,
                              AdTargetingGlobal = sectionContent.AdTargetingGlobal,
                              AdTargetingSection = sectionContent.AdTargetingSection,
                              AdTargetingSubsection = sectionContent.AdTargetingSubsection
                          });

            return (ng, newsItems);
        }

        /// <summary>
        /// Notification block: a single item whose NotificationLink is the block's Link.
        /// </summary>
        private (NewsGroup, List<NewsItem>) addNotificationItem(string sectionName, SectionContent sectionContent)
        {
            NewsGroup ng = new NewsGroup();
            ng.SectionName = sectionName;
            ng.Type = sectionContent.Type;

            List<NewsItem> newsItems = new List<NewsItem>();

            newsItems.Add(new NewsItem
                          {
                              NotificationLink = sectionContent.Link
                          });

            return (ng, newsItems);
        }

        /// <summary>
        /// Deletes every run from '[' to the next ']', while an unclosed '[' is left in place.
        /// Example: "Read [b]this[/b]" becomes "Read this".
        /// </summary>
        private string removeBBCodesFromText(string text)
        {
            text = System.Text.RegularExpressions.Regex.Replace(text, @"\[[^\]]*\]", "");
            return text;
        }

#endregion

        /// <summary>
        /// One semaphore per section name, created on first use in DownloadStories and never
        /// removed.
        /// </summary>
        private static Dictionary<string, SemaphoreSlim> sectionLoadLockObjects;

        /// <summary>
        /// Only one refresh per section runs at a time; a second call for the same section waits,
        /// then runs the whole refresh again. Without internet it returns and leaves stored data
        /// untouched.
        /// </summary>
        public async Task DownloadStories(string sectionName)
        {
            if (!sectionLoadLockObjects.ContainsKey(sectionName))
            {
                sectionLoadLockObjects.Add(sectionName, new SemaphoreSlim(1, 1));
            }

            await sectionLoadLockObjects[sectionName].WaitAsync();

            try
            {
                // The offline check sits inside the try, so the finally still releases the
                // semaphore on this early return.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    return;
                }

                Dictionary<string, string> cache = new Dictionary<string, string>();

                // The section's block configuration comes from the local database, not from the
                // network.
                List<SectionContent> sectionContents = await (await App.Database.Collection<SectionContent>())
                                                             .Where(w => w.SectionName == sectionName)
                                                             .ToListAsync();

                if (sectionContents != null)
                {
                    List<(SectionContent, Task<string>)> downloadTasks = new List<(SectionContent, Task<string>)>();

                    foreach (SectionContent sectionContent in sectionContents)
                    {
                        // Types in this first list need a story download. Those in the second list
                        // need no network and get an already completed empty-string task, so every
                        // kept block sits in one list in configured order. Any other type is
                        // dropped entirely.
                        if (sectionContent.Type == "news_superdashboard"
                            || sectionContent.Type == "news_dashboard"
                            || sectionContent.Type == "news_firstStorySmall"
                            || sectionContent.Type == "news_firstStoryBig"
                            || sectionContent.Type == "columnists_horizontal"
                            || sectionContent.Type == "podcasts_list"
                            || sectionContent.Type == "podcasts_list_full"
                            || sectionContent.Type == "sponsored_news"
                            || sectionContent.Type == "puzzles_list"
                        )
                        {
                            downloadTasks.Add((sectionContent, downloadNews(sectionContent.ApiUrl, cache)));
                        } else if (sectionContent.Type == "static_banners_openurl"
                            || sectionContent.Type == "static_buttons_openurl"
                            || sectionContent.Type == "ads_googleadmanager_banner"
                            || sectionContent.Type == "notifications_subscribe_category"
                        )
                        {
                            downloadTasks.Add((sectionContent, Task.FromResult("")));
                        }
                    }

                    // All downloads run concurrently, and this waits for every one, so the later
                    // awaits only read finished results. A failed download faults WhenAll, and the
                    // exception leaves the method after the semaphore is released, before anything
                    // is deleted.
                    await Task.WhenAll(downloadTasks.Select(s => s.Item2).ToList());

                    List<(NewsGroup, List<NewsItem>)> groups = new List<(NewsGroup, List<NewsItem>)>();

                    // Shared across blocks in configured order, so earlier blocks claim stories
                    // first.
                    List<string> usedIds = new List<string>();
                    foreach (var downloadTask in downloadTasks)
                    {
                        // Dispatch is by type prefix: static_, ads_ and notifications_; everything
                        // else is handled as a downloaded news list.
                        if (downloadTask.Item1.Type.StartsWith("static_"))
                        {
                            (NewsGroup ng, List<NewsItem> ni) = addStaticItem(sectionName, downloadTask.Item1);
                            if (ni.Count > 0)
                            {
                                groups.Add((ng, ni));
                            }
                        } else if (downloadTask.Item1.Type.StartsWith("ads_"))
                        {
                            (NewsGroup ng, List<NewsItem> ni) = addAdItem(sectionName, downloadTask.Item1);
                            if (ni.Count > 0)
                            {
                                groups.Add((ng, ni));
                            }
                        } else if (downloadTask.Item1.Type.StartsWith("notifications_"))
                        {
                            (NewsGroup ng, List<NewsItem> ni) = addNotificationItem(sectionName, downloadTask.Item1);
                            if (ni.Count > 0)
                            {
                                groups.Add((ng, ni));
                            }
                        } else
                        {
                            string news = await downloadTask.Item2;
                            if (!string.IsNullOrEmpty(news))
                            {
                                // The reply is parsed as a JSON array of stories; malformed JSON
                                // throws here, before any stored data is deleted.
                                List<StoryApi> stories = JsonConvert.DeserializeObject<List<StoryApi>>(news);

                                (NewsGroup ng, List<NewsItem> ni) = addItems(sectionName, downloadTask.Item1, stories, usedIds);
                                if (ni.Count > 0)
                                {
                                    groups.Add((ng, ni));
                                }
                            }
                        }
                    }

                    // Stored data is replaced only when at least one group was built, so an
                    // all-empty refresh keeps the previously saved content.
                    if (groups.Count > 0)
                    {
                        // The section's old items and groups are removed first, so the inserts
                        // below replace them rather than add to them.
                        await (await App.Database.Collection<NewsItem>()).Where(w => w.SectionName == sectionName)
                                                                         .DeleteAsync();
                        await (await App.Database.Collection<NewsGroup>()).Where(w => w.SectionName == sectionName)
                                                                          .DeleteAsync();

                        for (int i = 0; i < groups.Count; i++)
                        {
                            // Group order follows the kept blocks, not the configured positions;
                            // e.g. blocks A, B with no stories, and C give A Order 0 and C Order
                            // 1.
                            groups[i].Item1.Order = i;
                            // The int returned by saving the group is written into each of its
                            // items as NewsGroupId, so each group must be saved before its items.
                            int groupId = await App.Database.SaveEntityAsync(groups[i].Item1);

                            foreach (NewsItem newsItem in groups[i].Item2)
                            {
                                newsItem.NewsGroupId = groupId;
                                await App.Database.SaveEntityAsync(newsItem);
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs on early return and on exceptions alike, so the section's semaphore is
                // released whenever the method exits.
                sectionLoadLockObjects[sectionName].Release();
            }
        }
    }
}
