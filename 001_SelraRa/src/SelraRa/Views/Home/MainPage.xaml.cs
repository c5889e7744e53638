/*
 * Builds the app's root tabbed page from up to four tabs (news, sections, alerts, bookmarks), each
 * a MainNavigationPage wrapping a content page, added only when its flag in Constants is set. The
 * public navigation methods pop any pages pushed over this one, then set CurrentPage, and some
 * also call into the news content page. Reselecting the current tab resets the news view or pops
 * the sections stack back to its root.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using SelraRa.Infrastructure;
using SelraRa.ViewModels.Home;
using SelraRa.ViewModels.Sections;
using SelraRa.Views.News;
using SelraRa.Views.Sections;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(false)]
    public partial class MainPage : Framework.Controls.CustomTabbedView.CustomTabbedViewControl
    {
        /// <summary>
        /// Each wrapper and its content field below are set only when their tab is created;
        /// otherwise they stay null.
        /// </summary>
        private Page newsPage, sectionsPage, notificationsPage, bookmarksPage;

        private NewsPage newsPageContent;
        private SectionsPage sectionsPageContent;
        private NewsNotificationsPage notificationsPageContent;
        private NewsBookmarksPage bookmarksPageContent;

		#region Methods

		public MainPage()
        {
            InitializeComponent();

            if (Constants.TabsNewsPageVisible)
            {
                newsPageContent = new NewsPage();
				newsPage = new MainNavigationPage(newsPageContent) { Title = "News", IconImageSource = "TabTodayIcon" };

                Children.Add(newsPage);
            }

            if (Constants.TabsSectionsPageVisible)
            {
                sectionsPageContent = new SectionsPage();
                sectionsPage = new MainNavigationPage(sectionsPageContent) { Title = "Sections", IconImageSource = "TabSectionsIcon" };

                Children.Add(sectionsPage);
            }

            // The alerts tab needs both its visibility flag and the notifications inbox to be
            // enabled.
            if (Constants.TabsNotificationsPageVisible && Constants.NotificationsInboxEnabled)
            {
                notificationsPageContent = new NewsNotificationsPage();
                notificationsPage = new MainNavigationPage(notificationsPageContent) { Title = "Alerts", IconImageSource = "TabNotificationsIcon" };

                Children.Add(notificationsPage);
            }

            if (Constants.TabsBookmarksPageVisible)
            {
                bookmarksPageContent = new NewsBookmarksPage();
				bookmarksPage = new MainNavigationPage(bookmarksPageContent) { Title = "Bookmarks", IconImageSource = "TabSavedIcon" };

                Children.Add(bookmarksPage);
            }

            BindingContext = new MainPageModel();
        }

        /// <summary>
        /// Requires the news tab to be enabled, since newsPageContent is only assigned then; the
        /// tab is selected before the section is opened.
        /// </summary>
        public async Task GoToSection(string name)
        {
            CurrentPage = newsPage;
            await newsPageContent.GoToSection(name);
        }

        public async Task GoToSubsection(SectionsCellViewModel cell)
        {
            CurrentPage = newsPage;
            await newsPageContent.GoToSubsection(cell);
        }

        public async Task GoHome()
        {
            // Two stacks are cleared: pages pushed over this tabbed page, then the news tab's own
            // stack, so top stories show at the news root.
            await Navigation.PopToRootAsync();
            await newsPage.Navigation.PopToRootAsync();
            CurrentPage = newsPage;
            newsPageContent.GoToTopStories();
        }

        public async Task GoToSections()
        {
            // Only pages pushed over the tabbed page are popped; the sections tab keeps its own
            // navigation stack.
            await Navigation.PopToRootAsync();
            CurrentPage = sectionsPage;
        }

        public async Task GoToBookmarks()
        {
            await Navigation.PopToRootAsync();
            CurrentPage = bookmarksPage;
        }

		#endregion

		#region Event Handlers

		/// <summary>
		/// Only the news and sections tabs react to reselection; the other tabs ignore it.
		/// </summary>
		private async void CustomTabbedViewControl_TabReselected(object sender, EventArgs e)
        {
            if (CurrentPage == newsPage)
                await newsPageContent.ResetView();
            else if (CurrentPage == sectionsPage)
                await sectionsPage.Navigation.PopToRootAsync();
        }

		#endregion
	}
}
