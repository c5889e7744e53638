/*
 * Holds bindable display values for one podcast episode: identity, title, audio link, duration
 * text, author, play state and two image links. Each setter goes through SetProperty, which
 * updates the field and raises a change notification when the value differs.
 */
using MvvmHelpers;

namespace SelraRa.ViewModels.Podcasts
{
    public class PodcastTrackViewModel : BaseViewModel
    {
        bool isPlaying;
        public bool IsPlaying
        {
            get => isPlaying;
            set => SetProperty(ref isPlaying, value);
        }

        bool isStopped;
        public bool IsStopped
        {
            get => isStopped;
            set => SetProperty(ref isStopped, value);
        }

        string id;
        public string Id
        {
            get => id;
            set => SetProperty(ref id, value);
        }
        string trackTitle;
        public string TrackTitle
        {
            get => trackTitle;
            set => SetProperty(ref trackTitle, value);
        }
        string audioUrl;
        public string AudioUrl
        {
            get => audioUrl;
            set => SetProperty(ref audioUrl, value);
        }
        string duration;
        public string Duration
        {
            get => duration;
            set => SetProperty(ref duration, value);
        }
        string author;
        public string Author
        {
            get => author;
            set => SetProperty(ref author, value);
        }
        /// <summary>
        /// The field imageUrl backs ImageUrlThumb, while ImageUrl is backed by imageUrlOriginal.
        /// </summary>
        string imageUrl;
        public string ImageUrlThumb
        {
            get => imageUrl;
            set => SetProperty(ref imageUrl, value);
        }
        string imageUrlOriginal;
        public string ImageUrl
        {
            get => imageUrlOriginal;
            set => SetProperty(ref imageUrlOriginal, value);
        }
    }
}
