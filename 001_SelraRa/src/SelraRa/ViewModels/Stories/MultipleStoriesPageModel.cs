/*
 * Drives a swipeable page of stories: it holds the list and the selected index, shares and
 * bookmarks the current story, keeps an app link registered for it and works out whether it needs
 * a subscription. The page calls LoadStories first, then PositionChanging and PositionChanged as
 * the user swipes. Bookmarks are NewsItem rows in App.Database whose SectionName is "bookmarks",
 * and SetBookmarkButton reads them to drive IsBookmark and IsBookmarkVisible. Login and subscribe
 * also recheck the current story and call SubscriptionStatus.Current.RefreshStatus, so bound views
 * update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using SelraRa.Framework.Toasts;
using SelraRa.Services.AppLinks;
using SelraRa.Services.Subscriptions;
using SelraRa.Services.RateApp;
using SelraRa.Services.TrackingConsent;
using SelraRa.ViewModels.Subscriptions;
using SelraRa.Views.Stories;
using MvvmHelpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using SelraRa.Models.Database.News;
using Microsoft.AppCenter.Analytics;
using SelraRa.Services.Consents;

namespace SelraRa.ViewModels.Stories
{
    public class MultipleStoriesPageModel : BaseViewModel, ISubscriptionClickedViewModel
    {
        private readonly IAppLinksService appLinksService;
        private readonly ISubscriptionService subscriptionService;
        private readonly ISubscriptionAccountService subscriptionAccountService;
        private readonly ISubscriptionVisitsCounterService subscriptionVisitsCounterService;
        private readonly IRateAppService rateAppService;
        private readonly ITrackingConsentService trackingConsentService;
        private readonly IConsentService consentService;

        private bool puzzles;
        private bool bookmarkDisabled;
        private AppLinkEntry appLink;
        private List<StoryCellViewModel> stories;
        /// <summary>
        /// A value of -1 means no story is selected. checkSubscription skips its work for it, while
        /// ShareStory, BookmarkStory and SetBookmarkButton index Stories directly and need a valid
        /// position.
        /// </summary>
        private int selectedIndex = -1;
        private bool isBookmark;
        private bool isBookmarkVisible;
        /// <summary>
        /// True by default. Login and subscribe clear it so the next RequestReview or
        /// RequestAskAgainTrackingConsent call skips its prompt. Each of those two methods sets it
        /// back to true, so whichever runs first uses up the skip and the other prompts as usual.
        /// </summary>
        private bool goBack;
        /// <summary>
        /// Index last handled by PositionChanged. It starts at -1, so the first position event for
        /// a valid index is processed.
        /// </summary>
        private int previousSelectedIndex;

        public List<StoryCellViewModel> Stories
        {
            get => this.stories;
            set => SetProperty(ref this.stories, value);
        }

        public int SelectedIndex
        {
            get => this.selectedIndex;
            set => SetProperty(ref this.selectedIndex, value);
        }

        public bool IsBookmark
        {
            get => this.isBookmark;
            set => SetProperty(ref this.isBookmark, value);
        }

        public bool IsBookmarkVisible
        {
            get => this.isBookmarkVisible;
            set => SetProperty(ref this.isBookmarkVisible, value);
        }

        public bool Puzzles
        {
            get => this.puzzles;
            set => SetProperty(ref this.puzzles, value);
        }

        public ICommand ShareStory => new Command(async () =>
        {
            var story = this.Stories[this.selectedIndex];
            await Share.RequestAsync(new ShareTextRequest
            {
                Text = story.Headline,
                Uri = story.ShareUrl
            });
        });

        public ICommand BookmarkStory => new Command(async () =>
        {
            var selectedStory = this.Stories[this.selectedIndex];
            // Looks for this story's bookmark row, matched by StoryId within the "bookmarks"
            // section. Whether one exists decides if this tap adds or removes the bookmark.
            var bookmarkStory = await (await App.Database.Collection<NewsItem>()).Where(w => w.StoryId == selectedStory.StoryId && w.SectionName == "bookmarks")
                .FirstOrDefaultAsync();
            if (bookmarkStory == null)
            {
                Analytics.TrackEvent("Stories_Bookmark_Set");
                bookmarkStory = selectedStory.CreateBookmarkItem();
                // The "bookmarks" SectionName is what the lookups here and in SetBookmarkButton
                // match on; CreateBookmarkItem leaves it unset.
                bookmarkStory.SectionName = "bookmarks";
                bookmarkStory.PaywallArticleOn = selectedStory.PaywallArticleOn;
                bookmarkStory.PaywallArticleCountOn = selectedStory.PaywallArticleCountOn;
                await App.Database.SaveEntityAsync(bookmarkStory);
                // Runs after the save so its fresh query sees the new row and flips IsBookmark. It
                // is not awaited, so the toast can appear first.
                SetBookmarkButton();
                await Toast.ShowToast("Story added to bookmarks.");
            }
            else
            {
                Analytics.TrackEvent("Stories_Bookmark_Remove");
                await App.Database.DeleteEntityAsync(bookmarkStory);
                SetBookmarkButton();
                await Toast.ShowToast("Story removed from bookmarks.");
            }
        });

        public ICommand UpdateStory => new Command(() => 
        {
            SetBookmarkButton();
        });

        public ICommand LoginClicked => new Command(async () => 
        {
            // Once login returns, the current story's subscription flags and the shared status are
            // recomputed.
            this.goBack = false;
            await this.subscriptionAccountService.OpenLogin();
            await this.checkSubscription();
            SubscriptionStatus.Current.RefreshStatus();
        });

        public ICommand SubscribeClicked => new Command(async () => 
        {
            this.goBack = false;
            var url = await this.subscriptionAccountService.GetSubscribeUrl();
            // The browser opens only for a non-empty URL, but the subscription check and status
            // refresh run either way.
            if (!string.IsNullOrEmpty(url)) {
                await Launcher.OpenAsync(url);
            }
            await this.checkSubscription();
            SubscriptionStatus.Current.RefreshStatus();
        });

        public MultipleStoriesPageModel(bool bookmarkDisabled = false, bool puzzles = false) 
        { 
            this.appLinksService = DependencyService.Resolve<IAppLinksService>();
            this.subscriptionService = DependencyService.Resolve<ISubscriptionService>();
            this.subscriptionAccountService = DependencyService.Resolve<ISubscriptionAccountService>();
            this.subscriptionVisitsCounterService = DependencyService.Resolve<ISubscriptionVisitsCounterService>();
            this.rateAppService = DependencyService.Resolve<IRateAppService>();
            this.trackingConsentService = DependencyService.Resolve<ITrackingConsentService>();
            this.consentService = DependencyService.Resolve<IConsentService>();
            this.bookmarkDisabled = bookmarkDisabled;
            this.Puzzles = puzzles;
            this.isBookmarkVisible = !bookmarkDisabled;
            this.goBack = true;
            this.previousSelectedIndex = -1;
        }

        public void CheckSubscriptionOnLoad() 
        {
            // Neither task is awaited. The saved-status reload and the subscription check run
            // concurrently, and RefreshStatus below reads SubscriptionService as it stands at this
            // moment. Exceptions from checkSubscription are written to the console.
            this.subscriptionService.ReloadSavedSubscriptionStatus().SafeFireAndForget();
            this.checkSubscription().SafeFireAndForget(exc =>
            {
                System.Console.WriteLine($"Check subscription in background exception: {exc}");
            });
            SubscriptionStatus.Current.RefreshStatus();
        }

        public void LoadStories(List<StoryCellViewModel> stories, int selectedIndex) 
        {
            Analytics.TrackEvent("Stories_Load");
            // The consent script is loaded before Stories and SelectedIndex are assigned and
            // announced to bindings.
            this.consentService.LoadWebViewConsentJs();
            this.Stories = stories;
            // previousSelectedIndex is not touched here. If it already equals this index, the next
            // PositionChanging and PositionChanged calls return without work.
            this.SelectedIndex = selectedIndex;
        }

        public void UnloadPage() 
        {
            this.appLinksService.UnregisterAppLink(this.appLink);
        }

        public void RequestReview()
        {
            if (this.goBack)
            {
                this.rateAppService.RequestReview();
            }
            this.goBack = true;
        }

        public void RequestAskAgainTrackingConsent()
        {
            if (this.goBack)
            {
                this.trackingConsentService.AskAgain();
            }
            this.goBack = true;
        }

        /// <summary>
        /// Declared async void, so callers continue without waiting for the query. Stories is
        /// indexed before the bookmarkDisabled check, so a valid SelectedIndex is needed even when
        /// bookmarks are off. A story with an empty headline hides the button instead of querying.
        /// </summary>
        public async void SetBookmarkButton() 
        {
            var selectedStory = this.Stories[this.SelectedIndex];
            if (this.bookmarkDisabled)
            {
                return;
            }
            if (string.IsNullOrEmpty(selectedStory.Headline))
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    this.IsBookmarkVisible = false;
                });
                return;
            }

            var result = await (await App.Database.Collection<NewsItem>()).Where(w => w.StoryId == selectedStory.StoryId && w.SectionName == "bookmarks")
                .FirstOrDefaultAsync();
            var bookmarkStory = result;
            // Property changes are posted to the main thread because the continuation after the
            // database await may run on another thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                this.IsBookmark = bookmarkStory != null;
                this.IsBookmarkVisible = true;
            });
        }

        private async Task checkSubscription()
        {
            // Returns quietly for a missing list or an out-of-range index, e.g. SelectedIndex -1
            // before LoadStories or 5 in a five-story list.
            if (this.Stories == null || this.SelectedIndex < 0 || this.SelectedIndex >= this.Stories.Count)
            {
                return;
            }
            var story = this.Stories[this.SelectedIndex];
            // The not-premium check is awaited and the premium check is synchronous. Both results
            // are written onto the StoryCellViewModel, whose setters notify the bound view.
            var requiredValue = await this.subscriptionService.CheckIfSubscriptionRequiredForNotPremium(this.Stories[this.SelectedIndex]);
            story.SubscriptionRequired = requiredValue;

            var requiredValue2 = this.subscriptionService.CheckIfSubscriptionRequiredForPremium(this.Stories[this.SelectedIndex]);
            this.Stories[this.SelectedIndex].PremiumRequired = requiredValue2;
        }

        public void PositionChanging(StoryContentView view)
        {
            // Uses the same guard as PositionChanged. Only PositionChanged updates
            // previousSelectedIndex, so this must run before it for the same swipe or it returns
            // early.
            if (this.Stories == null || this.previousSelectedIndex == this.SelectedIndex)
            {
                return;
            }
            // Loads the new story's page in the given view, then refreshes the subscription
            // status, the bookmark state and the story's subscription flags. The last two are not
            // awaited.
            view.LoadUrl();
            SubscriptionStatus.Current.RefreshStatus();
            this.SetBookmarkButton();
            this.checkSubscription().SafeFireAndForget(exc =>
            {
                System.Console.WriteLine($"Check subscription in background exception: {exc}");
            });
        }

        public void PositionChanged()
        {
            if (this.Stories == null || this.previousSelectedIndex == this.SelectedIndex) 
            {
                return;
            }
            // Recorded first, so later position events for the same index are ignored.
            this.previousSelectedIndex = this.SelectedIndex;           
            var storyUrl = "unknown";
            // Only the upper bound is checked here. With five stories and SelectedIndex 2 carrying
            // an AmpUrl, that URL is logged; an empty AmpUrl or an index of 5 logs "unknown".
            if (this.SelectedIndex <= this.Stories.Count - 1 && !string.IsNullOrEmpty(this.Stories[this.SelectedIndex].AmpUrl)) 
            {
                storyUrl = this.Stories[this.SelectedIndex].AmpUrl;
            }
            Analytics.TrackEvent("Stories_View", new Dictionary<string, string>{
                { "StoryUrl", storyUrl },
                { "Source", "feeds" }
            });
            
            // The previous story's link is unregistered before a new one is made. A new link is
            // registered only when the story has a headline.
            this.appLinksService.UnregisterAppLink(this.appLink);
            if (this.SelectedIndex <= this.Stories.Count - 1 && !string.IsNullOrEmpty(this.Stories[this.SelectedIndex].Headline)) 
            {
                this.appLink = this.appLinksService.RegisterAppLink(this.Stories[this.SelectedIndex].AmpUrl, this.Stories[this.SelectedIndex].Headline, "Article");
            }
        }
    }
}
