/*
 * Builds the sections menu from the manifest service as one flat ObservableCollection, in which
 * each top-level section that has children is followed by an "expander" row. Tapping an expander
 * inserts or removes that section's child rows directly beneath it, which makes the list act as an
 * accordion. Other taps open an external URL or navigate through the app's main page. LoadSections
 * keeps the full manifest list in allSections, so expanding needs no second fetch, and skips
 * reloading unless forced. Each cell's Type string decides which branch ItemSelected takes.
 */
namespace SelraRa.ViewModels.Sections
{ 
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Diagnostics;
	using System.Linq;
    using System.Windows.Input;
	using System.Threading.Tasks;
    using SelraRa.Models.Database.Sections;
    using SelraRa.Services.Manifests;
    using SelraRa.Views.Sections;
    using Microsoft.AppCenter.Analytics;
    using MvvmHelpers;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    #endregion

    public class SectionsPageViewModel : BaseViewModel
	{
        #region Private Variables

        private readonly IManifestService manifestService;
        private INavigation navigation;
        /// <summary>
        /// The flat list bound to the UI; expanding and collapsing change it in place, while
        /// LoadSections swaps in a whole new instance.
        /// </summary>
        private ObservableCollection<SectionsCellViewModel> sections;
        /// <summary>
        /// Every manifest section, top-level and child; it is replaced on each load and queried
        /// when an expander opens.
        /// </summary>
        private List<Section> allSections;
        private bool isLoaded;

        #endregion

        #region Constructor

        /// <summary>
        /// Both collections start empty, so bindings see non-null lists before LoadSections
        /// completes.
        /// </summary>
        public SectionsPageViewModel(INavigation navigation)
        {
            this.navigation = navigation;
            this.manifestService = DependencyService.Resolve<IManifestService>();
            this.allSections = new List<Section>();
            this.sections = new ObservableCollection<SectionsCellViewModel>();
            this.isLoaded = false;
        }

        #endregion

        #region Public Variables

        public ObservableCollection<SectionsCellViewModel> Sections
        {
            get => this.sections;
            set => this.SetProperty(ref this.sections, value);
        }

        /// <summary>
        /// Branch order matters: "section_subsection" also starts with "section", so its branch
        /// must come before the generic StartsWith check. "section_with_subsections" and
        /// "section_without_subsections" fall through to that generic branch.
        /// </summary>
        public ICommand ItemSelected
        {
            get
            {
                return new Command<SectionsCellViewModel>(async (cell) =>
                {

                    if (cell.Type == "expander" && !cell.IsExpanded)
                    {
                        // Just get this item in setoin index
                        var sectionIndex = this.Sections.IndexOf(cell);

                        // Get all the child sections
                        var subSectionsMade = allSections
                            .Where(w => w.ParentSectionName == cell.Name)
                            .OrderByDescending(o => o.Order)
                            .ToList();

                        // Switch the accordian indicator
                        cell.ImageSource = "ArrowUp";
                        cell.IsExpanded = true;

                        // Insert the subsections under this section
                        foreach (Section subsection in subSectionsMade)
                        {
                            // Each child is inserted at the expander's own index, which pushes the
                            // earlier inserts and the expander down. Children are sorted by
                            // descending Order, so with orders 1, 2, 3 they are inserted as 3, 2,
                            // 1; the rows then read 1, 2, 3 and the expander sits below them. Each
                            // child takes the expander's colour.
                            this.Sections.Insert(sectionIndex, new SectionsCellViewModel
                            {
                                Type = "section_subsection",
                                OpenType = subsection.Type,
                                ParentSectionName = cell.Name,
                                ParentSectionTitle = subsection.ParentSectionTitle,
                                Name = subsection.Name,
                                SectionTitle = subsection.Title,
                                Color = cell.Color,
                                Url = subsection.Url,
                                IsPremium = subsection.IsPremium,
                                IsPremiumBadge = subsection.IsPremiumBadge,
                            });
                        }
                    }
                    else if (cell.Type == "expander" && cell.IsExpanded)
                    {
                        // Just get this item in setoin index
                        var sectionIndex = this.Sections.IndexOf(cell);

                        // Get all the child sections that need to be hidden
                        var subSectionsMade = this.Sections
                            .Where(w => w.Type == "section_subsection" && w.ParentSectionName == cell.Name)
                            .ToList();


                        // Switch the accordian indicator
                        cell.ImageSource = "ArrowDown";
                        cell.IsExpanded = false;

                        // Remove each of the subsections from this section
                        foreach (SectionsCellViewModel subsection in subSectionsMade)
                        {
                            // Rows to remove come from Sections itself, matched by parent name;
                            // the ToList snapshot is needed because removing from the collection
                            // while enumerating a live query over it would throw.
                            this.Sections.Remove(subsection);
                        }
                    }
                    else if (cell.Type == "section_open_url")
                    {
                        // Open the URL with an external app on the device
                        await Launcher.OpenAsync(cell.Url);
                    }
                    else if (cell.Type == "section_subsection")
                    {
                        // Only OpenType "openUrl" opens externally; any other value, including
                        // null or empty, navigates inside the app.
                        if (!String.IsNullOrEmpty(cell.OpenType) && cell.OpenType == "openUrl")
                        {
                            await Launcher.OpenAsync(cell.Url);
                        }
                        else
                        {
                            // The casts require the app's MainPage to be a NavigationPage whose
                            // root is Views.Home.MainPage; any other layout throws
                            // InvalidCastException. Subsections pass the whole cell, whereas
                            // top-level sections pass only their name.
                            var mainPage = (Views.Home.MainPage)((NavigationPage)Application.Current.MainPage).RootPage;
                            await mainPage.GoToSubsection(cell);
                        }
                    }
                    else if (cell.Type.StartsWith("section"))
                    {
                        if (!String.IsNullOrEmpty(cell.OpenType) && cell.OpenType == "openUrl")
                        {
                            // Open the URL with an external app on the device
                            await Launcher.OpenAsync(cell.Url);
                        }
                        else
                        {
                            var mainPage = (Views.Home.MainPage)((NavigationPage)Application.Current.MainPage).RootPage;
                            await mainPage.GoToSection(cell.Name);
                        }

                    }
                });
            }
        }
        #endregion

        #region Methods

        public async Task LoadSections(bool force = false)
        {
            // A forced call always refetches. If GetManifestSections throws, isLoaded stays false,
            // so the next call tries again.
            if (this.isLoaded && !force)
            {
                return;
            }

            // The analytics event is sent only for loads that actually fetch.
            Analytics.TrackEvent("Sections_Load", null);

            // Get the current sections from the manifest
            this.allSections = await manifestService.GetManifestSections();

            // Get parent sections that we need (ones that have child sections)
            var parentSections = this.allSections
                .Where(w => w.ParentSectionName == null)
                .OrderBy(o => o.Order)
                .ToList();

            // Create a temp collection, we don't want to have a collection that is constantly changing so we will bind to the UI after
            ObservableCollection<SectionsCellViewModel> sectionsTemp = new ObservableCollection<SectionsCellViewModel>();
            // Top-level sections are those with a null ParentSectionName, in ascending Order;
            // children are counted but only added when an expander opens.
            foreach (Section section in parentSections)
            {
                // Get sub-sections
                var subsections = this.allSections.Where(w => w.ParentSectionName == section.Name);
                var hasSubsections = subsections.Any();

                // Add the section 
                sectionsTemp.Add(new SectionsCellViewModel
                {
                    Type = hasSubsections ? "section_with_subsections" : "section_without_subsections",
                    OpenType = section.Type,
                    Name = section.Name,
                    SectionTitle = section.Title,
                    Color = Color.FromHex(section.Color),
                    Url = section.Url,
                    IsPremium = section.IsPremium,
                    IsPremiumBadge = section.IsPremiumBadge,
                });

                // Setup a subheading if they exist for this section
                if (hasSubsections)
                {
                    // Add the accordian expanding div 
                    sectionsTemp.Add(new SectionsCellViewModel
                    {
                        Type = "expander",
                        Name = section.Name,
                        IsExpanded = false,
                        ImageSource = "ArrowDown",
                        Color = Color.FromHex(section.Color),
                        Url = section.Url,
                        IsPremium = section.IsPremium,
                        IsPremiumBadge = section.IsPremiumBadge,
                    });

                }
            }

            // The finished list is assigned on the main thread because the UI binds to Sections.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Sections = sectionsTemp;
            });

            // This is set right after the assignment is queued, so Sections can still hold the
            // earlier list for a moment after the method returns.
            this.isLoaded = true;
        }

        #endregion


    }
}
