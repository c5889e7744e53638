/*
 * Hosts a web view that shows one story page and reacts to its events. LoadUrl sets the page
 * source once from the bound Story and starts a background check that may show a visits-left
 * popup. Clicked links are intercepted: mail links open the email composer; app links carrying an
 * arid number load in place and rewrite the Story's id, URLs and flags; other links open outside
 * the app unless Puzzles is set. When a page finishes loading, JavaScript reads its title, image
 * and paywall meta tags into the Story, and the subscription flags are then recomputed. The first
 * scroll past 10 counts the story as visited.
 */
using SelraRa.Framework.Controls.CustomWebView;
using SelraRa.Infrastructure;
using SelraRa.Services.AppAnalytics;
using SelraRa.Services.AppDiagnostics;
using SelraRa.Services.Consents;
using SelraRa.Services.RateApp;
using SelraRa.Services.Subscriptions;
using SelraRa.ViewModels.Stories;
using Microsoft.AppCenter.Analytics;
using MvvmHelpers;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Stories
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StoryContentView : ContentView
    {
        /// <summary>
        /// Resolved once in the constructor, so each service must be registered with
        /// DependencyService before this view is created.
        /// </summary>
        readonly ISubscriptionService subscriptionService;
        readonly ISubscriptionVisitsCounterService subscriptionVisitsCounterService;
        readonly IRateAppService rateAppService;
        readonly IConsentService consentService;
        readonly IPermutiveAnalyticsService permutiveAnalyticsService;

        /// <summary>
        /// Story is the shared state: every handler below reads it, and several handlers overwrite
        /// its fields in place.
        /// </summary>
        public static readonly BindableProperty StoryProperty =
            BindableProperty.Create(
                nameof(Story),
                typeof(StoryCellViewModel),
                typeof(StoryContentView));

        /// <summary>
        /// When true, links that would open outside the app are ignored.
        /// </summary>
        public static readonly BindableProperty PuzzlesProperty =
            BindableProperty.Create(
                nameof(Puzzles),
                typeof(bool),
                typeof(StoryContentView));
                
        /// <summary>
        /// Run after the Story's id, URLs or headline change, but only when the command is set and
        /// CanExecute(null) is true.
        /// </summary>
        public static readonly BindableProperty UpdateStoryProperty =
            BindableProperty.Create(
                nameof(UpdateStory),
                typeof(ICommand),
                typeof(StoryContentView));

        public StoryCellViewModel Story
        {
            get { return (StoryCellViewModel)GetValue(StoryProperty); }
            set { SetValue(StoryProperty, value); }
        }

        public bool Puzzles
        {
            get { return (bool)GetValue(PuzzlesProperty); }
            set { SetValue(PuzzlesProperty, value); }
        }
        public ICommand UpdateStory
        {
            get { return (ICommand)GetValue(UpdateStoryProperty); }
            set { SetValue(UpdateStoryProperty, value); }
        }

        public StoryContentView()
        {
            InitializeComponent();
            subscriptionService = DependencyService.Resolve<ISubscriptionService>();
            subscriptionVisitsCounterService = DependencyService.Resolve<ISubscriptionVisitsCounterService>();
			rateAppService = DependencyService.Resolve<IRateAppService>();
			consentService = DependencyService.Resolve<IConsentService>();
			permutiveAnalyticsService = DependencyService.Resolve<IPermutiveAnalyticsService>();
		}

        public void LoadUrl()
        {
            // Loads only while Source is still null, so repeated calls do nothing. An empty AmpUrl
            // loads nothing and skips the popup check.
            if (!string.IsNullOrEmpty(Story?.AmpUrl) && StoryWebView.Source == null)
            {
                StoryWebView.Source = Story.AmpUrl;
                // Not awaited; exceptions from the popup check are only written to the console.
                Utils.SafeFireAndForget(showSubscriptionStoryVisitsLeftPopup(Story),
                    new Action<Exception>((Exception exc) => Console.WriteLine(exc)));
            }
        }

        /// <summary>
        /// Every path returns false, including mail links and bad URLs.
        /// </summary>
        bool StoryWebView_LinkClickedEvent(string url)
        {
            if (string.IsNullOrEmpty(url))
                return false;

            if(url.StartsWith("mailto:"))
            {
                try
                {
                    // The prefix is stripped and the text is cut at the first '?', so
                    // "mailto:name?subject=x" gives the recipient "name".
                    var message = new EmailMessage { To = new List<string> { url.Replace("mailto:", "").Split('?')[0] } };
                    Email.ComposeAsync(message);
                }
                catch (FeatureNotSupportedException)
                {
                    // Email is not supported on this device
                }
                return false;
            }

            Uri uri;

            try
            {
                uri = new UriBuilder(url).Uri;
                url = uri.ToString().ToLowerInvariant();
            }
            catch (UriFormatException e)
            {
                // A parse failure is logged with the raw URL and the story id, and the link is
                // dropped.
                AppDiagnosticsService.TrackError(e, nameof(StoryContentView), "StoryContentView_LinkClickedEvent", new Dictionary<string, string>() { { "Details", $"URL: {url} | STORY ID: {Story.StoryId}" } });
                return false;
            }

            if (url.Contains(Constants.App_AppLinkClickedUrl))
            {
                // Takes the digits after "arid-" or "arid="; ".../arid-12345.html" yields the id
                // "12345".
                Match aridMatch = Regex.Match(url, @"arid[-=](\d+)");
                // The query comes from the unlowered Uri, so the type value is lowercased below to
                // match the lowercased url.
                NameValueCollection queryCollection = HttpUtility.ParseQueryString(uri.Query);

                if (aridMatch.Success)
                {
                    // Forces type=app: an existing type value is replaced, otherwise it is
                    // appended with '&' or '?'; "...?x=1" becomes "...?x=1&type=app".
                    if (queryCollection.AllKeys.Contains("type"))
                        url = url.Replace("type=" + queryCollection["type"].ToLowerInvariant(), "type=app");
                    else if (url.Contains("?"))
                        url = url + "&type=app";
                    else
                        url = url + "?type=app";

                    // The share URL drops the marker, and a trailing '?' is trimmed:
                    // ".../a?type=app" gives ".../a?" and then ".../a".
                    var shareUrl = url.Replace("?type=app", "?").Replace("&type=app", "");

                    if (shareUrl.EndsWith("?"))
                        shareUrl = shareUrl.Substring(0, shareUrl.Length - 1);

                    // The story opens in the same view. Clearing Headline makes the finish handler
                    // read the title and paywall tags again, and clearing Visited lets the next
                    // scroll count this story.
                    StoryWebView.Source = url;
                    Story.StoryId = aridMatch.Groups[1].Value;
                    Story.AmpUrl = url;
                    Story.ShareUrl = shareUrl;
                    Story.Headline = "";
                    Story.Visited = false;
                    Story.PaywallArticleOn = false;
                    Story.PaywallArticleCountOn = false;

                    if (UpdateStory != null && UpdateStory.CanExecute(null))
                        UpdateStory.Execute(null);

                    // Logged as a view with the source "link" to tell it apart from other ways a
                    // story is opened.
                    Analytics.TrackEvent("Stories_View", new Dictionary<string, string>
                    {
                        { "StoryUrl", url},
                        { "Source", "link"}
                    });
                }
                else if (!Puzzles)
                {
                    Analytics.TrackEvent("Stories_View_LinkClicked_NotIEStory");

                    // The launch is queued on the main thread and not awaited, so the handler
                    // returns before the browser opens.
                    MainThread.BeginInvokeOnMainThread(async () => await Launcher.OpenAsync(uri));
                }
            }
            else if(!Puzzles)
            {
                Analytics.TrackEvent("Stories_View_LinkClicked_NotIE");

                MainThread.BeginInvokeOnMainThread(async () => await Launcher.OpenAsync(uri));
            }

            return false;
        }

        async void StoryWebView_StartedNavigatingEvent(object sender, EventArgs e)
        {
            // The bar restarts at 0 and animates to 0.9 over 500 ms; the finish handler hides it.
            LoadingProgressBar.Progress = 0;
            LoadingProgressBar.IsVisible = true;
            await LoadingProgressBar.ProgressTo(0.9, 500, Easing.SpringIn);
        }

        void StoryWebView_FinishedNavigatingEvent(object sender, EventArgs e)
        {
            // Hidden even when there is no Story.
            LoadingProgressBar.IsVisible = false;

            if (Story == null)
                return;

            // An empty headline marks a new or in-place story, and it also turns on the paywall
            // refresh below.
            if (string.IsNullOrEmpty(Story.Headline))
            {
                Story.ShouldRefreshPaywallParameters = true;
                MainThread.BeginInvokeOnMainThread(async () => {
                    try
                    {
                        // querySelector gives null when the tag is missing; any failure here is
                        // swallowed and leaves the Story value unchanged.
                        string header = await StoryWebView.EvaluateJavaScriptAsync("document.querySelector('meta[property=\"og:title\"]').content");
                        if (!string.IsNullOrEmpty(header))
                        {
                            Story.Headline = header;
                            // The owner is told only when a headline was found.
                            if (UpdateStory != null && UpdateStory.CanExecute(null))
                                UpdateStory.Execute(null);
                        }
                    }
                    catch { }

                    try
                    {
                        string image = await StoryWebView.EvaluateJavaScriptAsync("document.querySelector('meta[property=\"og:image\"]').content");
                        if (!string.IsNullOrEmpty(image))
                        {
                            Story.ImageUrl = image;
                        }
                    }
                    catch { }
                });
            }

            // The image assignment above happens only after its await, so the same page's og:image
            // can be queried by both blocks.
            if (string.IsNullOrEmpty(Story.ImageUrl))
            {
                Story.ShouldRefreshPaywallParameters = true;
                MainThread.BeginInvokeOnMainThread(async () => {
                    try
                    {
                        string image = await StoryWebView.EvaluateJavaScriptAsync("document.querySelector('meta[property=\"og:image\"]').content");
                        if (!string.IsNullOrEmpty(image))
                        {
                            Story.ImageUrl = image;
                        }
                    }
                    catch { }
                });
            }

            if(Story.ShouldRefreshPaywallParameters)
            {
                MainThread.BeginInvokeOnMainThread(async () => {
                    try
                    {
                        // Both tags are read, but do_count only counts while do_paywall is "true"
                        // in any letter case; do_paywall "True" with do_count missing gives
                        // PaywallArticleOn true and PaywallArticleCountOn false.
                        var paywallOn = await StoryWebView.EvaluateJavaScriptAsync("document.querySelector('meta[name=\"do_paywall\"]').content");
                        var paywallCountOn = await StoryWebView.EvaluateJavaScriptAsync("document.querySelector('meta[name=\"do_count\"]').content");

                        if (!string.IsNullOrEmpty(paywallOn) && paywallOn.ToLower() == "true")
                        {
                            Story.PaywallArticleOn = true;
                            Story.PaywallArticleCountOn = !string.IsNullOrEmpty(paywallCountOn) && paywallCountOn.ToLower() == "true" ? true : false;
                        }
                        else
                        {
                            Story.PaywallArticleOn = false;
                            Story.PaywallArticleCountOn = false;
                        }

                        // Started only after the flags are written, so the subscription service
                        // gets the Story with the values just read.
                        Utils.SafeFireAndForget(checkSubscription(),
                            new Action<Exception>((Exception exc) => Console.WriteLine($"Check subscription in background exception: {exc}")));
                    }
                    catch { }
                });
            }
        }

        void StoryWebView_ScrolledEvent(int offset)
        {
            // Counts once per story, on the first scroll past 10; Visited is reset when a link
            // loads a new story in place.
            if (!Story.Visited && offset > 10)
            {
                Story.Visited = true;

                rateAppService.AddVisitForRateAppCounter();

                subscriptionVisitsCounterService.AddVisit(Story);

                // Analytics gets "unknown" when the story has no AmpUrl.
                string storyUrl = "unknown";
                if(!string.IsNullOrEmpty(Story.AmpUrl))
                    storyUrl = Story.AmpUrl;

                Analytics.TrackEvent("Stories_Scroll", new Dictionary<string, string>
                {
                    { "StoryUrl",  storyUrl}
                });
            }
        }

        async Task checkSubscription()
        {
            // SubscriptionRequired is awaited first and PremiumRequired follows. The startup
            // script below reads both.
            Story.SubscriptionRequired = await subscriptionService.CheckIfSubscriptionRequiredForNotPremium(Story);
            Story.PremiumRequired = subscriptionService.CheckIfSubscriptionRequiredForPremium(Story);
        }

        string StoryWebView_GetUserScriptToEvaluateAtStartEvent()
        {
            var permFun = "";
            // The first argument is true only when the paywall is on and counting is off. The
            // second is true when either subscription flag is set. Without a Story, only the
            // consent script is returned.
            if (Story != null)
                permFun = permutiveAnalyticsService.GetWebviewExternalDataJs(Story.PaywallArticleOn && !Story.PaywallArticleCountOn, Story.SubscriptionRequired || Story.PremiumRequired);

            return consentService.WebViewConsentJs + permFun;
        }

        string StoryWebView_GetUserAgentEvent()
        {
            // The web view's user agent comes from the analytics service.
            return permutiveAnalyticsService.GetPermutiveUserAgent();
        }

        async Task showSubscriptionStoryVisitsLeftPopup(StoryCellViewModel story)
        {
            if (await subscriptionService.ShouldShowVisitsCounter(story))
            {
                // Waits one second after the check before pushing the popup onto the current main
                // page.
                await Task.Delay(1000);
                await Application.Current.MainPage.Navigation.PushPopupAsync(new Views.Subscriptions.StoryVisitsLeftPopupPage());
            }
        }
    }
}
