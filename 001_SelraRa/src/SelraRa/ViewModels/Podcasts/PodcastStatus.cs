/*
 * Tracks the state of one shared podcast player for the UI and connects it to CrossMediaManager,
 * Xamarin.Essentials Preferences and analytics. Init attaches MediaStateChanged and
 * MediaPositionChanged to the player. Those handlers copy player state into the bindable
 * properties of the static Current instance and store the episode's duration and position. Play
 * starts an item and stores its metadata as JSON. LoadSavedMediaItem, which does nothing once the
 * player is loaded, reads those preferences back to show a paused item without starting the
 * player. PlayClicked then initializes the player, plays that item and seeks to the stored
 * position, while CancelClicked stops playback and deletes the stored values.
 */
using System;
using System.Collections.Generic;
using MediaManager;
using MediaManager.Library;
using MediaManager.Playback;
using MvvmHelpers;
using Xamarin.Forms;
using System.Threading.Tasks;
using SelraRa.Framework.Toasts;
using SelraRa.Infrastructure;
using SelraRa.Models.Podcasts;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using SelraRa.Services.AppDiagnostics;
using SelraRa.Views.Podcasts;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using MediaManager.Player;

namespace SelraRa.ViewModels.Podcasts
{
    public class PodcastStatus : BaseViewModel
    {
        /// <summary>
        /// Shared instance that the static MediaStateChanged handler writes into, so bindings must
        /// target this object for player updates to reach the UI.
        /// </summary>
        public static PodcastStatus Current = new PodcastStatus();
        /// <summary>
        /// Raised from MediaStateChanged with the queue item's Id as sender (null when the queue or
        /// its current item is null) and true only while the player is active and playing.
        /// </summary>
        public event EventHandler<bool> StateChanged;

        /// <summary>
        /// Set once by Init. It prevents a second subscription of the player handlers and makes
        /// LoadSavedMediaItem return without touching state.
        /// </summary>
        bool playerLoaded;

        bool isActive;
        public bool IsActive
        {
            get => isActive;
            set => SetProperty(ref isActive, value);
        }

        bool isSavedItem;
        public bool IsSavedItem
        {
            get => isSavedItem;
            set => SetProperty(ref isSavedItem, value);
        }

        bool isLoadingSavedItem;
        public bool IsLoadingSavedItem
        {
            get => isLoadingSavedItem;
            set => SetProperty(ref isLoadingSavedItem, value);
        }

        bool isPlaying;
        public bool IsPlaying
        {
            get => isPlaying;
            set => SetProperty(ref isPlaying, value);
        }

        bool isPaused;
        public bool IsPaused
        {
            get => isPaused;
            set => SetProperty(ref isPaused, value);
        }

        bool isBuffering;
        public bool IsBuffering
        {
            get => isBuffering;
            set => SetProperty(ref isBuffering, value);
        }

        string trackTitle;
        public string TrackTitle
        {
            get => trackTitle;
            set => SetProperty(ref trackTitle, value);
        }

        string podcastTitle;
        public string PodcastTitle
        {
            get => podcastTitle;
            set => SetProperty(ref podcastTitle, value);
        }

        string podcastImageUrl;
        public string PodcastImageUrl
        {
            get => podcastImageUrl;
            set => SetProperty(ref podcastImageUrl, value);
        }

        /// <summary>
        /// Percentage from 0 to 100 of position over duration, not seconds.
        /// </summary>
        double progress;
        public double Progress
        {
            get => progress;
            set => SetProperty(ref progress, value);
        }

        string currentPosition;
        public string CurrentPosition
        {
            get => currentPosition;
            set => SetProperty(ref currentPosition, value);
        }

        string currentRemainingPosition;
        public string CurrentRemainingPosition
        {
            get => currentRemainingPosition;
            set => SetProperty(ref currentRemainingPosition, value);
        }

        /// <summary>
        /// While true, RefreshMediaPosition returns at once. PlayClicked sets it during the
        /// saved-item load so the restored progress is not overwritten before the seek finishes.
        /// </summary>
        public bool DisablePositionChanges { get; set; }

        float speed = 1f;
        public float Speed
        {
            get => speed;
            set => SetProperty(ref speed, value);
        }

        /// <summary>
        /// Feed URL of the playing podcast. When it is null or empty, SubscribeInPodcastApp shows a
        /// toast instead of the popup, and OpenInApplePodcasts does nothing.
        /// </summary>
        string currentPodcastRss;
        public string CurrentPodcastRss
        {
            get => currentPodcastRss;
            set => SetProperty(ref currentPodcastRss, value);
        }


        public System.Windows.Input.ICommand PlayClicked => new Command(async () =>
        {
            // A restored item has not been handed to the player yet, so it must be initialized,
            // played and sought. Otherwise the player already holds an item and only resumes.
            if (IsSavedItem && savedMediaItem != null)
            {
                Analytics.TrackEvent("PodcastStatus_PlayClicked_SavedItem");
                DisablePositionChanges = true;
                IsLoadingSavedItem = true;
                // Init has to come before Play so the state and position handlers are attached
                // when playback starts.
                Init();
                await Play(savedMediaItem, CurrentPodcastRss);
                // A stored position of zero skips the seek, so the item simply starts from the
                // beginning.
                if (savedMediaItemPosition != TimeSpan.Zero)
                    await CrossMediaManager.Current.SeekTo(savedMediaItemPosition);
                DisablePositionChanges = false;
                IsLoadingSavedItem = false;
            }
            else
            {
                Analytics.TrackEvent("PodcastStatus_PlayClicked");
                await CrossMediaManager.Current.Play();
            }
        });

        public System.Windows.Input.ICommand PauseClicked => new Command(async () =>
        {
            Analytics.TrackEvent("PodcastStatus_PauseClicked");
            await CrossMediaManager.Current.Pause();
        });

        public System.Windows.Input.ICommand CancelClicked => new Command(async () =>
        {
            Analytics.TrackEvent("PodcastStatus_CancelClicked");
            // A restored item never started the player, so no state event will clear the bar. The
            // flags are reset here by hand.
            if (IsSavedItem)
            {
                IsActive = false;
                IsSavedItem = false;
                IsPlaying = false;
                IsPaused = true;
                IsBuffering = false;
            }

            // Stopping is only attempted if Init ran, which avoids touching a player that was
            // never set up.
            if (playerLoaded)
            {
                CrossMediaManager.Current.Notification.Enabled = false;
                await CrossMediaManager.Current.Stop();
            }
            // Deleting all three keys means LoadSavedMediaItem finds no item on the next launch.
            Preferences.Remove(Constants.PodcastsCurrentMediaItem);
            Preferences.Remove(Constants.PodcastsCurrentMediaItemDuration);
            Preferences.Remove(Constants.PodcastsCurrentMediaItemPosition);
        });

        public System.Windows.Input.ICommand StepForward => new Command(async () =>
        {
            Analytics.TrackEvent("PodcastStatus_StepForward");
            await CrossMediaManager.Current.StepForward();
            // Stores whole seconds after the step (15 s each way, set in Init), so a restart
            // resumes from the stepped position.
            Preferences.Set(Constants.PodcastsCurrentMediaItemPosition, (int)CrossMediaManager.Current.Position.TotalSeconds);
        });

        public System.Windows.Input.ICommand StepBackward => new Command(async () =>
        {
            Analytics.TrackEvent("PodcastStatus_StepBackward");
            await CrossMediaManager.Current.StepBackward();
            Preferences.Set(Constants.PodcastsCurrentMediaItemPosition, (int)CrossMediaManager.Current.Position.TotalSeconds);
        });

        public System.Windows.Input.ICommand ChangeSpeed => new Command(async () =>
        {
            var speed = await Application.Current.MainPage.DisplayActionSheet("Speed", "Cancel", null, "0.5x", "0.75x", "Normal", "1.25x", "1.5x", "1.75x", "2x");
            Analytics.TrackEvent("PodcastStatus_ChangeSpeed", new Dictionary<string, string> { { "Speed", speed } });
            // A result that matches no case, such as the Cancel choice, leaves both the player
            // speed and Speed unchanged.
            switch (speed)
            {
                case "0.5x":
                    CrossMediaManager.Current.Speed = Speed = 0.5f;
                    break;
                case "0.75x":
                    CrossMediaManager.Current.Speed = Speed = 0.75f;
                    break;
                case "Normal":
                    CrossMediaManager.Current.Speed = Speed = 1f;
                    break;
                case "1.25x":
                    CrossMediaManager.Current.Speed = Speed = 1.25f;
                    break;
                case "1.5x":
                    CrossMediaManager.Current.Speed = Speed = 1.5f;
                    break;
                case "1.75x":
                    CrossMediaManager.Current.Speed = Speed = 1.75f;
                    break;
                case "2x":
                    CrossMediaManager.Current.Speed = Speed = 2f;
                    break;
            }
        });

        public System.Windows.Input.ICommand SubscribeInPodcastApp => new Command(async () =>
        {
            Analytics.TrackEvent("PodcastStatus_SubscribeInPodcastApp");
            if (string.IsNullOrEmpty(CurrentPodcastRss))
            {
                await Toast.ShowToast("Available only for subscribed users.");
            }
            else
            {
                await Application.Current.MainPage.Navigation.PushPopupAsync(new PodcastFullPlayerSubscribeView());
            }
        });

        public System.Windows.Input.ICommand OpenInApplePodcasts => new Command(async () =>
        {
            Analytics.TrackEvent("PodcastStatus_OpenInApplePodcasts");
            if (!string.IsNullOrEmpty(CurrentPodcastRss))
            {
                await Launcher.OpenAsync(CurrentPodcastRss.Replace("https:", "podcast:"));
            }
        });

        public System.Windows.Input.ICommand CopyPodcastUrl => new Command(async () =>
        {
            Analytics.TrackEvent("PodcastStatus_CopyPodcastUrl");
            await Clipboard.SetTextAsync(CurrentPodcastRss);
            await Toast.ShowToast("Podcast link copied to clipboard.");
        });

        public void Init()
        {
            // Guarded so repeated calls, for example from PlayClicked, do not add the same
            // handlers twice.
            if (!playerLoaded)
            {
                Analytics.TrackEvent("PodcastStatus_Init");
                if (Device.RuntimePlatform == "iOS") // Force initialization for iOS. Otherwise it will not be initialized until the app is resumed (perhaps a bug in MediaManager).
                    CrossMediaManager.Current.Init();
                // Playback speed is reset to normal on every first initialization, including after
                // a restore.
                CrossMediaManager.Current.Speed = Speed = 1f;
                CrossMediaManager.Current.StateChanged += MediaStateChanged;
                CrossMediaManager.Current.PositionChanged += MediaPositionChanged;
                CrossMediaManager.Current.StepSizeBackward = TimeSpan.FromSeconds(15);
                CrossMediaManager.Current.StepSizeForward = TimeSpan.FromSeconds(15);
                playerLoaded = true;
            }
        }

        /// <summary>
        /// Starts the item, turns on the media notification and refreshes its metadata from the
        /// queue's current item. It then records the feed URL and serializes the item's fields as
        /// JSON so LoadSavedMediaItem can rebuild it. MediaType is not stored and is set to audio
        /// when the item is rebuilt.
        /// </summary>
        public async Task Play(MediaItem mediaItem, string podcastRss)
        {
            Analytics.TrackEvent("PodcastStatus_Play");
            await CrossMediaManager.Current.Play(mediaItem);
            CrossMediaManager.Current.Notification.Enabled = true;
            await CrossMediaManager.Current.Extractor.UpdateMediaItem(CrossMediaManager.Current.Queue.Current);
            CrossMediaManager.Current.Notification.UpdateNotification();
            CurrentPodcastRss = podcastRss;

            PodcastSavedItem item = new PodcastSavedItem
            {
                PodcastRss = podcastRss,
                Id = mediaItem.Id,
                MediaUri = mediaItem.MediaUri,
                DisplayTitle = mediaItem.DisplayTitle,
                DisplaySubtitle = mediaItem.DisplaySubtitle,
                DisplayImageUri = mediaItem.DisplayImageUri,
                AlbumImageUri = mediaItem.AlbumImageUri,
                ImageUri = mediaItem.ImageUri,
                Artist = mediaItem.Artist,
                Album = mediaItem.Album,
                AlbumArtist = mediaItem.AlbumArtist,
                Author = mediaItem.Author,
                DisplayDescription = mediaItem.DisplayDescription,
                Genre = mediaItem.Genre,
                Title = mediaItem.Title,
            };
            Preferences.Set(Constants.PodcastsCurrentMediaItem, JsonConvert.SerializeObject(item));
        }

        /// <summary>
        /// Item rebuilt from preferences by LoadSavedMediaItem, and the position to seek to once
        /// PlayClicked starts it.
        /// </summary>
        private MediaItem savedMediaItem;
        private TimeSpan savedMediaItemPosition = TimeSpan.Zero;
        public void LoadSavedMediaItem()
        {
            // Once the live player exists, its handlers own the state, so restoring stored values
            // would overwrite it.
            if (playerLoaded)
            {
                return;
            }

            try
            {
                Analytics.TrackEvent("PodcastStatus_LoadSavedMediaItem");

                string mediaItemJson = Preferences.Get(Constants.PodcastsCurrentMediaItem, "");
                int duration = Preferences.Get(Constants.PodcastsCurrentMediaItemDuration, 0);
                int position = Preferences.Get(Constants.PodcastsCurrentMediaItemPosition, 0);

                // A stored item is used only when a duration above zero was also saved, which also
                // prevents a division by zero in Progress. Duration and position are only written
                // by the state and position handlers and the seek and step commands.
                if (!string.IsNullOrEmpty(mediaItemJson) && duration > 0)
                {
                    // A malformed JSON value throws here and is reported through the catch,
                    // leaving the bar inactive.
                    var item = JsonConvert.DeserializeObject<PodcastSavedItem>(mediaItemJson);
                    CurrentPodcastRss = item.PodcastRss;
                    savedMediaItem = new MediaItem
                    {
                        Id = item.Id,
                        MediaUri = item.MediaUri,
                        DisplayTitle = item.DisplayTitle,
                        DisplaySubtitle = item.DisplaySubtitle,
                        DisplayImageUri = item.DisplayImageUri,
                        AlbumImageUri = item.AlbumImageUri,
                        ImageUri = item.ImageUri,
                        Artist = item.Artist,
                        Album = item.Album,
                        AlbumArtist = item.AlbumArtist,
                        Author = item.Author,
                        DisplayDescription = item.DisplayDescription,
                        Genre = item.Genre,
                        MediaType = MediaType.Audio,
                        Title = item.Title,
                        IsMetadataExtracted = false,
                    };
                    savedMediaItemPosition = TimeSpan.FromSeconds(position);

                    // Set next values to avoid initializing MediaManager (the audio player).
                    IsActive = true;
                    IsSavedItem = true;
                    IsPlaying = false;
                    IsPaused = true;
                    IsBuffering = false;
                    TrackTitle = savedMediaItem.DisplayTitle;
                    PodcastTitle = savedMediaItem.Album;
                    PodcastImageUrl = savedMediaItem.ImageUri;
                    // For example, position 150 with duration 600 gives Progress 25.
                    Progress = position * 100.0 / duration;

                    setPositionTexts(TimeSpan.FromSeconds(position), TimeSpan.FromSeconds(duration));
                }
            }
            catch (Exception ex)
            {
                AppDiagnosticsService.TrackError(ex, "PodcastStatus", "PodcastStatus_LoadSavedMediaItem");
            }
        }

        /// <summary>
        /// Static, so it reads and writes through Current rather than the instance it was attached
        /// from.
        /// </summary>
        static void MediaStateChanged(object sender, StateChangedEventArgs e)
        {
            CrossMediaManager.Current.Notification.UpdateNotification();
            // Any non-stopped state, including paused and buffering, counts as active and replaces
            // a restored item with live data.
            Current.IsActive = !CrossMediaManager.Current.IsStopped();
            if (Current.IsActive)
            {
                Current.IsSavedItem = false;
                Current.IsPlaying = CrossMediaManager.Current.IsPlaying();
                Current.IsPaused = !Current.IsPlaying;
                Current.IsBuffering = CrossMediaManager.Current.IsBuffering();
                Current.TrackTitle = CrossMediaManager.Current.Queue.Current.DisplayTitle;
                Current.PodcastTitle = CrossMediaManager.Current.Queue.Current.Album;
                Current.PodcastImageUrl = CrossMediaManager.Current.Queue.Current.ImageUri;
                // Speed is only read back while playing and when positive, so a zero value
                // reported in other states does not reach the UI.
                if (e.State == MediaPlayerState.Playing && CrossMediaManager.Current.Speed > 0f)
                    Current.Speed = CrossMediaManager.Current.Speed;

                // Duration and position are stored in whole seconds on every state change. This is
                // what lets LoadSavedMediaItem restore the bar after a restart.
                Preferences.Set(Constants.PodcastsCurrentMediaItemDuration, (int)CrossMediaManager.Current.Duration.TotalSeconds);
                Preferences.Set(Constants.PodcastsCurrentMediaItemPosition, (int)CrossMediaManager.Current.Position.TotalSeconds);
            }
            Current.StateChanged?.Invoke(CrossMediaManager.Current.Queue?.Current?.Id, Current.IsActive ? Current.IsPlaying : false);
        }

        void MediaPositionChanged(object sender, PositionChangedEventArgs e)
        {
            // Saves the position when the whole-second count is a multiple of 10, so roughly every
            // ten seconds. Several events within that same second each write the same value.
            if ((int)CrossMediaManager.Current.Position.TotalSeconds % 10 == 0)
            {
                Preferences.Set(Constants.PodcastsCurrentMediaItemPosition, (int)CrossMediaManager.Current.Position.TotalSeconds);
            }
        }

        /// <summary>
        /// Public handler meant for a position event. It recomputes Progress and the time texts
        /// from the live player.
        /// </summary>
        public void RefreshMediaPosition(object sender, MediaManager.Playback.PositionChangedEventArgs e)
        {
            if (DisablePositionChanges)
                return;

            // A zero duration means the player has no length yet. For a restored item the values
            // from LoadSavedMediaItem are kept, otherwise everything is zeroed.
            if (CrossMediaManager.Current.Duration.TotalSeconds == 0)
            {
                if (!IsSavedItem)
                {
                    Progress = 0;
                    CurrentPosition = "00:00";
                    CurrentRemainingPosition = "00:00";
                    return;
                }
            }
            else
            {
                Progress = CrossMediaManager.Current.Position.TotalSeconds * 100 / CrossMediaManager.Current.Duration.TotalSeconds;
                setPositionTexts(CrossMediaManager.Current.Position, CrossMediaManager.Current.Duration);
            }
        }

        void setPositionTexts(TimeSpan currentPosition, TimeSpan duration)
        {
            try
            {
                // Position minus duration, so this is negative before the end. The custom format
                // below drops the sign, so "-" is added by hand. For example, 75 s of 300 s gives
                // "01:15" and "-03:45".
                TimeSpan remainingDuration = currentPosition - duration;
                // The hours field is shown only from one hour on. For example, 3725 s gives
                // "01:02:05" and 125 s gives "02:05".
                CurrentPosition = currentPosition.Hours > 0 ? currentPosition.ToString("hh\\:mm\\:ss") : currentPosition.ToString("mm\\:ss");
                CurrentRemainingPosition = (remainingDuration < TimeSpan.Zero ? "-" : "") + (remainingDuration.Hours != 0 ? remainingDuration.ToString("hh\\:mm\\:ss") : remainingDuration.ToString("mm\\:ss"));
            }
            // When seeking a time that is outside the duration, a FormatException is thrown. It is sometimes thrown in iOS, because CurrentPosition and CurrentRemainingPosition is using the value from ChangePosition, while Progress is being reset by the Progress bar.
            catch (FormatException) { }
        }

        /// <summary>
        /// Progress is a percentage. For example, 25 on a 600 s item seeks to 150 s. The texts
        /// update before the seek so the labels follow the slider at once, and clearing
        /// DisablePositionChanges lets RefreshMediaPosition resume.
        /// </summary>
        public async Task ChangePosition(double progress)
        {
            Analytics.TrackEvent("PodcastStatus_ChangePosition");

            TimeSpan position = TimeSpan.FromSeconds(CrossMediaManager.Current.Duration.TotalSeconds * progress / 100);
            setPositionTexts(position, CrossMediaManager.Current.Duration);
            await CrossMediaManager.Current.SeekTo(position);
            Preferences.Set(Constants.PodcastsCurrentMediaItemPosition, (int)CrossMediaManager.Current.Position.TotalSeconds);
            DisablePositionChanges = false;
        }
    }
}
