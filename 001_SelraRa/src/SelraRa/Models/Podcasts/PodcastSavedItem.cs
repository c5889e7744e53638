
/*
 * Plain data holder for one saved podcast entry, with no logic of its own. It carries an id, a
 * media URI, display title, subtitle, description and image URIs, album and other image URIs,
 * artist, album, album artist, author, genre and title strings, a premium flag and a PodcastRss
 * string.
 */
namespace SelraRa.Models.Podcasts
{
    public class PodcastSavedItem
    {
        public bool IsPremium { get; set; }

        public string PodcastRss { get; set; }

        public string Id { get; set; }

        public string MediaUri { get; set; }

        public string DisplayTitle { get; set; }

        public string DisplaySubtitle { get; set; }

        public string DisplayImageUri { get; set; }

        public string AlbumImageUri { get; set; }

        public string ImageUri { get; set; }

        public string Artist { get; set; }

        public string Album { get; set; }

        public string AlbumArtist { get; set; }

        public string Author { get; set; }

        public string DisplayDescription { get; set; }

        public string Genre { get; set; }

        public string Title { get; set; }
    }
}
