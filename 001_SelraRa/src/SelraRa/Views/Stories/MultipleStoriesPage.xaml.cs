/*
 * Shows a swipeable set of story cards, driven by a view model that is built in the constructor,
 * bound to the page and loaded at the chosen index. While the page is visible it rechecks the
 * subscription on appearing and on each app-wide reload event. On leaving, it stops listening and
 * unloads the model. Card events pass position changes to the model.
 */
using System;
using System.Collections.Generic;

using PanCardView;
using PanCardView.EventArgs;

using SelraRa.ViewModels.Stories;
using SelraRa.Framework.Controls.TintedImage;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Stories
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultipleStoriesPage : ContentPage
    {
        MultipleStoriesPageModel viewModel;

        public MultipleStoriesPage(List<StoryCellViewModel> stories, int selectedIndex, bool bookmarkDisabled = false, bool puzzles = false)
        {
            InitializeComponent();

            // The field and the binding context share one instance, so the code-behind's calls
            // reach the model the XAML binds to.
            BindingContext = viewModel = new MultipleStoriesPageModel(bookmarkDisabled, puzzles);

            viewModel.LoadStories(stories, selectedIndex);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Because the handler is removed in OnDisappearing, only a visible page reacts, and
            // repeated appearances add no duplicate handlers.
            App.ReloadCurrentViewEvent += reloadCurrentView;

            viewModel.CheckSubscriptionOnLoad();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            App.ReloadCurrentViewEvent -= reloadCurrentView;

            viewModel.UnloadPage();

            // Check whether an app review should be triggered
            viewModel.RequestReview();

            // Check whether asking again or previous answer has expired
            viewModel.RequestAskAgainTrackingConsent();
        }

        void reloadCurrentView(object sender, EventArgs e)
        {
            viewModel.CheckSubscriptionOnLoad();
        }

        void CarouselView_ItemAppearing(CardsView view, ItemAppearingEventArgs args)
        {
            // When there is no current card, the call is skipped. The cast requires every card to
            // be a StoryContentView.
            if (view != null && view.CurrentView != null)
            {
                viewModel.PositionChanging((StoryContentView)view.CurrentView);
            }
        }

        void CarouselView_ItemAppeared(CardsView view, ItemAppearedEventArgs args)
        {
            // Takes no card argument, unlike PositionChanging above.
            viewModel.PositionChanged();
        }
    }
}
