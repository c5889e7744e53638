/*
 * Drives the paged news screen. It loads the top-level sections from the manifest service into a
 * carousel and keeps a parallel list of tab titles. It also tracks which section is selected. When
 * a section page appears, the model tells that page to load its data and registers an app link for
 * the section. It reacts to static events for a manifest reload, a manifest load error and a view
 * reload, and to connectivity changes, keeping the loading and error flags in step with the
 * network state. Sections and SectionsTitles share indexes, so SelectedIndex points into both.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SelraRa.Framework.Controls.TabView;
using SelraRa.Infrastructure;
using SelraRa.Models.Database.Sections;
using SelraRa.Services.AppLinks;
using SelraRa.Services.Manifests;
using SelraRa.Services.Subscriptions;
using SelraRa.Views.News;
using MvvmHelpers;
using PanCardView;
using Xamarin.Essentials;
using Xamarin.Forms;
using CarouselView = PanCardView.CarouselView;

namespace SelraRa.ViewModels.News
{
    public class NewsPageModel : BaseViewModel
    {
        private readonly IAppLinksService appLinksService;
        private readonly IManifestService manifestService;
        private readonly ISubscriptionService subscriptionService;

        /// <summary>
        /// Supplied by the view. Its CurrentView is cast to NewsSectionView in several places, so
        /// it must hold such views.
        /// </summary>
        private CarouselView sectionsCarouselView;

        private INavigation navigation;

        /// <summary>
        /// The app link registered for the visible section. It is made inactive before a new one is
        /// registered, so only one link stays active at a time.
        /// </summary>
        private AppLinkEntry appLink;

        private int selectedIndex;
        private bool noInternetConnection;
        private ObservableCollection<Section> sections;
        private ObservableCollection<TabNavigationItem> sectionsTitles;

        /// <summary>
        /// Set only after a successful load, so an empty manifest leaves it false and the next
        /// LoadSections call tries again.
        /// </summary>
        private bool isLoaded;

        private bool manifestLoading;
        private bool manifestLoadingError;

        public NewsPageModel(INavigation navigation, CarouselView sectionsCarouselView)
        {
            this.sectionsCarouselView = sectionsCarouselView;
            this.navigation = navigation;

            this.appLinksService = DependencyService.Resolve<IAppLinksService>();
            this.manifestService = DependencyService.Resolve<IManifestService>();
            this.subscriptionService = DependencyService.Resolve<ISubscriptionService>();

            this.appLink = null;

            // -1 means nothing is selected until the sections arrive.
            this.SelectedIndex = -1;
            this.Sections = new ObservableCollection<Section>();
            this.SectionsTitles = new ObservableCollection<TabNavigationItem>();

            this.isLoaded = false;

            this.manifestLoading = false;
            this.manifestLoadingError = false;

            // These handlers are static events, so they keep a reference to this instance.
            ManifestService.ReloadEvent += manifestServiceReloadEvent;
            ManifestService.ManifestLoadingError += manifestLoadingErrorEvent;
            App.ReloadCurrentViewEvent += reloadCurrentView;
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        ~NewsPageModel()
        {
            ManifestService.ReloadEvent -= manifestServiceReloadEvent;
            ManifestService.ManifestLoadingError -= manifestLoadingErrorEvent;
            App.ReloadCurrentViewEvent -= reloadCurrentView;
        }

        #region Properties

        public bool NoInternetConnection
        {
            get => noInternetConnection;
            set => SetProperty(ref noInternetConnection, value);
        }

        public ObservableCollection<Section> Sections
        {
            get => sections;
            set => SetProperty(ref sections, value);
        }

        public ObservableCollection<TabNavigationItem> SectionsTitles
        {
            get => sectionsTitles;
            set => SetProperty(ref sectionsTitles, value);
        }

        public int SelectedIndex
        {
            get => selectedIndex;
            set => SetProperty(ref selectedIndex, value);
        }

        public bool ManifestLoading
        {
            get => manifestLoading;
            set => SetProperty(ref manifestLoading, value);
        }

        public bool ManifestLoadingError
        {
            get => manifestLoadingError;
            set => SetProperty(ref manifestLoadingError, value);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each read of this property creates a new Command. The command loads the current section
        /// page's data first, then replaces the app link. For a section titled "Football" under
        /// parent "Sport", the link title is "Sport / Football". With no parent title it is just
        /// "Football".
        /// </summary>
        public ICommand ItemAppearing => new Command(async () =>
        {
            if (sectionsCarouselView.CurrentView != null)
            {
                // A CurrentView of any other type throws InvalidCastException here.
                NewsSectionView currentView = (NewsSectionView)sectionsCarouselView.CurrentView;

                await currentView.LoadData(navigation, false);

                appLinksService.MakeAppLinkInactive(appLink);
                appLink = null;

                if (currentView.Section != null)
                {
                    appLink = appLinksService.RegisterAppLink(Constants.App_AppLinkUrl + currentView.Section?.Url,
                                                              (string.IsNullOrEmpty(currentView.Section?.ParentSectionTitle) ? string.Empty
                                                                                                                             : currentView.Section?.ParentSectionTitle + " / ")
                                                              + currentView.Section?.Title,
                                                              $"Show latest {Constants.App_AppLinkTitle} {currentView.Section?.Title} articles");
                }
            }
        });

        public ICommand ReloadManifestClicked => new Command(async () =>
        {
            await reloadManifest();
        });

        #endregion

        #region Methods

        /// <summary>
        /// Any access level other than full internet, such as ConstrainedInternet, counts as no
        /// connection.
        /// </summary>
        public void Load()
        {
            NoInternetConnection = !(Connectivity.NetworkAccess == NetworkAccess.Internet);
        }

        /// <summary>
        /// Makes the current app link inactive when the screen goes away, so it does not outlive
        /// the page.
        /// </summary>
        public void Unload()
        {
            appLinksService.MakeAppLinkInactive(appLink);
            appLink = null;
        }

        /// <summary>
        /// Does nothing if the sections are already loaded, unless force is true. If the manifest
        /// has no sections yet, the spinner shows only while online and the method returns without
        /// marking itself loaded. The collections are swapped on the main thread because the UI
        /// binds to them.
        /// </summary>
        public async Task LoadSections(bool force = false)
        {
            if (isLoaded && !force)
            {
                return;
            }

            List<Section> allSections = await manifestService.GetManifestSections();
            if (allSections == null || allSections.Count == 0)
            {
                ManifestLoadingError = false;
                ManifestLoading = !NoInternetConnection;

                return;
            }

            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Only sections with no parent become pages, sorted by Order. Subsections are left
                // out here.
                Sections = new ObservableCollection<Section>(allSections.Where(w => w.ParentSectionName == null).OrderBy(o => o.Order).ToList());
                // Titles are built from the sorted list, so title i belongs to section i.
                // Color.FromHex turns the section's colour string into a tab colour.
                SectionsTitles = new ObservableCollection<TabNavigationItem>(Sections.Select(s => new TabNavigationItem() { Title = s.Title,
                                                                                                                            Color = Color.FromHex(s.Color) }).ToList());
            
                // An initial section name is used only once and then cleared. If no section
                // matches it, SelectedIndex keeps its old value instead of going to 0.
                if (!string.IsNullOrEmpty(App.InitialSectionName))
                {
                    Section tappedSection = Sections.Where(w => w.Name == App.InitialSectionName)?.FirstOrDefault();
                    if (tappedSection != null)
                    {
                        SelectedIndex = Sections.IndexOf(tappedSection);
                    }

                    App.InitialSectionName = null;
                }
                else
                {
                    SelectedIndex = 0;
                }

                ManifestLoading = false;
                ManifestLoadingError = false;

                isLoaded = true;
            });
        }

        /// <summary>
        /// Reloads the visible page when the app asks for it; a null view or one of another type is
        /// ignored.
        /// </summary>
        private async void reloadCurrentView(object sender, EventArgs e)
        {
            if (sectionsCarouselView.CurrentView != null && sectionsCarouselView.CurrentView is NewsSectionView)
            {
                await ((NewsSectionView)sectionsCarouselView.CurrentView).LoadData(navigation, false);
            }
        }

        /// <summary>
        /// An error is shown only when there are no sections to fall back on. With sections already
        /// shown, both flags are cleared and the old content stays.
        /// </summary>
        private void manifestLoadingErrorEvent(object sender, EventArgs e)
        {
            if (Sections == null || Sections.Count == 0)
            {
                ManifestLoading = false;
                ManifestLoadingError = true;
            }
            else
            {
                ManifestLoading = false;
                ManifestLoadingError = false;
            }
        }

        private async void manifestServiceReloadEvent(object sender, EventArgs e)
        {
            // Clears the record of already loaded section pages so each page fetches again after
            // the manifest changes.
            NewsSectionView.ReloadedSections?.Clear();
            // Forced, so it runs even when the sections were already loaded.
            await LoadSections(force: true);
        }

        private async void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Sets the flag from the new network state before reloading, because reloadManifest
            // branches on it.
            NoInternetConnection = !(e.NetworkAccess == NetworkAccess.Internet);

            await reloadManifest();
        }

        /// <summary>
        /// Reloads the saved subscription status first. Online with no sections, it shows the
        /// spinner and downloads the manifest. Online with sections, it only reloads the visible
        /// page. Offline with no sections, it clears both flags. Offline with sections, it changes
        /// nothing.
        /// </summary>
        private async Task reloadManifest()
        {
            await subscriptionService.ReloadSavedSubscriptionStatus();
            
            if (!NoInternetConnection)
            {
                if (Sections == null || Sections.Count == 0)
                {
                    ManifestLoading = true;
                    ManifestLoadingError = false;
                    
                    // ConfigureAwait(false) lets the rest of the method resume off the UI thread;
                    // nothing follows in this branch.
                    await manifestService.DownloadAndSaveManifest(false).ConfigureAwait(false);
                }
                else
                {
                    if (sectionsCarouselView.CurrentView != null)
                    {
                        await ((NewsSectionView)sectionsCarouselView.CurrentView).LoadData(navigation, false);
                    }
                }
            }
            else
            {
                if (Sections == null || Sections.Count == 0)
                {
                    ManifestLoading = false;
                    ManifestLoadingError = false;
                }
            }
        }

        /// <summary>
        /// Returns to the first section and reloads the visible page, passing true where the other
        /// callers pass false.
        /// </summary>
        public async Task ResetView()
        {
            SelectedIndex = 0;

            if (sectionsCarouselView != null && sectionsCarouselView.CurrentView != null)
            {
                // This reloads whatever CurrentView is when the call runs, which may still be the
                // page shown before index 0 was set.
                await ((NewsSectionView)sectionsCarouselView.CurrentView).LoadData(navigation, true);
            }
        }

        /// <summary>
        /// Does nothing if no section has that name. Otherwise it pops the navigation stack back to
        /// this screen on the main thread, then selects the section's index.
        /// </summary>
        public async Task GoToSection(string name)
        {
            Section tappedSection = Sections.Where(w => w.Name == name)?.FirstOrDefault();
            if (tappedSection != null)
            {
                int sectionIndex = Sections.IndexOf(tappedSection);

                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    await navigation.PopToRootAsync();

                    SelectedIndex = sectionIndex;
                });
            }
        }

        /// <summary>
        /// Starts the change on the main thread without awaiting it. Before any sections are
        /// loaded, the index is left as it is.
        /// </summary>
        public void GoToTopStories()
        {
            Device.InvokeOnMainThreadAsync(() =>
            {
                if (Sections != null && Sections.Count > 0)
                {
                    SelectedIndex = 0;
                }
            });
        }

        /// <summary>
        /// Opens a separate subsection page on top of the current navigation stack.
        /// </summary>
        public async Task GoToSubsection(ViewModels.Sections.SectionsCellViewModel cell)
        {
            await navigation.PushAsync(new NewsSubsectionPage(cell));
        }

        #endregion
    }
}
