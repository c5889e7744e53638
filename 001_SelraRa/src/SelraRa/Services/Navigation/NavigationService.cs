/*
 * Resolves a section record from the local database by name or by URL and opens it on the app's
 * root MainPage. Top-level sections go straight to MainPage.GoToSection, while sections with a
 * parent are wrapped in a SectionsCellViewModel and opened as subsections. An empty key, or a key
 * with no matching record, does nothing.
 */
using SelraRa.Models.Database.Sections;
using SelraRa.ViewModels.Sections;
using SelraRa.Views.Home;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SelraRa.Services.Navigation
{
    public class NavigationService : INavigationService
    {
        public async Task GoToSectionByName(string name, INavigation navigation = null)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            var section = await (await App.Database.Collection<Section>()).Where(w => w.Name == name).FirstOrDefaultAsync();

            if (section != null)
            {
                await goToSection(section, navigation: navigation);
            }
        }

        public async Task GoToSectionByUrl(string url, bool setAsInitial = false)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            var section = await (await App.Database.Collection<Section>()).Where(w => w.Url == url).FirstOrDefaultAsync();

            if (section != null)
            {
                await goToSection(section, setAsInitial);
            }
        }

        private async Task goToSection(Section section, bool setAsInitial = false, INavigation navigation = null)
        {
            // Assumes Application.Current.MainPage is a NavigationPage whose root page is a
            // MainPage; any other arrangement makes one of these casts throw.
            var mainPage = (MainPage)((NavigationPage)Application.Current.MainPage).RootPage;

            if (string.IsNullOrEmpty(section.ParentSectionName))
            {
                // setAsInitial only applies to top-level sections; a subsection reached by URL is
                // opened but never stored as App.InitialSectionName.
                if (setAsInitial)
                {
                    App.InitialSectionName = section.Name;
                }

                await mainPage.GoToSection(section.Name);
            }
            else
            {
                var sCellViewModel = new SectionsCellViewModel
                {
                    Type = "section_subsection",
                    ParentSectionName = section.ParentSectionName,
                    ParentSectionTitle = section.ParentSectionTitle,
                    Name = section.Name,
                    SectionTitle = section.Title,
                    Url = section.Url
                };

                await mainPage.GoToSubsection(sCellViewModel);
            }
        }
    }
}
