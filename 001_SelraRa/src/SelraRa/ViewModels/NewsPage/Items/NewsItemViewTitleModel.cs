/*
 * Copies the title, colour and link of a NewsGroup into the bindable header model for that group.
 */
using SelraRa.Models.Database.News;

namespace SelraRa.ViewModels.News.Items
{
    public class NewsItemViewTitleModel
    {
        public string Title { get; set; }

        public string Color { get; set; }

        public string Link { get; set; }

        public NewsItemViewTitleModel(NewsGroup group)
        {
            Title = group.Title;
            Color = group.Color;
            Link = group.Link;
        }
    }
}
