/*
 * Maps a NewsItem to a title, link and image for a static button or banner row.
 */
using SelraRa.Models.Database.News;
using Xamarin.Forms;

namespace SelraRa.ViewModels.News.Items
{
    public class NewsItemViewStaticItemModel
    {
        public string Title { get; set; }

        public string Url { get; set; }

        public string Image { get; set; }

        public NewsItemViewStaticItemModel(NewsItem item)
        {
            Title = item.Headline;
            Url = item.AmpUrl;
            // The image is picked once, when the model is built: tablets get TabletImage, every
            // other idiom gets PhoneImage.
            Image = Device.Idiom == TargetIdiom.Tablet ? item.TabletImage : item.PhoneImage;
        }
    }
}
