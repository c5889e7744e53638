/*
 * Backs a podcast page opened from a news podcast cell. It shows the cell's headline, image and
 * description, loads the episode list from the cell's RSS feed, and keeps each track's IsPlaying,
 * IsBusy and IsStopped flags in step with the shared media player. Load adds a handler to
 * PodcastStatus.Current.StateChanged and Unload removes it, so each Load needs a matching Unload
 * or the handler runs more than once per state change. Tapping a track builds a MediaItem and
 * hands it to PodcastStatus with a feed URL chosen by subscription state. The login and subscribe
 * commands recompute PremiumRequired afterwards.
 */
namespace SelraRa.ViewModels.Podcasts
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    using SelraRa.ViewModels.News.Items;
    using SelraRa.Services.Podcasts;

    using MediaManager;
    using MediaManager.Library;
    using MvvmHelpers;

    using Xamarin.Essentials;
    using Xamarin.Forms;
    using SelraRa.Services.Subscriptions;
    using System.Net;
    using SelraRa.ViewModels.Subscriptions;

    #endregion

    public class PodcastPageModel : BaseViewModel, ISubscriptionClickedViewModel
    {
        #region Private Variables

        private readonly IPodcastService podcastService;
        private readonly ISubscriptionAccountService subscriptionAccountService;
        /// <summary>
        /// Source of the title, image, description, both feed URLs and the premium flag; it is
        /// assigned only in the constructor.
        /// </summary>
        private NewsItemViewPodcastModel podcastCell;
        private bool isRefreshing;
        private List<PodcastTrackViewModel> tracks;
        private string podcastImageUrl;
        private string podcastDescription;
        private bool premiumRequired;

        #endregion

        #region Constructor

        /// <summary>
        /// Header properties are copied from the cell once and no tracks are fetched here, only in
        /// ReloadData; PremiumRequired is computed right away so the paywall state is set before
        /// Load runs.
        /// </summary>
        public PodcastPageModel(NewsItemViewPodcastModel podcastCell)
        {           
            this.podcastCell = podcastCell;
            this.podcastService = DependencyService.Resolve<IPodcastService>();
            this.subscriptionAccountService = DependencyService.Resolve<ISubscriptionAccountService>();

            this.Title = podcastCell.Headline;
            this.PodcastImageUrl = podcastCell.ImageUrl;
            this.PodcastDescription = podcastCell.Deck;

            this.checkIsPremium();
        }

        #endregion

        #region Public Variables
        /// <summary>
        /// Load sets this to true, and ReloadData resets it to false on both its success path and
        /// its null path.
        /// </summary>
        public bool IsRefreshing
        {
            get => this.isRefreshing;
            set => this.SetProperty(ref this.isRefreshing, value);
        }

        public string PodcastDescription
        {
            get => this.podcastDescription;
            set => this.SetProperty(ref this.podcastDescription, value);
        }

        public string PodcastImageUrl
        {
            get => this.podcastImageUrl;
            set => this.SetProperty(ref this.podcastImageUrl, value);
        }

        public List<PodcastTrackViewModel> Tracks
        {
            get => this.tracks;
            set => this.SetProperty(ref this.tracks, value);
        }

        public bool PremiumRequired
        {
            get => this.premiumRequired;
            set => this.SetProperty(ref this.premiumRequired, value);
        }

        /// <summary>
        /// The getter returns a new Command on each read, and the track parameter is ignored;
        /// tracks always come from the unsecured PodcastRssUrl.
        /// </summary>
        public ICommand ReloadData
        {
            get
            {
                return new Command<PodcastTrackViewModel>(async (track) =>
                {
                    this.Tracks = await this.podcastService.GetTracksFromRssFeed(this.podcastCell.PodcastRssUrl);

                    // A null result leaves Tracks null, and Current_StateChanged then returns
                    // early until a later reload succeeds.
                    if (this.Tracks == null)
                    {
                        this.IsRefreshing = false;
                        return;
                    }

                    // The fetched list holds new track models, so the playing mark is restored by
                    // matching the player's current queue item Id against each track Id.
                    if (MediaManager.CrossMediaManager.Current.IsPlaying())
                    {
                        var playingId = MediaManager.CrossMediaManager.Current.Queue.Current.Id;

                        foreach (var playingTrack in this.Tracks.Where(w => w.Id == playingId).ToList())
                        {
                            playingTrack.IsPlaying = true;
                            playingTrack.IsStopped = false;
                        }
                    }

                    this.IsRefreshing = false;
                });
            }
        }

        public ICommand TrackClicked
        {
            get
            {
                return new Command<PodcastTrackViewModel>(async (track) =>
                {
                    if (track == null)
                    {
                        return;
                    }

                    PodcastStatus.Current.Init();

                    // Clears every track that is playing or loading so that only the tapped track
                    // shows as active; the tapped track is then marked busy while it loads.
                    foreach (var podcast in Tracks.Where(w => w.IsPlaying || w.IsBusy).ToList())
                    {
                        podcast.IsBusy = false;
                        podcast.IsPlaying = false;
                        podcast.IsStopped = true;
                    }

                    // Set that this is the chosen item and set that it is loading
                    track.IsPlaying = false;
                    track.IsStopped = false;
                    track.IsBusy = true;

                    // Id carries the track Id so the player's queue item can later be matched back
                    // to this track, here and in ReloadData.
                    var mediaItem = new MediaItem
                    {
                        Id = track.Id,
                        MediaUri = track.AudioUrl,
                        DisplayTitle = track.TrackTitle,
                        DisplaySubtitle = track.Author,
                        DisplayImageUri = track.ImageUrlThumb,
                        AlbumImageUri = track.ImageUrl,
                        ImageUri = track.ImageUrl,
                        Artist = track.Author,
                        Album = this.podcastCell.Headline,
                        AlbumArtist = track.Author,
                        Author = track.Author,
                        DisplayDescription = this.podcastCell.Headline,
                        Genre = "Podcast",
                        MediaType = MediaType.Audio,
                        Title = track.TrackTitle,
                        IsMetadataExtracted = false,
                    };

                    // Figure out what RRS URL to use - premium URLs need the user ID in the URL
                    // The secured RRS url has a placeholder: {USER_ID}, this will be replaced with the user ID in the URL
                    var podcastRssUrl = this.podcastCell.PodcastRssUrl;
                    // The secured feed is used only for premium cells that have one. With UserId
                    // "a b", WebUtility.UrlEncode gives "a+b", and that text replaces "{USER_ID}".
                    // A premium cell whose user lacks a subscription gets null, and any other cell
                    // keeps PodcastRssUrl.
                    if (this.podcastCell.IsPremium && !String.IsNullOrEmpty(this.podcastCell.PodcastSecuredRssUrl))
                    {
                        if (SubscriptionService.SubscriptionEnabled && SubscriptionService.IsSubscribed)
                        {
                            podcastRssUrl = this.podcastCell.PodcastSecuredRssUrl.Replace("{USER_ID}", WebUtility.UrlEncode(SubscriptionService.UserId));
                        }
                        else
                        {
                            // If they don't have a subscription, then don't get any tracks
                            podcastRssUrl = null;
                        }
                    }

                    // Change podcast track when required
                    await PodcastStatus.Current.Play(mediaItem, podcastRssUrl);

                    // The outcome of Play is read back from the player, not assumed: the track
                    // shows as playing only if the queue's current item has its Id and playback is
                    // running, and otherwise it shows as stopped.
                    track.IsBusy = false;

                    if (CrossMediaManager.Current.Queue.Current.Id == track.Id && CrossMediaManager.Current.IsPlaying())
                    {
                        track.IsPlaying = true;
                        track.IsStopped = false;
                    }
                    else
                    {

                        track.IsPlaying = false;
                        track.IsStopped = true;
                    }

                });
            }
        }

        public ICommand LoginClicked
        {
            get
            {
                return new Command(async () =>
                {
                    // After the login flow returns, the paywall flag is recomputed from
                    // SubscriptionService and the shared subscription status is refreshed.
                    await this.subscriptionAccountService.OpenLogin();
                    this.checkIsPremium();
                    SubscriptionStatus.Current.RefreshStatus();
                });
            } 
        }

        public ICommand SubscribeClicked
        {
            get
            {
                return new Command(async () =>
                {
                    var url = await this.subscriptionAccountService.GetSubscribeUrl();
                    // A null or empty URL skips the browser, but the premium check and the status
                    // refresh still run.
                    if (!String.IsNullOrEmpty(url))
                    {
                        await Launcher.OpenAsync(url);
                    }
                    this.checkIsPremium();
                    SubscriptionStatus.Current.RefreshStatus();
                });
            }
        }

        #endregion

        #region Methods

        public void Load()
        {
            PodcastStatus.Current.StateChanged += Current_StateChanged;

            // Refreshing is turned on unless an earlier reload produced an empty list. With Tracks
            // null it becomes true; after a reload that returned zero tracks it stays unchanged.
            // Setting the flag fetches nothing by itself.
            if (this.Tracks == null || this.Tracks.Count > 0)
            {
                this.IsRefreshing = true;
            }

            this.checkIsPremium();
        }

        public void Unload()
        {
            PodcastStatus.Current.StateChanged -= Current_StateChanged;
        }

        // Handles when the podcast changes state
        private void Current_StateChanged(object sender, bool e)
        {
            // State changes can arrive before any tracks are loaded or after a reload returned
            // null.
            if (this.Tracks == null)
            {
                return;
            }

            // Reset all to not playing or busy
            foreach (var podcast in this.Tracks.Where(w => w.IsPlaying || w.IsBusy).ToList())
            {
                podcast.IsBusy = false;
                podcast.IsPlaying = false;
                podcast.IsStopped = true;
            }

            // See if the podcast has changed
            if (sender != null && e)
            {
                // Only when sender is non-null and the flag is true is a track re-marked, by
                // comparing sender.ToString() with each track Id.
                var id = sender.ToString();
                foreach (var playingTrack in this.Tracks.Where(w => w.Id == id).ToList())
                {
                    playingTrack.IsPlaying = playingTrack.IsBusy ? false : true;
                    playingTrack.IsStopped = false;
                }
            }
        }

        private void checkIsPremium()
        {
            // True only for a premium cell while subscriptions are enabled and the user is not
            // subscribed. With subscriptions disabled, premium content is not gated.
            this.PremiumRequired = this.podcastCell.IsPremium && SubscriptionService.SubscriptionEnabled && !SubscriptionService.IsSubscribed;
        }

        #endregion
    }
}
