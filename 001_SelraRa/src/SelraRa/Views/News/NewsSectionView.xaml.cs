/*
 * A Xamarin.Forms view that shows one news section as rows in a collection view. The rows are
 * built from groups and items stored in the local database, and the section is downloaded from the
 * API again once 15 minutes have passed since its last download. LoadData is the entry point: it
 * picks a navigation stack, clears the rows when the section changes, decides whether reloadData
 * should download, and then calls loadData. loadData rebuilds Rows and the stories,
 * sponsoredStories and puzzleStories lists. openNews looks up taps in those three lists, so a tap
 * opens only a story that the last loadData put there. LoadData reads "bookmarks" and
 * "notifications" straight from the database without downloading them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using SelraRa.Models.Database.News;
using SelraRa.Models.Database.Sections;
using SelraRa.Services.Api;
using SelraRa.Services.AppSettings;
using SelraRa.Services.Navigation;
using SelraRa.Services.Notifications;
using SelraRa.Services.TrackingConsent;
using SelraRa.ViewModels.News.Items;
using SelraRa.ViewModels.Stories;
using SelraRa.Views.Podcasts;
using SelraRa.Views.Stories;
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class NewsSectionView : ContentView, INotifyPropertyChanged
  {
    /// <summary>
    /// Setting this runs sectionNamePropertyChanged, which puts a dedicated empty view on the
    /// collection for "bookmarks" and "notifications"; any other name keeps the empty view that is
    /// already set.
    /// </summary>
    public static readonly BindableProperty SectionNameProperty =
      BindableProperty.Create("SectionName", typeof(string), typeof(NewsSectionView), null, propertyChanged: sectionNamePropertyChanged);

    public static readonly BindableProperty SectionProperty =
      BindableProperty.Create("Section", typeof(Section), typeof(NewsSectionView), null);

    /// <summary>
    /// When each section was last downloaded
    /// </summary>
    public static Dictionary<string, DateTime> ReloadedSections = new Dictionary<string, DateTime>();

    /// <summary>
    /// Section name to load
    /// </summary>
    public string SectionName
    {
      get { return (string)GetValue(SectionNameProperty); }
      set { SetValue(SectionNameProperty, value); }
    }

    /// <summary>
    /// The current section.
    /// </summary>
    public Section Section
    {
      get { return (Section)GetValue(SectionProperty); }
      set { SetValue(SectionProperty, value); }
    }

    private readonly IApiService apiService;
    private readonly INavigationService navigationService;
    private readonly IAppSettingsService appSettingsService;
    private readonly INotificationsService notificationsService;
    /// <summary>
    /// loadData replaces the whole collection through the Rows setter, while CellDeleteSwiped
    /// removes rows from it in place.
    /// </summary>
    private ObservableCollection<NewsRowViewModel> rows;
    public ObservableCollection<NewsRowViewModel> Rows
    {
      get { return rows; }
      set
      {
        rows = value;
        OnPropertyChanged("Rows");
      }
    }

    /// <summary>
    /// Story cells in row order for every group type except sponsored and puzzles; openNews pages
    /// through clones of this whole list.
    /// </summary>
    private List<StoryCellViewModel> stories;
    /// <summary>
    /// Sponsored and puzzle cells are kept in their own lists, so opening one shows only that
    /// single story, not the section's other stories.
    /// </summary>
    private List<StoryCellViewModel> sponsoredStories;
    private List<StoryCellViewModel> puzzleStories;

    /// <summary>
    /// Set to true by LoadData before a download and set back to false in reloadData's finally
    /// block, whether the download succeeds or fails.
    /// </summary>
    private bool loadingStories;
    public bool LoadingStories
    {
      get { return loadingStories; }
      set
      {
        loadingStories = value;
        OnPropertyChanged("LoadingStories");
      }
    }

    /// <summary>
    /// If the pull to refresh is refreshing
    /// </summary>
    private bool isRefreshing;
    public bool IsRefreshing
    {
      get { return isRefreshing; }
      set
      {
        isRefreshing = value;
        OnPropertyChanged("IsRefreshing");
      }
    }

    /// <summary>
    /// The name of the current section data loaded
    /// </summary>
    private string loadedSectionName = string.Empty;

    private string superdashboardMainColor;
    public string SuperdashboardMainColor
    {
      get { return superdashboardMainColor; }
      set
      {
        superdashboardMainColor = value;
        OnPropertyChanged("SuperdashboardMainColor");
      }
    }

    private bool notificationsBarVisible = false;
    public bool NotificationsBarVisible
    {
      get { return notificationsBarVisible; }
      set
      {
        notificationsBarVisible = value;
        OnPropertyChanged("NotificationsBarVisible");
      }
    }

    private string notificationsBarTitle = string.Empty;
    public string NotificationsBarTitle
    {
      get { return notificationsBarTitle; }
      set
      {
        notificationsBarTitle = value;
        OnPropertyChanged("NotificationsBarTitle");
      }
    }

    /// <summary>
    /// Null until LoadData sets it; section-link taps and podcast taps are pushed through this
    /// stack.
    /// </summary>
    private INavigation navigation;

    public ICommand RefreshStories
    {
      get
      {
        // A new Command is built on each get. The IsRefreshing check drops a second pull while one
        // is still running. loadData runs only when the download succeeded, so a failed refresh
        // keeps the current rows, and the finally block resets the flag even if an exception is
        // thrown.
        return new Command(async () =>
        {
          try
          {
            if (IsRefreshing)
            {
              return;
            }

            IsRefreshing = true;

            if (await reloadData())
            {
              await loadData();
            }
          }
          finally
          {
            IsRefreshing = false;
          }
        });
      }
    }

    /// <summary>
    /// When a cell (story / title / static item) is clicked
    /// </summary>
    public ICommand CellClicked
    {
      get
      {
        return new Command<object>(async item =>
        {
          if (item is null)
          {
            return;
          }
          // Only news, sponsored, podcast and puzzle cells need a connection; title and static
          // cells skip this check.
          if (item.GetType() == typeof(NewsItemViewNewsModel) || item.GetType() == typeof(NewsItemViewSponsoredModel) || item.GetType() == typeof(NewsItemViewPodcastModel) || item.GetType() == typeof(NewsItemViewPuzzleModel))
          {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
              await Application.Current.MainPage.DisplayAlert(string.Empty, "Your device must be online to read stories.", "OK");
              return;
            }
          }

          // News, sponsored and puzzle cells open from inside the tracking-consent callback;
          // podcasts, titles and static items open at once.
          if (item.GetType() == typeof(NewsItemViewNewsModel) || item.GetType() == typeof(NewsItemViewSponsoredModel) || item.GetType() == typeof(NewsItemViewPuzzleModel))
          {
            await trackingConsentService.ShowTrackingConsent(async () =>
            {
              await openNews(item);
            });
          }
          else
          {
            await openNews(item);
          }
        });
      }
    }

    /// <summary>
    /// When a cell (notication story) is delete swiped
    /// </summary>
    public ICommand CellDeleteSwiped
    {
      get
      {
        return new Command<NewsRowViewModel>(async row =>
        {
          if (row?.NewsItem1 is null)
          {
            return;
          }

          // The item is matched by StoryId inside the "notifications" section and flagged
          // IsDeleted rather than removed; loadData filters on !IsDeleted, so it stays hidden on
          // later loads.
          var storyToDelete = await (await App.Database.Collection<NewsItem>()).Where(w => w.SectionName == "notifications" && w.StoryId == row.NewsItem1.StoryId).FirstOrDefaultAsync();
          if (storyToDelete != null)
          {
            storyToDelete.IsDeleted = true;
            await App.Database.SaveEntityAsync(storyToDelete);
          }

          Rows.Remove(row);
          // Removing it from stories as well keeps the deleted alert out of the pages that opening
          // another notification shows.
          stories.RemoveAll(w => w.StoryId == row.NewsItem1.StoryId);

          // For example, 1 row gives "1 RECENT ALERT" and 3 give "3 RECENT ALERTS"; at 0 the bar
          // is hidden.
          NotificationsBarTitle = $"{Rows.Count} RECENT ALERT{(Rows.Count == 1 ? string.Empty : "S")}";
          NotificationsBarVisible = Rows.Count > 0;
        });
      }
    }

    private readonly ITrackingConsentService trackingConsentService;

    public NewsSectionView()
    {
      InitializeComponent();

      navigation = null;
      apiService = DependencyService.Resolve<IApiService>();
      navigationService = DependencyService.Resolve<INavigationService>();
      appSettingsService = DependencyService.Resolve<IAppSettingsService>();
      notificationsService = DependencyService.Resolve<INotificationsService>();
      trackingConsentService = DependencyService.Resolve<ITrackingConsentService>();

      // The lists start empty, so openNews can search them and the Rows?.Count == 0 check in
      // LoadData triggers a load on the first call.
      rows = new ObservableCollection<NewsRowViewModel>();
      stories = new List<StoryCellViewModel>();
      sponsoredStories = new List<StoryCellViewModel>();
      puzzleStories = new List<StoryCellViewModel>();
    }

    /// <summary>
    /// Opens the news article.
    /// </summary>
    /// <param name="item">Item.</param>
    private async Task openNews(object item)
    {
      // Items are dispatched on their exact runtime type, so each branch matches only that class
      // itself. Title items navigate to the section named by their Link.
      if (item.GetType() == typeof(NewsItemViewTitleModel))
      {
        await navigationService.GoToSectionByName(((NewsItemViewTitleModel)item).Link, navigation);
      }
      else if (item.GetType() == typeof(NewsItemViewNewsModel))
      {
        var story = (NewsItemViewNewsModel)item;
        if (story == null || stories == null)
        {
          return;
        }

        // The clicked story is found by StoryId. The page gets Clone() results of the whole list,
        // starting at the clicked story's index; for example, tapping the third of five stories
        // opens at index 2.
        var clicked = stories.Where(w => w.StoryId == story.StoryId).FirstOrDefault();
        if (clicked != null)
        {
          var clickedIndex = stories.IndexOf(clicked);

          var clonedStories = stories.Select(s => (StoryCellViewModel)s.Clone()).ToList();
          await Application.Current.MainPage.Navigation.PushAsync(new MultipleStoriesPage(clonedStories, clickedIndex, false, false));
        }
      }
      else if (item.GetType() == typeof(NewsItemViewSponsoredModel))
      {
        var story = (NewsItemViewSponsoredModel)item;
        if (story == null)
        {
          return;
        }

        var clicked = sponsoredStories.Where(w => w.StoryId == story.StoryId).FirstOrDefault();
        if (clicked != null)
        {
          // A one-item list starting at index 0; the puzzle branch builds the same list but passes
          // true for both flags.
          await Application.Current.MainPage.Navigation.PushAsync(new MultipleStoriesPage(new List<StoryCellViewModel> { (StoryCellViewModel)clicked.Clone() }, 0, false, false));
        }
      }
      else if (item.GetType() == typeof(NewsItemViewPuzzleModel))
      {
        var story = (NewsItemViewPuzzleModel)item;
        if (story == null)
        {
          return;
        }

        var clicked = puzzleStories.Where(w => w.StoryId == story.StoryId).FirstOrDefault();
        if (clicked != null)
        {
          await Application.Current.MainPage.Navigation.PushAsync(new MultipleStoriesPage(new List<StoryCellViewModel> { (StoryCellViewModel)clicked.Clone() }, 0, true, true));
        }
      }
      else if (item.GetType() == typeof(NewsItemViewPodcastModel))
      {
        // Podcasts are pushed on the navigation stack passed to LoadData, while stories are pushed
        // on the main page's stack.
        await navigation.PushAsync(new PodcastPage((NewsItemViewPodcastModel)item));
      }
      else if (item.GetType() == typeof(NewsItemViewStaticItemModel))
      {
        await Launcher.OpenAsync(((NewsItemViewStaticItemModel)item).Url);
      }
    }

    private static void sectionNamePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
      NewsSectionView view = (NewsSectionView)bindable;
      // A null new value leaves the empty view unchanged.
      if (newvalue != null)
      {
        if (newvalue.ToString() == "bookmarks")
        {
          view.StoriesCollectionView.EmptyView = new NewsBookmarksEmptyView();
        }
        else if (newvalue.ToString() == "notifications")
        {
          view.StoriesCollectionView.EmptyView = new NewsNotificationsEmptyView();
        }
      }
    }

    public async Task LoadData(INavigation navigation = null, bool force = false)
    {
      // Falls back to the main page's navigation when the caller passes none.
      this.navigation = navigation ?? Application.Current.MainPage.Navigation;

      if (string.IsNullOrEmpty(SectionName))
      {
        return;
      }

      if (string.IsNullOrEmpty(SuperdashboardMainColor))
      {
        // Read only while the color is still empty, with "#2F4858" as the default value.
        SuperdashboardMainColor = await appSettingsService.GetStringValue("AppSetting_Superdashboard_MainColor", "#2F4858");
      }

      /*
       * If the section to load is different the one previously loaded (loadedSectionName) we clean up the list
       * so we make it clear that the new section started loading and it's noticeable by the user
       */
      if (loadedSectionName != SectionName)
      {
        // Emptying the rows also makes the Rows?.Count == 0 checks below true, so a newly selected
        // section is always loaded.
        if (Rows?.Count > 0)
        {
          Rows = new ObservableCollection<NewsRowViewModel>();
        }
      }

      if (SectionName != "bookmarks" && SectionName != "notifications")
      {
        // if between now and the last time this section was showed are passed more than 15 minutes, we refresh the section
        if (!ReloadedSections.ContainsKey("section_reloaded_" + SectionName) || (DateTime.Now - ReloadedSections["section_reloaded_" + SectionName]).TotalMinutes >= 15)
        {
          // The timestamp key is "section_reloaded_" plus the section name. For example, if a
          // section was downloaded at 10:00, showing it at 10:14 skips the download and showing it
          // at 10:15 downloads again.
          LoadingStories = true;

          // Reads the database when the download succeeded, or when there are still no rows after
          // a failed download, so stored data is shown offline. The return below skips the
          // remaining branches.
          if (await reloadData() || Rows?.Count == 0)
          {
            await loadData();
            StoriesCollectionView.ScrollTo(0, -1, ScrollToPosition.Start, false);
          }

          return;
        }
      }

      // load bookmarked stories if this section is the bookmarks
      if (SectionName == "bookmarks")
      {
        // Bookmarks are read again on every call, whatever force is and whether rows already
        // exist.
        await loadData();
      }
      else
      {
        // if the section to load is empty or a reload is forced we load the stories again
        if (Rows?.Count == 0 || force)
        {
          // Notifications, and regular sections within their 15 minutes, load only when there are
          // no rows or force is set.
          await loadData();
          StoriesCollectionView.ScrollTo(0, -1, ScrollToPosition.Start, false);
        }
      }
    }

    private async Task loadData()
    {
      // Everything is built into temporary lists and assigned at the end, so the visible
      // collection is replaced once.
      Analytics.TrackEvent("News_Section_Load", new Dictionary<string, string>
      {
        { "Category", SectionName }
      });

      var tempRows = new List<NewsRowViewModel>();
      var tempStories = new List<StoryCellViewModel>();
      var tempSponsoredStories = new List<StoryCellViewModel>();
      var tempPuzzleStories = new List<StoryCellViewModel>();

      if (SectionName == "bookmarks")
      {
        // Get bookmarked news in descending order (more recent bookmarks first)
        var bookmarkedNews = (await (await App.Database.Collection<NewsItem>()).Where(w => w.SectionName == "bookmarks").OrderByDescending(o => o.Id).ToListAsync());

        if (bookmarkedNews.Count > 0)
        {
          addBookmarks(tempRows, tempStories, bookmarkedNews);
        }
      }
      else if (SectionName == "notifications")
      {
        // Get notifications news in descending order
        var bookmarkedNews = (await (await App.Database.Collection<NewsItem>()).Where(w => w.SectionName == "notifications" && !w.IsDeleted).OrderByDescending(o => o.Id).ToListAsync());

        if (bookmarkedNews.Count > 0)
        {
          addNotificationsNews(tempRows, tempStories, bookmarkedNews);
        }

        NotificationsBarTitle = $"{bookmarkedNews.Count} RECENT ALERT{(bookmarkedNews.Count == 1 ? string.Empty : "S")}";
        NotificationsBarVisible = bookmarkedNews.Count > 0;
      }
      else
      {
        // Groups are ordered by Order and so are the items inside each group. A group with no
        // items is skipped, including its title.
        var groups = await (await App.Database.Collection<NewsGroup>()).Where(w => w.SectionName == SectionName)
                             .OrderBy(o => o.Order).ToListAsync();

        foreach (var group in groups)
        {
          var items = await (await App.Database.Collection<NewsItem>()).Where(w => w.NewsGroupId == group.Id)
                                   .OrderBy(o => o.Order).ToListAsync();
          if (items.Count == 0)
            continue;

          // Each non-empty group gets its title row, if it has a title, before its items.
          addTitle(tempRows, tempStories, group, items);

          // The group type is matched by prefix. A type with none of these prefixes produces only
          // its title row.
          if (group.Type.StartsWith("news_"))
          {
            addNews(tempRows, tempStories, group, items);
          }
          else if (group.Type.StartsWith("columnists_"))
          {
            addColumnists(tempRows, tempStories, group, items);
          }
          else if (group.Type.StartsWith("podcasts_"))
          {
            addPodcasts(tempRows, tempStories, group, items);
          }
          else if (group.Type.StartsWith("sponsored_"))
          {
            // Sponsored and puzzle cells go into their own lists, which openNews searches
            // separately.
            addSponsored(tempRows, tempSponsoredStories, group, items);
          }
          else if (group.Type.StartsWith("puzzles_"))
          {
            addPuzzles(tempRows, tempPuzzleStories, group, items);
          }
          else if (group.Type.StartsWith("static_"))
          {
            addStaticItem(tempRows, tempStories, group, items);
          }
          else if (group.Type.StartsWith("ads_"))
          {
            addAdItem(tempRows, tempStories, group, items);
          }
          else if (group.Type.StartsWith("notifications_"))
          {
            await addNotificationItem(tempRows, tempStories, group, items);
          }
        }
      }

      // Apply top margin
      if (tempRows.Count > 0 && tempRows[0].TitleItem == null && SectionName != "notifications")
      {
        var previousMargin = tempRows[0].Padding;
        tempRows[0].Padding = new Thickness(0, Device.Idiom == TargetIdiom.Tablet ? 20 : 8, 0, previousMargin.Bottom);
      }

      Rows = new ObservableCollection<NewsRowViewModel>(tempRows);
      stories = tempStories;
      sponsoredStories = tempSponsoredStories;
      puzzleStories = tempPuzzleStories;
      // Recorded last, so the next LoadData can tell whether the section has changed.
      loadedSectionName = SectionName;
    }

    private async Task<bool> reloadData()
    {
      // Returns true only when DownloadStories completes. The listed network and cancellation
      // exceptions are swallowed and give false, while any other exception still propagates after
      // the finally block runs.
      try
      {
        if (string.IsNullOrEmpty(SectionName))
        {
          return false;
        }

        Analytics.TrackEvent("News_Section_Reload", new Dictionary<string, string>
        {
          { "Category", SectionName }
        });

        await apiService.DownloadStories(SectionName);

        // The timestamp is added or updated only on success, so a failed download is tried again
        // on the next LoadData.
        if (!ReloadedSections.ContainsKey("section_reloaded_" + SectionName))
        {
          ReloadedSections.Add("section_reloaded_" + SectionName, DateTime.Now);
        }
        else
        {
          ReloadedSections["section_reloaded_" + SectionName] = DateTime.Now;
        }

        return true;
      }
      catch (TaskCanceledException) { }
      catch (OperationCanceledException) { }
      catch (TimeoutException) { }
      catch (HttpRequestException) { }
      catch (SocketException) { }
      catch (System.IO.IOException) { }
      catch (WebException) { }
      finally
      {
        // This also clears LoadingStories when the call came from RefreshStories, which never set
        // it.
        LoadingStories = false;
      }

      return false;
    }

    private void addStaticItem(List<NewsRowViewModel> tempRows, List<StoryCellViewModel> tempStories, NewsGroup group, List<NewsItem> items)
    {
      // Only these two exact types add rows, one per item; other "static_" types add nothing
      // besides their title.
      if (group.Type == "static_banners_openurl" || group.Type == "static_buttons_openurl")
      {
        foreach (var item in items)
        {
          tempRows.Add(new NewsRowViewModel()
          {
            Type = group.Type,
            StaticItem = new NewsItemViewStaticItemModel(item)
          });
        }
      }
    }

    private void addTitle(List<NewsRowViewModel> tempRows, List<StoryCellViewModel> tempStories, NewsGroup group, List<NewsItem> items)
    {
      // show title
      if (!string.IsNullOrEmpty(group.Title))
      {
        tempRows.Add(new NewsRowViewModel()
        {
          Type = Device.Idiom == TargetIdiom.Tablet ? "title_tablet" : "title_phone",
          TitleItem = new NewsItemViewTitleModel(group)
        });
      }
    }
  }
}
