// Stand-in for Plugin.MediaManager: "plays" by moving the position on a clock, raising the state and position events.
// The extractor reads the track's length from the size the server reports for it (at 128 kbit/s).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using MediaManager.Library;
using MediaManager.Media;
using MediaManager.Notifications;
using MediaManager.Playback;
using MediaManager.Player;
using MediaManager.Queue;

namespace MediaManager
{
    public static class CrossMediaManager
    {
        static IMediaManager current;
        public static IMediaManager Current => current ??= new ClockMediaManager();
    }

    public interface IMediaManager : IPlaybackManager
    {
        IMediaQueue Queue { get; }
        INotificationManager Notification { get; }
        IMediaExtractor Extractor { get; }
        void Init();
        Task<IMediaItem> Play(IMediaItem mediaItem);
        Task<IMediaItem> Play(string uri);
    }

    public static class MediaManagerExtensions
    {
        public static bool IsPlaying(this IMediaManager mediaManager) => mediaManager.State == MediaPlayerState.Playing;
        public static bool IsBuffering(this IMediaManager mediaManager) => mediaManager.State == MediaPlayerState.Buffering || mediaManager.State == MediaPlayerState.Loading;
        public static bool IsStopped(this IMediaManager mediaManager) => mediaManager.State == MediaPlayerState.Stopped || mediaManager.State == MediaPlayerState.Failed;
    }

    /// <summary>
    /// No sound is played, unlike the library. Position is the stored position plus the wall-clock
    /// time since playingSince, times Speed. While Playing, a timer raises PositionChanged each
    /// second on the main thread and stops playback at Duration.
    /// </summary>
    sealed class ClockMediaManager : IMediaManager, IMediaQueue, INotificationManager, IMediaExtractor
    {
        static readonly HttpClient http = new HttpClient();
        readonly object locker = new object();
        Timer timer;
        TimeSpan position;
        DateTime playingSince;
        MediaPlayerState state = MediaPlayerState.Stopped;

        public IMediaQueue Queue => this;
        public INotificationManager Notification => this;
        public IMediaExtractor Extractor => this;
        public IMediaItem Current { get; private set; }
        public bool Enabled { get; set; }
        public MediaPlayerState State => state;
        public float Speed { get; set; } = 1f;
        public TimeSpan StepSizeForward { get; set; } = TimeSpan.FromSeconds(10);
        public TimeSpan StepSizeBackward { get; set; } = TimeSpan.FromSeconds(10);
        public TimeSpan Duration { get; private set; }

        public TimeSpan Position
        {
            get
            {
                lock (locker)
                {
                    var p = state == MediaPlayerState.Playing ? position + TimeSpan.FromTicks((long)((DateTime.UtcNow - playingSince).Ticks * Speed)) : position;
                    return Duration > TimeSpan.Zero && p > Duration ? Duration : p;
                }
            }
        }

        public event StateChangedEventHandler StateChanged;
        public event PositionChangedEventHandler PositionChanged;

        /// <summary>
        /// Init and UpdateNotification do nothing here, unlike the library, which sets up its
        /// player and media notification.
        /// </summary>
        public void Init() { }
        public void UpdateNotification() { }

        public async Task<IMediaItem> Play(IMediaItem mediaItem)
        {
            Current = mediaItem;
            SetPosition(TimeSpan.Zero);
            SetState(MediaPlayerState.Loading);
            await UpdateMediaItem(mediaItem);
            SetState(MediaPlayerState.Playing);
            return mediaItem;
        }

        public Task<IMediaItem> Play(string uri) => Play(new MediaItem { MediaUri = uri });

        public Task Play()
        {
            if (Current != null) SetState(MediaPlayerState.Playing);
            return Task.CompletedTask;
        }

        public Task Pause()
        {
            SetState(MediaPlayerState.Paused);
            return Task.CompletedTask;
        }

        public Task Stop()
        {
            SetState(MediaPlayerState.Stopped);
            SetPosition(TimeSpan.Zero);
            return Task.CompletedTask;
        }

        public Task SeekTo(TimeSpan target)
        {
            if (target < TimeSpan.Zero) target = TimeSpan.Zero;
            if (Duration > TimeSpan.Zero && target > Duration) target = Duration;
            SetPosition(target);
            return Task.CompletedTask;
        }

        public Task StepForward() => SeekTo(Position + StepSizeForward);
        public Task StepBackward() => SeekTo(Position - StepSizeBackward);

        public async Task<IMediaItem> UpdateMediaItem(IMediaItem mediaItem)
        {
            if (mediaItem == null || mediaItem.IsMetadataExtracted) return mediaItem;
            try
            {
                using (var request = new HttpRequestMessage(HttpMethod.Head, mediaItem.MediaUri))
                using (var response = await http.SendAsync(request))
                {
                    var length = response.Content.Headers.ContentLength ?? 0;
                    // The length comes from the HEAD response's Content-Length at 128 kbit/s,
                    // unlike the library, which reads it from the media: 4,800,000 bytes give
                    // 4,800,000 × 8 / 128000 = 300 s. A missing length gives zero, and a failed
                    // request keeps the item's Duration. With zero, seeks have no upper clamp and
                    // Tick never stops playback.
                    mediaItem.Duration = TimeSpan.FromSeconds(length * 8 / 128000.0);
                }
            }
            catch (Exception) { }
            mediaItem.IsMetadataExtracted = true;
            Duration = mediaItem.Duration;
            return mediaItem;
        }

        void SetPosition(TimeSpan value)
        {
            lock (locker)
            {
                position = value;
                playingSince = DateTime.UtcNow;
            }
            PositionChanged?.Invoke(this, new PositionChangedEventArgs(value));
        }

        void SetState(MediaPlayerState value)
        {
            lock (locker)
            {
                if (state == MediaPlayerState.Playing) position = Position;
                playingSince = DateTime.UtcNow;
                state = value;
                timer?.Dispose();
                timer = value == MediaPlayerState.Playing ? new Timer(_ => Tick(), null, 1000, 1000) : null;
            }
            StateChanged?.Invoke(this, new StateChangedEventArgs(value));
        }

        void Tick()
        {
            var p = Position;
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                PositionChanged?.Invoke(this, new PositionChangedEventArgs(p));
                if (Duration > TimeSpan.Zero && p >= Duration && state == MediaPlayerState.Playing) Stop();
            });
        }
    }
}

namespace MediaManager.Library
{
    public enum MediaType { Default, Audio, Video, Hls, Dash, SmoothStreaming }

    public interface IContentItem
    {
        string Id { get; set; }
    }

    public abstract class ContentItem : IContentItem
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
    }

    public interface IMediaItem : IContentItem
    {
        string MediaUri { get; set; }
        string Title { get; set; }
        string DisplayTitle { get; set; }
        string DisplaySubtitle { get; set; }
        string DisplayDescription { get; set; }
        string DisplayImageUri { get; set; }
        string ImageUri { get; set; }
        string AlbumImageUri { get; set; }
        string Artist { get; set; }
        string Album { get; set; }
        string AlbumArtist { get; set; }
        string Author { get; set; }
        string Genre { get; set; }
        MediaType MediaType { get; set; }
        bool IsMetadataExtracted { get; set; }
        TimeSpan Duration { get; set; }
    }

    public class MediaItem : ContentItem, IMediaItem
    {
        public MediaItem() { }
        public MediaItem(string uri) { MediaUri = uri; }
        public string MediaUri { get; set; }
        public string Title { get; set; }
        public string DisplayTitle { get; set; }
        public string DisplaySubtitle { get; set; }
        public string DisplayDescription { get; set; }
        public string DisplayImageUri { get; set; }
        public string ImageUri { get; set; }
        public string AlbumImageUri { get; set; }
        public string Artist { get; set; }
        public string Album { get; set; }
        public string AlbumArtist { get; set; }
        public string Author { get; set; }
        public string Genre { get; set; }
        public MediaType MediaType { get; set; }
        public bool IsMetadataExtracted { get; set; }
        public TimeSpan Duration { get; set; }
    }
}

namespace MediaManager.Queue
{
    public interface IMediaQueue
    {
        MediaManager.Library.IMediaItem Current { get; }
    }
}

namespace MediaManager.Notifications
{
    public interface INotificationManager
    {
        bool Enabled { get; set; }
        void UpdateNotification();
    }
}

namespace MediaManager.Media
{
    public interface IMediaExtractor
    {
        Task<MediaManager.Library.IMediaItem> UpdateMediaItem(MediaManager.Library.IMediaItem mediaItem);
    }
}

namespace MediaManager.Player
{
    public enum MediaPlayerState { Stopped, Loading, Buffering, Playing, Paused, Failed }
}

namespace MediaManager.Playback
{
    public delegate void StateChangedEventHandler(object sender, StateChangedEventArgs e);
    public delegate void PositionChangedEventHandler(object sender, PositionChangedEventArgs e);

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(MediaManager.Player.MediaPlayerState state) { State = state; }
        public MediaManager.Player.MediaPlayerState State { get; }
    }

    public class PositionChangedEventArgs : EventArgs
    {
        public PositionChangedEventArgs(TimeSpan position) { Position = position; }
        public TimeSpan Position { get; }
    }

    public interface IPlaybackManager
    {
        MediaManager.Player.MediaPlayerState State { get; }
        float Speed { get; set; }
        TimeSpan Position { get; }
        TimeSpan Duration { get; }
        TimeSpan StepSizeForward { get; set; }
        TimeSpan StepSizeBackward { get; set; }
        event StateChangedEventHandler StateChanged;
        event PositionChangedEventHandler PositionChanged;
        Task Play();
        Task Pause();
        Task Stop();
        Task SeekTo(TimeSpan position);
        Task StepForward();
        Task StepBackward();
    }
}
