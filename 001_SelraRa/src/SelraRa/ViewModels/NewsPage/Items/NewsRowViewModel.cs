/*
 * Holds one row of a section list. Type names the layout, and the template selector uses it to
 * choose which template draws the row. The slots fill only as the layout needs, so any slot that
 * layout does not use stays null.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace SelraRa.ViewModels.News.Items
{
    public class NewsRowViewModel
    {
        /// <summary>
        /// Must match one of the selector's case strings exactly; an unknown value makes the
        /// selector return null.
        /// </summary>
        public string Type { get; set; }

        public Thickness Padding { get; set; }

        public NewsItemViewTitleModel TitleItem { get; set; }

        public NewsItemViewStaticItemModel StaticItem { get; set; }

        public NewsItemViewNewsModel NewsItem1 { get; set; }

        public NewsItemViewNewsModel NewsItem2 { get; set; }

        public NewsItemViewNewsModel NewsItem3 { get; set; }

        public NewsItemViewNewsModel NewsItem4 { get; set; }

        public NewsItemViewNewsModel NewsItem5 { get; set; }

        public List<NewsItemViewNewsModel> NewsList { get; set; }

        public NewsItemViewPodcastModel PodcastItem1 { get; set; }

        public NewsItemViewPodcastModel PodcastItem2 { get; set; }

        public NewsItemViewSponsoredModel SponsoredItem { get; set; }

        public NewsItemViewPuzzleModel PuzzleItem1 { get; set; }

        public NewsItemViewPuzzleModel PuzzleItem2 { get; set; }

        public NewsItemViewAdModel AdItem { get; set; }

        public NewsItemViewNotificationModel NotificationItem { get; set; }

        public NewsRowViewModel()
        {
            // Rows have zero padding unless the builder sets another value.
            Padding = new Thickness(0);
        }
    }
}
