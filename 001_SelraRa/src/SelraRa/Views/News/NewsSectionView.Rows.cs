/*
 * Turns the items of one news group into list row models and, alongside them, story cell models,
 * picking each row's type string from the device idiom (tablet or phone) and the group type. No
 * method returns anything. Each one appends to lists the caller passes in, so the caller's call
 * order sets the order of rows and stories. Most methods build a story for every item they place
 * in a row, in row-slot order, so a story list follows what the rows show. addNotificationItem is
 * asynchronous and awaits a lookup per item, so its rows exist only after the returned task
 * completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SelraRa.Models.Database.Notifications;
using SelraRa.Services.Notifications;
using SelraRa.ViewModels.News.Items;
using SelraRa.ViewModels.Stories;
using Xamarin.Forms;

namespace SelraRa.Views.News
{
    public partial class NewsSectionView : ContentView
    {
        /// <summary>
        /// Lays out a general news group. The branch is picked first by idiom, then by group.Type.
        /// Tablet superdashboard and the default tablet layout read items[0] directly, so they need
        /// at least one item. The phone path and the chunked tablet layouts add nothing for an
        /// empty list. The premium flag passed to every model is false whenever Section is null.
        /// </summary>
        void addNews(List<NewsRowViewModel> tempRows, List<StoryCellViewModel> tempStories, Models.Database.News.NewsGroup group,
                            List<Models.Database.News.NewsItem> items)
        {
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                if (group.Type == "news_superdashboard")
                {
                    // The row type records how many of the five slots are filled, and any count of
                    // five or more maps to the five-slot type. For example, 7 items give
                    // superdash_5_tablet with items 0–4. Items 5 and 6 appear in neither the row
                    // nor the stories.
                    tempRows.Add(new NewsRowViewModel
                    {
                        Type = items.Count == 1 ? "superdash_1_tablet" :
                                    items.Count == 2 ? "superdash_2_tablet" :
                                    items.Count == 3 ? "superdash_3_tablet" :
                                    items.Count == 4 ? "superdash_4_tablet" : "superdash_5_tablet",
                        NewsItem1 = new NewsItemViewNewsModel(items[0], Section?.IsPremium ?? false),
                        NewsItem2 = items.Count > 1 ? new NewsItemViewNewsModel(items[1], Section?.IsPremium ?? false) : null,
                        NewsItem3 = items.Count > 2 ? new NewsItemViewNewsModel(items[2], Section?.IsPremium ?? false) : null,
                        NewsItem4 = items.Count > 3 ? new NewsItemViewNewsModel(items[3], Section?.IsPremium ?? false) : null,
                        NewsItem5 = items.Count > 4 ? new NewsItemViewNewsModel(items[4], Section?.IsPremium ?? false) : null
                    });

                    // Stories are added only for slots the row actually filled, in slot order, so
                    // story positions match the items shown.
                    tempStories.Add(new StoryCellViewModel(items[0], Section?.IsPremium ?? false));

                    if (items.Count > 1)
                    {
                        tempStories.Add(new StoryCellViewModel(items[1], Section?.IsPremium ?? false));
                    }
                    if (items.Count > 2)
                    {
                        tempStories.Add(new StoryCellViewModel(items[2], Section?.IsPremium ?? false));
                    }
                    if (items.Count > 3)
                    {
                        tempStories.Add(new StoryCellViewModel(items[3], Section?.IsPremium ?? false));
                    }
                    if (items.Count > 4)
                    {
                        tempStories.Add(new StoryCellViewModel(items[4], Section?.IsPremium ?? false));
                    }
                }
                else
                {
                    if (group.Type == "news_dashboard")
                    {
                        // Splits the items into rows of three. The cast to decimal keeps the
                        // fraction so Math.Ceiling can round up; integer division would drop a
                        // partial last row. For 7 items this gives 3 rows: [0,1,2], [3,4,5] and
                        // [6,–,–]. Only the first row gets the dashboard type, and the rest use
                        // the plain triple type.
                        for (int i = 0; i < Math.Ceiling((decimal)items.Count / 3); i++)
                        {
                            tempRows.Add(new NewsRowViewModel
                            {
                                Type = i == 0 ? "news_dashboard_tablet" : "news_triple_tablet",
                                NewsItem1 = new NewsItemViewNewsModel(items[i * 3], Section?.IsPremium ?? false),
                                NewsItem2 = (i * 3 + 1 < items.Count) ? new NewsItemViewNewsModel(items[i * 3 + 1], Section?.IsPremium ?? false) : null,
                                NewsItem3 = (i * 3 + 2 < items.Count) ? new NewsItemViewNewsModel(items[i * 3 + 2], Section?.IsPremium ?? false) : null
                            });

                            tempStories.Add(new StoryCellViewModel(items[i * 3], Section?.IsPremium ?? false));
                            // The same bounds checks used for NewsItem2 and NewsItem3 guard the
                            // stories, so a short final row adds only the stories it shows.
                            if (i * 3 + 1 < items.Count)
                            {
                                tempStories.Add(new StoryCellViewModel(items[i * 3 + 1], Section?.IsPremium ?? false));
                            }
                            if (i * 3 + 2 < items.Count)
                            {
                                tempStories.Add(new StoryCellViewModel(items[i * 3 + 2], Section?.IsPremium ?? false));
                            }
                        }
                    }
                    else if (group.Type == "news_firstStorySmall")
                    {
                        // Uses the same three-per-row chunking as the dashboard case, but every
                        // row, including the first, gets the triple type, so no lead story is
                        // emphasised.
                        for (int i = 0; i < Math.Ceiling((decimal)items.Count / 3); i++)
                        {
                            tempRows.Add(new NewsRowViewModel
                            {
                                Type = "news_triple_tablet",
                                NewsItem1 = new NewsItemViewNewsModel(items[i * 3], Section?.IsPremium ?? false),
                                NewsItem2 = (i * 3 + 1 < items.Count) ? new NewsItemViewNewsModel(items[i * 3 + 1], Section?.IsPremium ?? false) : null,
                                NewsItem3 = (i * 3 + 2 < items.Count) ? new NewsItemViewNewsModel(items[i * 3 + 2], Section?.IsPremium ?? false) : null
                            });

                            tempStories.Add(new StoryCellViewModel(items[i * 3], Section?.IsPremium ?? false));
                            if (i * 3 + 1 < items.Count)
                            {
                                tempStories.Add(new StoryCellViewModel(items[i * 3 + 1], Section?.IsPremium ?? false));
                            }
                            if (i * 3 + 2 < items.Count)
                            {
                                tempStories.Add(new StoryCellViewModel(items[i * 3 + 2], Section?.IsPremium ?? false));
                            }
                        }
                    }
                    else
                    {
                        // The default tablet layout puts the first item alone in a big row, then
                        // groups the remaining items in threes starting at index 1.
                        tempRows.Add(new NewsRowViewModel
                        {
                            Type = "news_big_tablet",
                            NewsItem1 = new NewsItemViewNewsModel(items[0], Section?.IsPremium ?? false)
                        });

                        tempStories.Add(new StoryCellViewModel(items[0], Section?.IsPremium ?? false));

                        // Chunking counts items.Count - 1 because item 0 is already placed, which
                        // is why each index is offset by one. For 5 items: ceil(4/3) = 2 rows,
                        // [1,2,3] and [4,–,–]. With a single item the count is 0 and only the big
                        // row exists.
                        for (int i = 0; i < Math.Ceiling((decimal)(items.Count - 1) / 3); i++)
                        {
                            tempRows.Add(new NewsRowViewModel
                            {
                                Type = "news_triple_tablet",
                                NewsItem1 = new NewsItemViewNewsModel(items[i * 3 + 1], Section?.IsPremium ?? false),
                                NewsItem2 = (i * 3 + 2 < items.Count) ? new NewsItemViewNewsModel(items[i * 3 + 2], Section?.IsPremium ?? false) : null,
                                NewsItem3 = (i * 3 + 3 < items.Count) ? new NewsItemViewNewsModel(items[i * 3 + 3], Section?.IsPremium ?? false) : null
                            });

                            tempStories.Add(new StoryCellViewModel(items[i * 3 + 1], Section?.IsPremium ?? false));
                            if (i * 3 + 2 < items.Count)
                            {
                                tempStories.Add(new StoryCellViewModel(items[i * 3 + 2], Section?.IsPremium ?? false));
                            }
                            if (i * 3 + 3 < items.Count)
                            {
                                tempStories.Add(new StoryCellViewModel(items[i * 3 + 3], Section?.IsPremium ?? false));
                            }
                        }
                    }
                }
            }
            else
            {
                // On phones every item gets its own row. The superdashboard group is capped at its
                // first five items, matching the five-slot tablet layout.
                int len = items.Count;
                if (group.Type == "news_superdashboard")
                {
                    len = Math.Min(len, 5);
                }

                for (int i = 0; i < len; i++)
                {
                    Thickness padding = new Thickness(0);
                    // The first row is big unless the group asks for a small first story.
                    // Superdashboard then overrides this with its own big and normal types.
                    string type = group.Type != "news_firstStorySmall" && i == 0 ? "news_big_phone" : "news_normal_phone";
                    if (group.Type == "news_superdashboard")
                    {
                        type = i == 0 ? "superdash_big_phone" : "superdash_normal_phone";
                        // Only the last superdashboard row gets 16 of bottom padding. It uses the
                        // capped length, so with 8 items the padding lands on row index 4 rather
                        // than on the eighth item. All other rows keep zero padding.
                        if (i == len - 1)
                        {
                            padding = new Thickness(0, 0, 0, 16);
                        }
                    }
                    tempRows.Add(new NewsRowViewModel
                    {
                        Type = type,
                        NewsItem1 = new NewsItemViewNewsModel(items[i], Section?.IsPremium ?? false),
                        Padding = padding
                    });

                    tempStories.Add(new StoryCellViewModel(items[i], Section?.IsPremium ?? false));
                }
            }
        }

        /// <summary>
        /// Lays out bookmarked items. On tablets it follows the same big-first-then-triples scheme
        /// as the default news layout, so it needs at least one item there. On phones every item,
        /// including the first, is a normal row with no big lead.
        /// </summary>
        void addBookmarks(List<NewsRowViewModel> tempRows, List<StoryCellViewModel> tempStories,
                        List<Models.Database.News.NewsItem> items)
        {
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                tempRows.Add(new NewsRowViewModel
                {
                    Type = "news_big_tablet",
                    NewsItem1 = new NewsItemViewNewsModel(items[0], Section?.IsPremium ?? false)
                });

                tempStories.Add(new StoryCellViewModel(items[0], Section?.IsPremium ?? false));

                // Chunks items 1 onward in threes, as in the default news layout. For 4 items: one
                // big row, then ceil(3/3) = 1 triple row holding [1,2,3].
                for (int i = 0; i < Math.Ceiling((decimal)(items.Count - 1) / 3); i++)
                {
                    tempRows.Add(new NewsRowViewModel
                    {
                        Type = "news_triple_tablet",
                        NewsItem1 = new NewsItemViewNewsModel(items[i * 3 + 1], Section?.IsPremium ?? false),
                        NewsItem2 = (i * 3 + 2 < items.Count) ? new NewsItemViewNewsModel(items[i * 3 + 2], Section?.IsPremium ?? false) : null,
                        NewsItem3 = (i * 3 + 3 < items.Count) ? new NewsItemViewNewsModel(items[i * 3 + 3], Section?.IsPremium ?? false) : null
                    });

                    tempStories.Add(new StoryCellViewModel(items[i * 3 + 1], Section?.IsPremium ?? false));
                    if (i * 3 + 2 < items.Count)
                    {
                        tempStories.Add(new StoryCellViewModel(items[i * 3 + 2], Section?.IsPremium ?? false));
                    }
                    if (i * 3 + 3 < items.Count)
                    {
                        tempStories.Add(new StoryCellViewModel(items[i * 3 + 3], Section?.IsPremium ?? false));
                    }
                }
            }
            else
            {
                for (int i = 0; i < items.Count; i++)
                {
                    tempRows.Add(new NewsRowViewModel
                    {
                        Type = "news_normal_phone",
                        NewsItem1 = new NewsItemViewNewsModel(items[i], Section?.IsPremium ?? false)
                    });

                    tempStories.Add(new StoryCellViewModel(items[i], Section?.IsPremium ?? false));
                }
            }
        }

        /// <summary>
        /// Adds one notification row per item on both idioms, differing only in the row type. Its
        /// story cells are built with an extra true argument that no other method here passes.
        /// </summary>
        void addNotificationsNews(List<NewsRowViewModel> tempRows, List<StoryCellViewModel> tempStories,
                                    List<Models.Database.News.NewsItem> items)
        {
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    tempRows.Add(new NewsRowViewModel
                    {
                        Type = "news_notification_tablet",
                        NewsItem1 = new NewsItemViewNewsModel(items[i], Section?.IsPremium ?? false)
                    });

                    tempStories.Add(new StoryCellViewModel(items[i], Section?.IsPremium ?? false, true));
                }
            }
            else
            {
                for (int i = 0; i < items.Count; i++)
                {
                    tempRows.Add(new NewsRowViewModel
                    {
                        Type = "news_notification_phone",
                        NewsItem1 = new NewsItemViewNewsModel(items[i], Section?.IsPremium ?? false)
                    });

                    tempStories.Add(new StoryCellViewModel(items[i], Section?.IsPremium ?? false, true));
                }
            }
        }

        /// <summary>
        /// Sponsored items are built without the premium flag and go to a story list of their own.
        /// This keeps them apart from the regular stories while still adding one row per item.
        /// </summary>
        void addSponsored(List<NewsRowViewModel> tempRows, List<StoryCellViewModel> tempSponsoredStories,
                            Models.Database.News.NewsGroup group, List<Models.Database.News.NewsItem> items)
        {
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    tempRows.Add(new NewsRowViewModel
                    {
                        Type = "sponsored_news_tablet",
                        SponsoredItem = new NewsItemViewSponsoredModel(items[i])
                    });

                    tempSponsoredStories.Add(new StoryCellViewModel(items[i]));
                }
            }
            else
            {
                for (int i = 0; i < items.Count; i++)
                {
                    tempRows.Add(new NewsRowViewModel
                    {
                        Type = "sponsored_news_phone",
                        SponsoredItem = new NewsItemViewSponsoredModel(items[i])
                    });

                    tempSponsoredStories.Add(new StoryCellViewModel(items[i]));
                }
            }
        }

        void addColumnists(List<NewsRowViewModel> tempRows, List<StoryCellViewModel> tempStories,
                                Models.Database.News.NewsGroup group, List<Models.Database.News.NewsItem> items)
        {
            // Every columnist item goes into one horizontal row via NewsList, whatever the count.
            // An empty item list still adds one row, holding an empty list.
            tempRows.Add(new NewsRowViewModel
            {
                Type = Device.Idiom == TargetIdiom.Tablet ? "columnists_horizontal_tablet" : "columnists_horizontal_phone",
                NewsList = items.Select(s => new NewsItemViewNewsModel(s, Section?.IsPremium ?? false)).ToList()
            });

            // Adds one story per columnist in item order, even though they all share one row.
            tempStories.AddRange(items.Select(s => new StoryCellViewModel(s, Section?.IsPremium ?? false)).ToList());
        }

        /// <summary>
        /// Podcasts add rows only. The story list is left as it was, so podcast items never show up
        /// among the stories.
        /// </summary>
        void addPodcasts(List<NewsRowViewModel> tempRows, List<StoryCellViewModel> tempStories,
                                Models.Database.News.NewsGroup group, List<Models.Database.News.NewsItem> items)
        {
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                // Pairs podcasts two per tablet row, again casting to decimal so a lone last item
                // gets a row. For 3 items: [0,1] and [2,–].
                for (int i = 0; i < Math.Ceiling((decimal)items.Count / 2); i++)
                {
                    tempRows.Add(new NewsRowViewModel
                    {
                        Type = group.Type == "podcasts_list_full" ? "podcasts_full_tablet" : "podcasts_tablet",
                        PodcastItem1 = new NewsItemViewPodcastModel(items[i * 2]),
                        PodcastItem2 = (i * 2 + 1 < items.Count) ? new NewsItemViewPodcastModel(items[i * 2 + 1]) : null
                    });
                }
            }
            else
            {
                for (int i = 0; i < items.Count; i++)
                {
                    tempRows.Add(new NewsRowViewModel
                    {
                        Type = group.Type == "podcasts_list_full" ? "podcasts_full_phone" : "podcasts_phone",
                        PodcastItem1 = new NewsItemViewPodcastModel(items[i])
                    });
                }
            }
        }

        void addPuzzles(List<NewsRowViewModel> tempRows, List<StoryCellViewModel> tempPuzzleStories,
                                Models.Database.News.NewsGroup group, List<Models.Database.News.NewsItem> items)
        {
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                // Puzzles are paired two per tablet row, the same way as podcasts. Each puzzle
                // also gets a story, in slot order, in the separate puzzle story list. These
                // stories are built without the premium flag.
                for (int i = 0; i < Math.Ceiling((decimal)items.Count / 2); i++)
                {
                    tempRows.Add(new NewsRowViewModel
                    {
                        Type = "puzzles_tablet",
                        PuzzleItem1 = new NewsItemViewPuzzleModel(items[i * 2]),
                        PuzzleItem2 = (i * 2 + 1 < items.Count) ? new NewsItemViewPuzzleModel(items[i * 2 + 1]) : null
                    });

                    tempPuzzleStories.Add(new StoryCellViewModel(items[i * 2]));
                    if (i * 2 + 1 < items.Count)
                    {
                        tempPuzzleStories.Add(new StoryCellViewModel(items[i * 2 + 1]));
                    }
                }
            }
            else
            {
                for (int i = 0; i < items.Count; i++)
                {
                    tempRows.Add(new NewsRowViewModel
                    {
                        Type = "puzzles_phone",
                        PuzzleItem1 = new NewsItemViewPuzzleModel(items[i])
                    });

                    tempPuzzleStories.Add(new StoryCellViewModel(items[i]));
                }
            }
        }

        void addAdItem(List<NewsRowViewModel> tempRows, List<StoryCellViewModel> tempStories, Models.Database.News.NewsGroup group, List<Models.Database.News.NewsItem> items)
        {
            // Only the ad manager banner group type yields rows. Any other group type returns
            // without adding anything. The row reuses the group type string as its own type.
            if (group.Type == "ads_googleadmanager_banner")
            {
                foreach (var item in items)
                {
                    tempRows.Add(new NewsRowViewModel
                    {
                        Type = group.Type,
                        AdItem = new NewsItemViewAdModel(item)
                    });
                }
            }
        }

        /// <summary>
        /// Builds rows that invite subscribing to notification categories. It works only for the
        /// notifications_subscribe_category group type and adds no stories.
        /// </summary>
        async Task addNotificationItem(List<NewsRowViewModel> tempRows, List<StoryCellViewModel> tempStories, Models.Database.News.NewsGroup group, List<Models.Database.News.NewsItem> items)
        {
            if (group.Type == "notifications_subscribe_category")
            {
                // If notifications are off in the system settings, it returns before any category
                // lookup, so no subscribe rows appear.
                if (!notificationsService.NotificationsEnabledInSystemSettings())
                {
                    return;
                }

                foreach (var item in items)
                {
                    // Each category is found by the item's NotificationLink. The lookups are
                    // awaited one at a time, so rows keep the item order.
                    NotificationCategory notificationCategory = await notificationsService.GetNotificationCategoryByName(item.NotificationLink);
                    // A row is added only when the category exists and its Status is false. Items
                    // whose category is not found are skipped. The row shows the category's own
                    // Title and Description together with the item.
                    if (notificationCategory != null && !notificationCategory.Status)
                    {
                        tempRows.Add(new NewsRowViewModel
                        {
                            Type = group.Type,
                            NotificationItem = new NewsItemViewNotificationModel(item,notificationCategory.Title, notificationCategory.Description)
                        });
                    }
                }
            }
        }
    }
}
