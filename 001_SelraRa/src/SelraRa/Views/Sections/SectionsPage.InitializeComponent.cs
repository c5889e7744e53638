/*
 * Builds the sections page in code: a three-row grid with a hairline separator at the top, a list
 * bound to Sections in the middle and a podcast player at the bottom. The list picks each row's
 * template through a selector with four cell kinds, and colours follow the light and dark themes.
 */
using SelraRa.Framework.Controls;
using CustomTabbedView = SelraRa.Framework.Controls.CustomTabbedView;
using SelraRa.Services.Navigation;
using SelraRa.ViewModels.Sections;
using SelraRa.Views.Home;
using SelraRa.Views.Podcasts;
using System;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SectionsPage : ContentPage, CustomTabbedView.IActivePage
    {
		private void InitializeComponent()
		{
			var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
			NameScope.SetNameScope(this, nameScope);
			nameScope.RegisterName("SectionsPageName", this);
			if (StyleId == null)
				StyleId = "SectionsPageName";

			NavigationPage.SetBackButtonTitle(this, "");
			this.SetAppThemeColor(BackgroundColorProperty, ResourceColor("Light_BackgroundContent"), ResourceColor("Dark_BackgroundContent"));
			NavigationPage.SetTitleView(this, new TitleView());

			var sectionWithoutSubsections = new DataTemplate(CreateSectionWithoutSubsectionsCell);
			Resources.Add("SectionWithoutSubsections", sectionWithoutSubsections);
			var sectionWithSubsections = new DataTemplate(CreateSectionWithSubsectionsCell);
			Resources.Add("SectionWithSubsections", sectionWithSubsections);
			var subsection = new DataTemplate(CreateSubsectionCell);
			Resources.Add("Subsection", subsection);
			var subsectionsExpander = new DataTemplate(CreateSubsectionsExpanderCell);
			Resources.Add("SubsectionsExpander", subsectionsExpander);

			var cellSelector = new SectionsCellDataTemplateSelector
			{
				SectionWithoutSubsections = sectionWithoutSubsections,
				SectionWithSubsections = sectionWithSubsections,
				Subsection = subsection,
				SubsectionsExpander = subsectionsExpander
			};
			Resources.Add("CellSelector", cellSelector);

			var grid = new Grid
			{
				RowSpacing = 0
			};
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.SetAppThemeColor(BackgroundColorProperty, ResourceColor("Light_BackgroundContent"), ResourceColor("Dark_BackgroundContent"));

			var separator = new BoxView
			{
				Style = (Style)Application.Current.Resources["NavigationBarHairlineSeparator"]
			};
			Grid.SetRow(separator, 0);
			grid.Children.Add(separator);

			bool isIOS = Device.RuntimePlatform == Device.iOS;
			bool isTablet = Device.Idiom == TargetIdiom.Tablet;

			var listView = new ListView
			{
				HasUnevenRows = true,
				SeparatorVisibility = SeparatorVisibility.None,
				ItemTemplate = cellSelector,
				Header = new ContentView
				{
					HeightRequest = isTablet ? (isIOS ? 12 : 0) : (isIOS ? 8 : 0)
				},
				Footer = new ContentView
				{
					HeightRequest = isTablet ? 20 : 8
				}
			};
			Grid.SetRow(listView, 1);
			listView.SetBinding(ListView.ItemsSourceProperty, "Sections");
			listView.ItemSelected += ListView_ItemSelected;
			listView.SetAppThemeColor(BackgroundColorProperty, ResourceColor("Light_BackgroundContent"), ResourceColor("Dark_BackgroundContent"));
			grid.Children.Add(listView);

			var podcastPlayer = new PodcastPlayerView();
			Grid.SetRow(podcastPlayer, 2);
			grid.Children.Add(podcastPlayer);

			Content = grid;
		}

		static Color ResourceColor(string key) => (Color)Application.Current.Resources[key];

	}
}
