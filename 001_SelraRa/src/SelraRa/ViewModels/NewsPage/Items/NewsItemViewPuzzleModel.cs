/*
 * Copies the section title, story fields, image and colour string of a NewsItem into a bindable
 * puzzle tile model. It makes no conversions.
 */
using SelraRa.Models.Database.News;

namespace SelraRa.ViewModels.News.Items
{
    public class NewsItemViewPuzzleModel
    {
        public string SectionTitle { get; set; }

        public string StoryId { get; set; }

        public string Headline { get; set; }

        public string Deck { get; set; }

        public string ImageUrl { get; set; }

        public string Color { get; set; }

        public NewsItemViewPuzzleModel(NewsItem item)
        {
            SectionTitle = item.SectionTitle;
            StoryId = item.StoryId;
            Headline = item.Headline;
            Deck = item.Deck;
            ImageUrl = item.ImageUrl;
            Color = item.Color;
        }
    }
}
