/*
 * Popup player page that keeps its position slider in step with the shared podcast status: it
 * refreshes once when built, listens for media position changes only while visible, and seeks to
 * the slider value when a drag ends.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Podcasts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PodcastFullPlayerView : PopupPage
    {
        public PodcastFullPlayerView()
        {
            InitializeComponent();
            // Refreshes once so the slider shows the current position before any PositionChanged
            // event arrives.
            ViewModels.Podcasts.PodcastStatus.Current.RefreshMediaPosition(this, null);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            MediaManager.CrossMediaManager.Current.PositionChanged += ViewModels.Podcasts.PodcastStatus.Current.RefreshMediaPosition;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removes the same handler so position events stop reaching the status once the page
            // is hidden.
            MediaManager.CrossMediaManager.Current.PositionChanged -= ViewModels.Podcasts.PodcastStatus.Current.RefreshMediaPosition;
        }

        private void Slider_DragStarted(object sender, EventArgs e)
        {
            ViewModels.Podcasts.PodcastStatus.Current.DisablePositionChanges = true;
        }

        private async void Slider_DragCompleted(object sender, EventArgs e)
        {
            await ViewModels.Podcasts.PodcastStatus.Current.ChangePosition(this.PositionSlider.Value);
        }

        private void ClosePage()
        {
            // Pops every open popup, not only this one, with animation; the returned task is not
            // awaited.
            PopupNavigation.Instance.PopAllAsync(true);
        }

        private void CloseClicked(object sender, EventArgs e)
        {
            ClosePage();
        }
    }
}
