/*
 * Copies the section title, story fields, story image and columnist image of a NewsItem into a
 * bindable sponsored story model. It makes no conversions.
 */
using SelraRa.Models.Database.News;
using Xamarin.Forms;

namespace SelraRa.ViewModels.News.Items
{
    public class NewsItemViewSponsoredModel
    {
        public string SectionTitle { get; set; }

        public string StoryId { get; set; }

        public string Headline { get; set; }

        public string Deck { get; set; }

        public string ImageUrl { get; set; }

        public string ColumnistImage { get; set; }

        public NewsItemViewSponsoredModel(NewsItem item)
        {
            SectionTitle = item.SectionTitle;
            StoryId = item.StoryId;
            Headline = item.Headline;
            Deck = item.Deck;
            ImageUrl = item.ImageUrl;
            ColumnistImage = item.ColumnistImage;
        }
    }
}
